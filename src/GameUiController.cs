/*
 * Drives the game's panel flow. On start, after four seconds it resumes map scrolling, enables the
 * generator and the in-game panel, and hides moonAndTank. On game over it disables the generator
 * and the in-game panel at once, shows the game-over panel after one second and stops the map
 * after four. It also loads scenes by name and toggles the achievement panel's animator through
 * its aOn bool.
 */
using UnityEngine;
using System.Collections;

public class GameUiController : MonoBehaviour {

	public GameObject map;
	public GameObject moonAndTank;
	public GameObject generator;

	public GameObject pnlBeforeStart;
	public GameObject pnlInGame;
	public GameObject pnlGameOver;

	public GameObject achievementBts;
	public Animator achieveAnin;

	public void pnOnBeforeStart(){
				pnlBeforeStart.SetActive (false);
		}

	public void pnOnStart(){
				StartCoroutine ("StartTheInGame");
		}

	/// <summary>
	/// Both coroutines run in parallel from this call, so the game-over panel appears before the
	/// map stops.
	/// </summary>
	public void pnOnGameOver(){
		generator.SetActive(false);
		pnlInGame.SetActive (false);
		StartCoroutine("StopMap");
		StartCoroutine ("pnGameOverTimeToBorn");
	}


		public void LoadCredits(){

				Application.LoadLevel("Scene02");

		}

	 public void LoadMenu(){
 
				 Application.LoadLevel("Scene01");
 
		 }

	public void AchievementOn(){

				achievementBts.SetActive(true);

				achieveAnin = achievementBts.GetComponent<Animator>();

				achieveAnin.SetBool("aOn", true);

		}

	public void AchievementOff(){
			
			achieveAnin = achievementBts.GetComponent<Animator>();
			
			achieveAnin.SetBool("aOn", false);

	}

		IEnumerator StopMap()
		{
				yield return new WaitForSeconds(4);
				map.GetComponent<OffsetScroll>().scrollSpeed = 0;

		}

		IEnumerator StartTheInGame()
		{
				yield return new WaitForSeconds(4);
				map.GetComponent<OffsetScroll>().scrollSpeed = 2.5F;
				generator.SetActive(true);
				pnlInGame.SetActive (true);
				moonAndTank.SetActive (false);
		}

		IEnumerator pnGameOverTimeToBorn(){
				yield return new WaitForSeconds(1);
				pnlGameOver.SetActive(true);
		}


}
