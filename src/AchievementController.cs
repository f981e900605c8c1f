/*
 * Announces achievements by polling PlayerPrefs every frame, and grays out badges not yet earned
 * when the scene starts. Each category (spicy, cheese, hole, score, shield) pairs a progress tier
 * read from one key with a stored announce marker read from another. When the tier reaches the
 * step the marker is waiting for, Update reports a tracking event, advances the marker in
 * PlayerPrefs and shows the matching sprite. The primary popup plays this object's legacy
 * Animation and locks itself for five seconds through animOn, so any unlock during that window
 * goes to the second image and animation instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AchievementController : MonoBehaviour {
	public GameObject achieve2;
	public Animation achieve2Anim;
	public Image achievement2Image;
	/// <summary>
	/// True while the primary popup is free; cleared when that popup starts playing and set back by
	/// animOn five seconds later.
	/// </summary>
	private bool animPlay;
	public Image achievementImage;

	/// <summary>
	/// Each check field mirrors a tier count read from PlayerPrefs, and this class never writes
	/// those keys. Each ctrl field mirrors the announce marker: 0 before any announcement, then 2,
	/// 3 and 4 (and 5 for score) as tiers are shown.
	/// </summary>
	private int checkSpicy;
	private int ctrlSpicy;

	private int checkScore;
	private int ctrlScore;

	private int checkCheese;
	private int ctrlCheese;
	
	private int checkHole;
	private int ctrlHole;
	
	private int checkShield;
	private int ctrlShield;
	
	/// <summary>
	/// Shield progress as a 0–1 fill fraction, computed once in Start from the shield count.
	/// </summary>
	private float shieldImgCtrl;
	public Image imgShieldtoPanel;
	
	public GameObject mskShieldtoPanel;
	
	public Sprite imgShield;
	
	public GameObject imgSpicy01toPanel;
	public Sprite imgSpicy01;
	
	public GameObject imgSpicy05toPanel;
	public Sprite imgSpicy05;
	
	public GameObject imgSpicy10toPanel;
	public Sprite imgSpicy10;
	
	public GameObject imgCheese10toPanel;
	public Sprite imgCheese10;
	
	public GameObject imgCheese30toPanel;
	public Sprite imgCheese30;
	
	public GameObject imgCheese50toPanel;
	public Sprite imgCheese50;
	
	public GameObject imgHole10toPanel;
	public Sprite imgHole10;
	
	public GameObject imgHole20toPanel;
	public Sprite imgHole20;
	
	public GameObject imgHole30toPanel;
	public Sprite imgHole30;
	
	
	public GameObject imgScore100toPanel;
	public Sprite imgScore100;
	
	public GameObject imgScore300toPanel;
	public Sprite imgScore300;
	
	public GameObject imgScore500toPanel;
	public Sprite imgScore500;
	
	public GameObject imgScore800toPanel;
	public Sprite imgScore800;
	


	// Use this for initialization
	void Start () 
	{
		animPlay = true;

		checkScore = PlayerPrefs.GetInt ("acScore");
		ctrlScore = PlayerPrefs.GetInt ("acCtrlScore");

		checkCheese = PlayerPrefs.GetInt ("acCheese");
		ctrlCheese = PlayerPrefs.GetInt ("acCtrlCheese");

		checkHole = PlayerPrefs.GetInt ("acHole");
		ctrlHole = PlayerPrefs.GetInt ("acCtrlHole");

		checkShield = PlayerPrefs.GetInt ("acShield");
		ctrlShield = PlayerPrefs.GetInt ("acCtrlShield");
		// A shield count of 40 gives a fill of 0.4, and a count of 100 gives a full bar.
		shieldImgCtrl = checkShield * 0.01f;

		checkSpicy = PlayerPrefs.GetInt ("acSpicy");
		ctrlSpicy = PlayerPrefs.GetInt ("acCtrlSpcy");

		// A badge is dimmed to dark gray while its marker is below the value its own tier writes.
		// Marker 2 means tier one was shown, so ctrlSpicy 2 leaves the first badge lit and dims
		// the second and third.
		if(ctrlSpicy < 2)
		{
			imgSpicy01toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}

		if(ctrlSpicy < 3)
		{
			imgSpicy05toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}

		if(ctrlSpicy < 4)
		{
			imgSpicy10toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}

		// Until the shield achievement is announced, its mask is dimmed and the bar shows partial
		// progress.
		if(ctrlShield < 2)
		{
			mskShieldtoPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
			
			// For counts over 100, the fill amount keeps whatever value the scene set.
			if(checkShield < 101)
			{
				imgShieldtoPanel.fillAmount = shieldImgCtrl;
			}
		}

		// Score has four tiers, so its marker runs up to 5, and the last badge stays dim until the
		// marker reaches 5.
		if(ctrlScore < 2)
		{
			imgScore100toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlScore < 3)
		{
			imgScore300toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlScore < 4)
		{
			imgScore500toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlScore < 5)
		{
			imgScore800toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlCheese < 2)
		{
			imgCheese10toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlCheese < 3)
		{
			imgCheese30toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlCheese < 4)
		{
			imgCheese50toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlHole < 2)
		{
			imgHole10toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlHole < 3)
		{
			imgHole20toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
		if(ctrlHole < 4)
		{
			imgHole30toPanel.GetComponent<Image>().color = new Color(0.3F,0.3F,0.3F,1);
		}
		
	}

	void Update()
	{
					// Values are reloaded every frame, so a marker written by an earlier block
					// only takes effect on the next frame; within one frame the local copies stay
					// as they were read here.
					checkScore = PlayerPrefs.GetInt ("acScore");
					ctrlScore = PlayerPrefs.GetInt ("acCtrlScore");
					
					checkCheese = PlayerPrefs.GetInt ("acCheese");
					ctrlCheese = PlayerPrefs.GetInt ("acCtrlCheese");
					
					checkHole = PlayerPrefs.GetInt ("acHole");
					ctrlHole = PlayerPrefs.GetInt ("acCtrlHole");
					
					checkShield = PlayerPrefs.GetInt ("acShield");
					ctrlShield = PlayerPrefs.GetInt ("acCtrlShield");

					checkSpicy = PlayerPrefs.GetInt ("acSpicy");
					ctrlSpicy = PlayerPrefs.GetInt ("acCtrlSpcy");

					// Tier one fires while the marker is still 0, which is what GetInt returns for
					// a missing key. Every later tier needs the marker to equal its own number,
					// which the previous tier wrote.
					if((checkSpicy == 1) && (ctrlSpicy < 1))
					{
						// The event is reported before the popup slot is chosen, so it is sent
						// whichever popup shows the badge.
						JoysticketSDK.Instance.TrackEvent ("AC_SCHEESE01");

						// The first unlock takes the primary popup and starts the five-second
						// lock; another unlock before animOn finishes goes to the second popup
						// instead.
						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlSpcy", 2);
							// The sprite is swapped before Play, so the popup animates with the
							// new badge.
							achievementImage.sprite = imgSpicy01;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlSpcy", 2);
							achievement2Image.sprite = imgSpicy01;
							achieve2Anim.Play();
						}


					}

					// Trace: checkSpicy 2 and ctrlSpicy 2 show imgSpicy05 and write 3. On the next
					// frame ctrlSpicy is 3, so this block no longer matches, and tier three waits
					// for checkSpicy to reach 3.
					if((checkSpicy == 2) && (ctrlSpicy == 2))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_SCHEESE02");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlSpcy", 3);
							achievementImage.sprite = imgSpicy05;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlSpcy", 3);
							achievement2Image.sprite = imgSpicy05;
							achieve2Anim.Play();
						}

					}

					if((checkSpicy == 3) && (ctrlSpicy == 3))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_SCHEESE03");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlSpcy", 4);
							achievementImage.sprite = imgSpicy10;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlSpcy", 4);
							achievement2Image.sprite = imgSpicy10;
							achieve2Anim.Play();
						}

					}
					
					// The shield has a single step: a count of exactly 100 with no marker yet.
					// Writing 2 makes it fire only once and keeps the mask lit on the next Start.
					if((checkShield == 100) && (ctrlShield < 1))
					{
						JoysticketSDK.Instance.TrackEvent ("AD_SHIELD100");

						PlayerPrefs.SetInt ("acCtrlShield", 2);
						if(animPlay == true)
						{
							animPlay = false;
							achievementImage.sprite = imgShield;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							achievement2Image.sprite = imgShield;
							achieve2Anim.Play();
						}
					}
					
					// Hole and cheese follow the same marker sequence of 0, 2, 3, 4 as spicy.
					if((checkHole == 1) && (ctrlHole < 1))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_HOLE01");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlHole", 2);
							achievementImage.sprite = imgHole10;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlHole", 2);
							achievement2Image.sprite = imgHole10;
							achieve2Anim.Play();
						}

					}
					
					if((checkHole == 2) && (ctrlHole == 2))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_HOLE02");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlHole", 3);
							achievementImage.sprite = imgHole20;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlHole", 3);
							achievement2Image.sprite = imgHole20;
							achieve2Anim.Play();
						}
					}
					
					if((checkHole == 3) && (ctrlHole == 3))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_HOLE03");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlHole", 4);
							achievementImage.sprite = imgHole30;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlHole", 4);
							achievement2Image.sprite = imgHole30;
							achieve2Anim.Play();
						}
					}
					
					if((checkCheese == 1) && (ctrlCheese < 1))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_CHEESE01");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlCheese", 2);
							achievementImage.sprite = imgCheese10;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlCheese", 2);
							achievement2Image.sprite = imgCheese10;
							achieve2Anim.Play();
						}

					}
					
					if((checkCheese == 2) && (ctrlCheese == 2))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_CHEESE02");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlCheese", 3);
							achievementImage.sprite = imgCheese30;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlCheese", 3);
							achievement2Image.sprite = imgCheese30;
							achieve2Anim.Play();
						}
					}
					
					if((checkCheese == 3) && (ctrlCheese == 3))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_CHEESE03");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlCheese", 4);
							achievementImage.sprite = imgCheese50;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlCheese", 4);
							achievement2Image.sprite = imgCheese50;
							achieve2Anim.Play();
						}
					}
					
					if((checkScore == 1) && (ctrlScore < 1))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_SCORE01");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlScore", 2);
							achievementImage.sprite = imgScore100;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlScore", 2);
							achievement2Image.sprite = imgScore100;
							achieve2Anim.Play();
						}

					}
					
					if((checkScore == 2) && (ctrlScore == 2))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_SCORE02");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlScore", 3);
							achievementImage.sprite = imgScore300;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlScore", 3);
							achievement2Image.sprite = imgScore300;
							achieve2Anim.Play();
						}
					}
					
					if((checkScore == 3) && (ctrlScore == 3))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_SCORE03");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlScore", 4);
							achievementImage.sprite = imgScore500;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlScore", 4);
							achievement2Image.sprite = imgScore500;
							achieve2Anim.Play();
						}
					}
					
					// The fourth score tier writes 5, the value Start checks before lighting
					// imgScore800.
					if((checkScore == 4) && (ctrlScore == 4))
					{
						JoysticketSDK.Instance.TrackEvent ("AC_SCORE04");

						if(animPlay == true)
						{
							animPlay = false;
							PlayerPrefs.SetInt ("acCtrlScore", 5);
							achievementImage.sprite = imgScore800;
							this.animation.Play();
							StartCoroutine("animOn");
						}
						else
						{
							PlayerPrefs.SetInt ("acCtrlScore", 5);
							achievement2Image.sprite = imgScore800;
							achieve2Anim.Play();
						}

					}

	}

	 /// <summary>
	 /// Started by name after the primary popup plays; after five seconds it frees the primary
	 /// popup for the next unlock.
	 /// </summary>
	 IEnumerator animOn()
	{
		yield return new WaitForSeconds(5);
		animPlay = true;
	}

}
