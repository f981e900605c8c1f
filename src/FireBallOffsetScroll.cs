using UnityEngine;

public class FireBallOffsetScroll : MonoBehaviour {
	public float fBdSpeed;
	
	// Update is called once per frame
	void Update () {
		// The offset grows with total run time rather than per frame, so the scroll does not
		// reset.
		float scroll = Time.time * fBdSpeed;
		renderer.material.mainTextureOffset = new Vector3(0,scroll, 0);
	}
}
