/*
 * Tracks the tank level. Each hole leaving this trigger drains one unit, shows a short leak effect
 * and updates the fill image and count. Below 4 the low-water animation plays once, and below 1
 * the player's waterCheck is zeroed so PlayerCollision ends the run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WaterMeter : MonoBehaviour {
	
	public float mWater = 10f;
	public float waterFill = 10f;
	
	public GameObject waterPlayer;
	public GameObject waterLoose;
	
	public Animator waterLessAnim;
	bool canWarnLowWater;
	
	public AudioClip waterFall;
	
	public Image tankImg;
	public Image waterImg;
	public Text  waterCountTex;
	
	void Start () {
		canWarnLowWater = true;
		tankImg.fillAmount = 1f;
		waterImg.enabled = false;
	}
	
	void Update () {
		
		// canWarnLowWater makes the low-water animation trigger once, when the tank falls below 4.
		if (mWater < 4 && canWarnLowWater) {
			waterLessAnim.SetBool ("less", true);
			canWarnLowWater = false;
		}
		
		
		if (mWater < 1) {
			waterPlayer.GetComponent <PlayerCollision> ().waterCheck = 0f;
		}

		// The fill is the fraction left; 7 of 10 gives 0.7.
		tankImg.fillAmount = mWater / waterFill;
		waterCountTex.text = mWater.ToString ("0");
	}
	
	void OnTriggerExit (Collider other) {
		if (other.gameObject.CompareTag ("Hole")) {
			audio.PlayOneShot (waterFall);
			waterImg.enabled = true;
			
			waterLoose.SetActive (true);
			StartCoroutine (TimeWater ());
			
			mWater--;
		}
	}
	
	IEnumerator TimeWater () {
		yield return new WaitForSeconds (0.9f);
		waterImg.enabled = false;
		waterLoose.SetActive (false);
	}

}
