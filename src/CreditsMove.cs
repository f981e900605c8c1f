using UnityEngine;

public class CreditsMove : MonoBehaviour {
	public float creditsSpeed;
	// Use this for initialization
	void Start () {
		// Keeps the screen awake while the credits roll with no input.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (Vector3.up * creditsSpeed * Time.deltaTime);
		// The credits stop once they pass y 32 and stay there.
		if (this.transform.position.y > 32) {
			creditsSpeed = 0;
				}
	}
}
