/*
 * Turns the player around its vertical axis from the device's tilt, switches music between idle,
 * game and death clips, and ramps up Time.timeScale during a run. StartGame sets the static
 * gameStarted and a rotation speed after a 4-second tutorial. PlayerCollision sets ratDeath and
 * zeroes rSpeed on death.
 */
using UnityEngine;
using System.Collections;

public class RotationMove : MonoBehaviour {
	
	public static bool gameStarted;
	
	public AudioSource music;
	public Animator playerC;
	public float rSpeed;
	public bool ratDeath;
	
	public AudioClip musicIdle;
	public AudioClip musicInGame;
	public AudioClip musicDeath;
	
	public GameObject turorial;
	
	public int canMute;
	
	public GameObject btMuted;
	public GameObject btOn;
	
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		canMute = PlayerPrefs.GetInt("Muted");
		
		Time.timeScale = 1;
		ratDeath = false;
		gameStarted = false;
		
		
		music.clip = musicIdle;
		music.Play ();
	}
	
	void Update () {
		
		// Applied every frame from canMute: 0 plays audio, and any other value pauses the
		// AudioListener.
		if (canMute == 0) {
			AudioListener.pause = false;
			btOn.SetActive (true);
			btMuted.SetActive (false);
		} else {
			AudioListener.pause = true;
			btOn.SetActive (false);
			btMuted.SetActive (true);
		}

		if (gameStarted) {
			if (!ratDeath) {
				// deltaTime is itself scaled, so the growth speeds up; at scale 2 it adds about
				// 0.018 per real second.
				Time.timeScale = Time.timeScale + 0.009f * Time.deltaTime;
			}
			if (music.clip == musicIdle) {
				music.Stop ();
				music.clip = musicInGame;
				music.Play ();
			}
			if (PlayerCollision.isPowered) {
				music.pitch = 2.5f;
			} else {
				music.pitch = 1f;
			}
		}
		
		// Resets the time scale to 1 every frame after death; the clip check keeps the death music
		// from restarting.
		if (ratDeath) {
			Time.timeScale = 1;
			
			playerC.SetBool("deathRat", true);
			if (music.clip == musicInGame) {
				music.Stop ();
				music.clip = musicDeath;
				music.Play ();
			}
		}

		transform.Rotate (0, -Input.acceleration.x * Time.deltaTime * rSpeed, 0);

    }
	
	public void MuteSound () {
		PlayerPrefs.SetInt ("Muted", 0);
		canMute = PlayerPrefs.GetInt("Muted");
	}
	
	public void OnSound () {
		PlayerPrefs.SetInt ("Muted", 1);
		canMute = PlayerPrefs.GetInt("Muted");
	}
	
	public void StartGame () {
		turorial.SetActive (true);
		playerC.SetBool ("startGame", true);
		StartCoroutine (StartScoreAndTimeScale());
	}
	
	IEnumerator StartScoreAndTimeScale () {
		yield return new WaitForSeconds (4);
		turorial.SetActive (false);
		gameStarted = true;
		rSpeed = 1500;
		
	}

	
}
