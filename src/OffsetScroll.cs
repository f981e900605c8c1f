using UnityEngine;

public class OffsetScroll : MonoBehaviour {
	public float scrollSpeed;
	
	// Update is called once per frame
	void Update () {
		// The sign is flipped so the texture scrolls opposite to FireBallOffsetScroll; speed 0
		// freezes it.
		float s = Time.time * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector3(0,-s, 0);
	}
}
