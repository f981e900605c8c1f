/*
 * Scrolls this renderer's main texture vertically at shieldSpeed units per second of game time.
 */
using UnityEngine;

public class ShieldOffSetScroll : MonoBehaviour {
	
	public float shieldSpeed;

	void Update () {
		float scroll = Time.time * shieldSpeed;
		renderer.material.mainTextureOffset = new Vector3(0, scroll, 0);
		
	}
}
