/*
 * Runs the player's side of a run. Trigger contacts with cheese, holes, valves and chili pickups
 * change the score, the cheese count and the shield, and a valve hit or an empty water tank ends
 * the run through OnDeath. The score is a time-based part plus pickup points. OnDeath saves it to
 * PlayerPrefs, and the next Start compares it with the stored best. The shield, achievement stages
 * and last score live in PlayerPrefs between scenes. The static cheese count and power-up flag are
 * shared with other scripts such as RotationMove.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PlayerCollision : MonoBehaviour {
	
	/// <summary>
	/// Static, so it is shared by every instance and reset to zero in each Start; holes only score
	/// while it is above zero.
	/// </summary>
	public static int meterCheese;
	/// <summary>
	/// Held at 0 or 1 by Update and loaded only in Start from canAddShield, so a shield earned from
	/// an ad only appears after the next Start.
	/// </summary>
	int shield;
	/// <summary>
	/// Static so RotationMove can raise the music pitch during the power-up; it also decides
	/// whether a valve kills the player or is smashed.
	/// </summary>
	public static bool isPowered;
	
	// Player Sound
	public AudioSource playerAudio;
	
	// Particles Elements
	public GameObject particleBlood;
	public GameObject	particleWater;
	public GameObject particleCheese;
	public GameObject brokenScreen;
	
	// waterMeter
	public GameObject waterCountDown;
	
	// Trigger control
	public GameObject canGameO;
	
	public GameObject highScoreAnim;
	
	// Trigger control
	public GameObject pointToScore;
	public GameObject pointToScoreCheese;
	
	//  Shield Control
	public GameObject shieldMsh;
	//  ADs Control
	public GameObject adsBt;
	public GameObject adsDoneBt;
	public bool adWasPlayed;
	
	/// <summary>
	/// Keeps the blood effect and death sound to one play, since OnDeath keeps being called while
	/// waterCheck stays below 1.
	/// </summary>
	bool playDeath;
	/// <summary>
	/// WaterMeter sets this to 0 when the tank runs dry, and Update calls OnDeath while it is below
	/// 1.
	/// </summary>
	public float waterCheck;
	
	// Sounds
	public AudioClip cheeseBite;
	public AudioClip fillHole;
	public AudioClip valveCrash;
	public AudioClip ratDeath;
	public AudioClip shieldLoss;
	
	// Score related
	public bool scoreStop;
	public float scorePoints;
	/// <summary>
	/// Grown by Time.deltaTime times scoreMult, so it rises faster as RotationMove raises
	/// Time.timeScale.
	/// </summary>
	public float scoreByTime;
	public float scoreMult;
	public float scoreOn;
	public Text scoreTextGameOver;
	public Text scoreText;
	public Text scoreTextGameOverS;
	public Text scoreTextS;
	public float score;
	public float highScore;
	public bool newHighScore;
	public Text highScoreMenu;
	public Text highScoreMenuS;
	public Text cheeseText;
	
	// Joysticket Elements
	public Image joysticketButtonOn;
	public Image joysticketButtonOff;
	bool joysticketActiveBt;
	
	// PowerUp Elements
	public GameObject fireBall;
	public GameObject valveToThrow;
	public GameObject generatorChili;
	/// <summary>
	/// Time scale saved when the power-up starts and restored when PowerUpTime ends.
	/// </summary>
	public float tScale;
	
	int acCheeseCounter;
	int acHoleCounter;
    int acSpicyCounter;

    /// <summary>
    /// Cached achievement stages from PlayerPrefs; the score and pickup caches are only reread
    /// while below their top stage.
    /// </summary>
    private int stopAcShield;
    private int stopAcScore;
    private int stopAcCheese;
    private int stopAcHole;
    private int stopAcSpicy;

    void Awake() {
    		
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize ("UNITY_ADS_GAME_ID", false);
		} else {
			Debug.Log("Platform not supported");
		}
		
		// Joysticket SDK
		JoysticketSDK.Instance.SetCredentials ("JOYSTICKET_API_KEY", "JOYSTICKET_API_SECRET");
		JoysticketSDK.Instance.Initialize ();

	}


    void Start () {

        stopAcScore = PlayerPrefs.GetInt("acScore");
        stopAcCheese = PlayerPrefs.GetInt("acCheese");
        stopAcHole = PlayerPrefs.GetInt("acHole");
        stopAcShield = PlayerPrefs.GetInt("acShield");
        stopAcSpicy = PlayerPrefs.GetInt("acSpicy");


		highScoreAnim.SetActive (false);
		adWasPlayed = false;
		
		shield = PlayerPrefs.GetInt("canAddShield");
		adsBt.SetActive (false);
		adsDoneBt.SetActive (false);
		scoreStop = false;
		meterCheese = 0;
		scorePoints = 0f;
		waterCheck = 10f;
		isPowered = false;
		
		fireBall.SetActive (false);
		
		// lastScoreNew holds the score OnDeath wrote in the previous run, so the high score is
		// updated here on the next load; on first launch that score simply becomes the high score.
		score = PlayerPrefs.GetFloat ("lastScoreNew");
		if (!PlayerPrefs.HasKey ("highScoreNew")) {
			PlayerPrefs.SetFloat ("highScoreNew", score);
			newHighScore = true;
			highScore = score;	
		} else {
			highScore = PlayerPrefs.GetFloat ("highScoreNew");
			if (score > highScore) {
				newHighScore = true;
				PlayerPrefs.SetFloat ("highScoreNew", score);
				highScore = score;
			} else {
				newHighScore = false;
			}
		}
		
	}
	
	
	void Update () {


        // Clamps shield to 0 or 1 each frame and shows the shield mesh to match.
        if (shield >= 1)
        {
            shieldMsh.SetActive(true);
            shield = 1;
        }
        else
        {
            shield = 0;
            shieldMsh.SetActive(false);
        }
        
        
        
        // Once WaterMeter zeroes waterCheck it stays there, so OnDeath runs every frame after
        // that.
        if (waterCheck < 1f) {
			OnDeath();
		}
		
		if (!scoreStop && RotationMove.gameStarted) {
			scoreByTime += Time.deltaTime * scoreMult;
			scoreOn = scoreByTime + scorePoints;
		}

		scoreTextGameOver.text = scoreOn.ToString("0");
		scoreText.text = scoreOn.ToString("0");
		
		scoreTextGameOverS.text = scoreOn.ToString("0");
		scoreTextS.text = scoreOn.ToString("0");
		
		highScoreMenu.text = highScore.ToString("0");
		highScoreMenuS.text = highScore.ToString("0");
		
		cheeseText.text = meterCheese.ToString();
		
		if (JoysticketSDK.Instance.isLogged ()) {
			joysticketActiveBt = true;
		} else {
			joysticketActiveBt = false;
		}
		
		joysticketButtonOn.enabled = joysticketActiveBt;
		joysticketButtonOff.enabled = !joysticketActiveBt;

        // Score stages advance one at a time. Each needs the stored stage to equal the previous
        // one and scoreOn inside a 50-point window; for example, 320 with stage 1 stored sets
        // stage 2.
        if (stopAcScore < 4)
        {
            stopAcScore = PlayerPrefs.GetInt("acScore");
        }
        if (scoreOn > 100 && scoreOn < 150 && stopAcScore < 1)
        {
            PlayerPrefs.SetInt("acScore", 1);
        }
        if (scoreOn > 300 && scoreOn < 350 && stopAcScore == 1)
        {
            PlayerPrefs.SetInt("acScore", 2);
        }
        if (scoreOn > 500 && scoreOn < 550 && stopAcScore == 2)
        {
            PlayerPrefs.SetInt("acScore", 3);
        }
        if (scoreOn > 800 && scoreOn < 850 && stopAcScore == 3)
        {
            PlayerPrefs.SetInt("acScore", 4);
        }
		
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag ("Cheese")) {
			audio.PlayOneShot (cheeseBite);
			particleCheese.GetComponent <ParticleSystem> ().Play ();
			meterCheese ++;
			scorePoints ++;
			
			pointToScoreCheese.SetActive (true);
			StartCoroutine (StopScoreCheeseBonus ());
			
			Destroy (other.gameObject);
			AchiCheese ();
		}
		// Without the power-up a valve either uses up the shield, clearing canAddShield so it is
		// not restored next Start, or ends the run.
		if (other.gameObject.CompareTag ("Valve") && !isPowered) {
			if (shield == 1) {
				audio.PlayOneShot (shieldLoss);
				PlayerPrefs.SetInt("canAddShield", 0);
				shield = 0;
			} else {
				audio.PlayOneShot (valveCrash);
				OnDeath ();
			}
		}
		if (other.gameObject.CompareTag ("Valve") && isPowered) {
			Destroy (other.gameObject);
			ThrowValve ();
		}
		// Entering a hole only plays effects; the cheese is spent and points given on exit.
		if (other.gameObject.CompareTag ("Hole") && meterCheese > 0) {
			particleWater.GetComponent <ParticleSystem> ().Play ();
			audio.PlayOneShot (fillHole);
		}
		if (other.gameObject.CompareTag ("CheeseChili")) {
			audio.PlayOneShot (cheeseBite);
			Destroy (other.gameObject);
			PowerUp ();
			AchiSpicy ();
		}
		
	}

	/// <summary>
	/// Spends one cheese for 3 points, so 2 cheese and 5 points become 1 and 8; destroying the
	/// hole's collider stops it triggering again.
	/// </summary>
	void OnTriggerExit (Collider other) {
		if (other.gameObject.CompareTag ("Hole") && meterCheese > 0) {
			pointToScore.SetActive (true);
			StartCoroutine (StopScoreBonus ());
			
			meterCheese --;
			scorePoints = scorePoints + 3f;
			
			Destroy (other.gameObject.collider);
			AchiHole ();
		}
	}
	
	/// <summary>
	/// Halts rotation and score, saves scoreOn as lastScoreNew for the next Start, and queues the
	/// high-score animation if the stored best is beaten.
	/// </summary>
	public void OnDeath () {
		StartCoroutine (StartBrokenScreen ());
		GetComponentInParent<RotationMove> ().ratDeath = true;
		GetComponentInParent<RotationMove> ().rSpeed = 0;
		
		canGameO.GetComponent<GameUiController> ().pnOnGameOver ();
		scoreStop = true;
		
		scoreOn = scoreByTime + scorePoints;
		PlayerPrefs.SetFloat ("lastScoreNew", scoreOn);
		
		if (scoreOn > highScore) {
			StartCoroutine (StartHighScoreAnim ());
		}
		
		if (!playDeath) {
			particleBlood.GetComponent <ParticleSystem> ().Play ();
			audio.PlayOneShot (ratDeath);
			playDeath = true;
		}
		
		
		// adWasPlayed limits the ad button to one appearance per run even though OnDeath repeats.
		if (Advertisement.isReady() && !adWasPlayed) {
			adWasPlayed = true;
			StartCoroutine (ShowAdsBt());
		}
		
	}
	
	/// <summary>
	/// Only a finished ad grants the shield, and only through PlayerPrefs; skipped or failed
	/// results change nothing.
	/// </summary>
	public void AdsButton () {
		adsBt.SetActive (false);
		if (Advertisement.isReady()) {
			ShowOptions s = new ShowOptions();
			s.pause = true;
			s.resultCallback = result => {
				Debug.Log(result.ToString());
				
				if (result == ShowResult.Finished) {
					PlayerPrefs.SetInt("canAddShield", 1);
					adsDoneBt.SetActive (true);
					
					// Joysticket SDK
					JoysticketSDK.Instance.TrackEvent ("AD_SHIELD");
					
					shieldAchie();
				}};
			
			Advertisement.Show(null, s);
			
		}
	}
	
	public void JoysticketBts () {
		JoysticketSDK.Instance.ShowViewLogin ();
	}
	
	/// <summary>
	/// Does nothing while already powered. Otherwise it quadruples the current time scale (1.5
	/// becomes 6), turns off the water collider and chili generator, and starts PowerUpTime to undo
	/// it.
	/// </summary>
	public void PowerUp () {
		if (!isPowered) {
			generatorChili.SetActive (false);
			
			tScale = Time.timeScale;
			Time.timeScale = tScale * 4f;
			
			fireBall.SetActive (true);
			isPowered = true;
			waterCountDown.collider.enabled = false;
			
			StartCoroutine (PowerUpTime ());
			playerAudio.pitch = 2.7f;
			audio.PlayOneShot (ratDeath);
		}
	}
	
	public void ThrowValve () {
		Instantiate (valveToThrow, transform.position, transform.rotation);
		audio.PlayOneShot (valveCrash);
	}

    /// <summary>
    /// Counts finished shield ads in acShield, stopping at 101.
    /// </summary>
    public void shieldAchie()
    {
        stopAcShield = PlayerPrefs.GetInt("acShield");

        if (stopAcShield < 101)
        {
            stopAcShield++;
            PlayerPrefs.SetInt("acShield", stopAcShield);
        }

    }

    /// <summary>
    /// A spicy stage unlocks when the run's chili count is 1–2, 6–7 or 11–12 and the stored stage
    /// is lower; for example, the sixth chili with stage 1 stored sets stage 2.
    /// </summary>
    public void AchiSpicy()
    {
        if (stopAcSpicy < 3)
        {
            stopAcSpicy = PlayerPrefs.GetInt("acSpicy");
            acSpicyCounter++;
            if (acSpicyCounter > 0 && acSpicyCounter < 3 && stopAcSpicy < 1)
            {
                PlayerPrefs.SetInt("acSpicy", 1);
            }
            if (acSpicyCounter > 5 && acSpicyCounter < 8 && stopAcSpicy < 2)
            {
                PlayerPrefs.SetInt("acSpicy", 2);
            }
            if (acSpicyCounter > 10 && acSpicyCounter < 13 && stopAcSpicy < 3)
            {
                PlayerPrefs.SetInt("acSpicy", 3);
            }
        }
    }

    /// <summary>
    /// Hole windows are 10–13, 20–23 and 30–33 holes in one run.
    /// </summary>
    public void AchiHole()
    {
        if (stopAcHole < 3)
        {
            stopAcHole = PlayerPrefs.GetInt("acHole");
            acHoleCounter++;
            if (acHoleCounter > 9 && acHoleCounter < 14 && stopAcHole < 1)
            {
                PlayerPrefs.SetInt("acHole", 1);
            }
            if (acHoleCounter > 19 && acHoleCounter < 24 && stopAcHole < 2)
            {
                PlayerPrefs.SetInt("acHole", 2);
            }
            if (acHoleCounter > 29 && acHoleCounter < 34 && stopAcHole < 3)
            {
                PlayerPrefs.SetInt("acHole", 3);
            }
        }
    }

    /// <summary>
    /// Cheese windows are 20–23, 50–53 and 80–83 pieces in one run; the guard checks the cached
    /// stage before rereading it.
    /// </summary>
    public void AchiCheese()
    {
        if (stopAcCheese < 3)
        {
            stopAcCheese = PlayerPrefs.GetInt("acCheese");
            acCheeseCounter++;
            if (acCheeseCounter > 19 && acCheeseCounter < 24 && stopAcCheese < 1)
            {
                PlayerPrefs.SetInt("acCheese", 1);
            }
            if (acCheeseCounter > 49 && acCheeseCounter < 54 && stopAcCheese < 2)
            {
                PlayerPrefs.SetInt("acCheese", 2);
            }
            if (acCheeseCounter > 79 && acCheeseCounter < 84 && stopAcCheese < 3)
            {
                PlayerPrefs.SetInt("acCheese", 3);
            }
        }
    }
	
	IEnumerator StopScoreBonus () {
		yield return new WaitForSeconds (0.8f);
		pointToScore.SetActive (false);
	}
	
	IEnumerator StopScoreCheeseBonus () {
		yield return new WaitForSeconds (0.8f);
		pointToScoreCheese.SetActive (false);
	}

	IEnumerator StartBrokenScreen () {
		yield return new WaitForSeconds (0.8f);
		brokenScreen.SetActive (true);
	}
	
	IEnumerator StartHighScoreAnim () {
		yield return new WaitForSeconds (1f);
		highScoreAnim.SetActive (true);
	}
	
	IEnumerator ShowAdsBt () {
		yield return new WaitForSeconds (1.8f);
		adsBt.SetActive (true);
	}
	
	/// <summary>
	/// Waits 40 seconds of scaled time, about 10 real seconds if the scale was 1 before the
	/// power-up; restoring tScale drops any increase RotationMove made meanwhile.
	/// </summary>
	IEnumerator PowerUpTime () {
		yield return new WaitForSeconds (40);
		waterCountDown.collider.enabled = true;
		
		Time.timeScale = tScale;
		fireBall.SetActive (false);
		isPowered = false;
		
		playerAudio.pitch = 1f;
		generatorChili.SetActive (true);
	}
	
}
