/*
 * Runs the game in-process. The GameTest constructor sends all console output, the game's reports
 * and the SDK event lines included, into log, then makes a Game, whose constructor resets the
 * static engine state. Play hands each command to Game.Do, so every command but wait adds one 0.02
 * s frame, and tests then read components directly through One<T> and PlayerPrefs. Waits count in
 * frames of 0.02 s, so timings are asserted to the frame by pairs of waits just before and just
 * after an expected moment.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh game through the example's scenes and commands; the engine's state is
/// static, so tests run one at a time.
/// </summary>
public abstract class GameTest {
	protected StringWriter log = new StringWriter ();
	Game game;

	protected GameTest () {
		Console.SetOut (log);
		game = new Game ();
	}

	protected void Play (params string[] commands) {
		foreach (var command in commands)
			game.Do (command);
	}

	/// <summary>Scene01 with the run started but nothing spawning.</summary>
	protected void StartRun () {
		// 3.1 s passes the 3 s intro, and 4.1 s passes the roughly 4 s that StartARun shows
		// between StartGame and the run's start.
		Play ("wait 3.1", "tap StartGame", "wait 4.1");
	}

	/// <summary>
	/// Throws when no such component exists; otherwise returns the first in Engine.scene order,
	/// inactive objects included.
	/// </summary>
	protected static T One<T> () where T : Component {
		return Object.FindObjectsOfType<T> () [0];
	}
}

/// <summary>
/// One test for each job of JOBS.md.
/// </summary>
public class JobTests : GameTest {

	[Fact]
	public void IntroLoadsScene01After3Seconds () {
		// 145 frames must leave the intro standing; 10 more, 155 in all, must have swapped in
		// Scene01, built exactly once.
		Play ("wait 2.9");
		Assert.NotEmpty (Object.FindObjectsOfType<JoyIntroManager> ());
		Play ("wait 0.2");
		Assert.Empty (Object.FindObjectsOfType<JoyIntroManager> ());
		Assert.Single (Object.FindObjectsOfType<PlayerCollision> ());
	}

	[Fact]
	public void StartARun () {
		Play ("wait 3.1", "tap pnOnBeforeStart", "tap StartGame", "tap pnOnStart");
		var ui = One<GameUiController> ();
		var move = One<RotationMove> ();
		Assert.False (ui.pnlBeforeStart.activeSelf);
		Assert.True (move.turorial.activeSelf && move.playerC.GetBool ("startGame"));
		Assert.False (RotationMove.gameStarted || ui.generator.activeSelf);
		Assert.Same (move.musicIdle, move.music.clip);
		// With the three taps' frames, 3.9 s is just short of the start and 0.1 s more is just
		// past it.
		Play ("wait 3.9");
		Assert.False (RotationMove.gameStarted || ui.generator.activeSelf);
		Play ("wait 0.1");
		Assert.False (move.turorial.activeSelf || ui.moonAndTank.activeSelf);
		Assert.True (RotationMove.gameStarted && ui.generator.activeSelf && ui.pnlInGame.activeSelf);
		Assert.Equal (1500, move.rSpeed);
		Assert.Same (move.musicInGame, move.music.clip);
		Assert.Equal (2.5f, ui.map.GetComponent<OffsetScroll> ().scrollSpeed);
	}

	[Fact]
	public void SteerSpeedUpAndScore () {
		StartRun ();
		var rat = One<PlayerCollision> ();
		float scale = Time.timeScale, byTime = rat.scoreByTime;
		Play ("tilt 0.1");
		var ahead = One<RotationMove> ().transform.rotation * new Vector3 (0, 0, 1);
		// One frame turns by -tilt × deltaTime × 1500 degrees: with deltaTime 0.02 that is -0.1 ×
		// 0.02 × 1500 = -3.
		Assert.Equal (-0.1f * Time.deltaTime * 1500, Math.Atan2 (ahead.x, ahead.z) * 180 / Math.PI, 3);
		// Time scale must grow 0.009 per game second; scoreMult is 10 from Scenes, so score by
		// time grows 0.2 in a 0.02 s frame.
		Assert.Equal (scale + 0.009f * Time.deltaTime, Time.timeScale, 5);
		Assert.Equal (byTime + Time.deltaTime * rat.scoreMult, rat.scoreByTime, 4);
		Play ("hit Cheese");
		Assert.Equal (rat.scoreByTime + 1, rat.scoreOn);
		Assert.Equal (rat.scoreOn.ToString ("0"), rat.scoreText.text);
	}

	[Fact]
	public void SpawnersCopyPrefabsThatRiseAndGo () {
		Play ("wait 3.1", "tap StartGame", "tap pnOnStart", "wait 4.1", "wait 3.1");
		foreach (var tag in new[] { "Cheese", "Hole", "Valve", "CheeseChili" })
			Assert.InRange (GameObject.FindGameObjectsWithTag (tag).Length, 1, 2);
		var cheese = GameObject.FindGameObjectsWithTag ("Cheese") [0];
		var hole = GameObject.FindGameObjectsWithTag ("Hole") [0];
		var y = cheese.transform.position.y;
		Play ("bump Valve Hole");
		Assert.DoesNotContain (hole, GameObject.FindGameObjectsWithTag ("Hole"));
		// Each frame the cheese must still be listed and must rise; the frame that takes it above
		// 21 must also remove it, since the check after the loop finds it gone.
		while (cheese.transform.position.y <= 21) {
			Assert.Contains (cheese, GameObject.FindGameObjectsWithTag ("Cheese"));
			Play ("wait 0.02");
			Assert.True (cheese.transform.position.y > y);
			y = cheese.transform.position.y;
		}
		Assert.DoesNotContain (cheese, GameObject.FindGameObjectsWithTag ("Cheese"));
	}

	[Fact]
	public void CheeseCountsAndScores () {
		Play ("wait 3.1", "hit Cheese");
		var rat = One<PlayerCollision> ();
		Assert.Equal (1, PlayerCollision.meterCheese);
		Assert.Equal (1, rat.scorePoints);
		Assert.Equal ("1", rat.cheeseText.text);
		Assert.True (rat.pointToScoreCheese.activeSelf);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Cheese"));
		Play ("wait 0.8");
		Assert.False (rat.pointToScoreCheese.activeSelf);
	}

	[Fact]
	public void HolesTakeCheeseElseWater () {
		Play ("wait 3.1", "hit Cheese", "hit Hole");
		var rat = One<PlayerCollision> ();
		var tank = One<WaterMeter> ();
		var hole = One<HoleCheesed> ();
		Assert.Equal (0, PlayerCollision.meterCheese);
		// CheeseCountsAndScores shows that a cheese gives 1, so feeding the hole must add 3.
		Assert.Equal (4, rat.scorePoints);
		Assert.True (rat.pointToScore.activeSelf && hole.queijoFilho.activeSelf);
		Assert.True (hole.GetComponentInChildren<AudioSource> ().mute);
		Assert.False (hole.GetComponentInChildren<ParticleSystem> ().enableEmission);
		Assert.Equal (10, tank.mWater);
		Play ("hit Hole");
		Assert.Equal (4, rat.scorePoints);
		Assert.Equal (0.9f, tank.tankImg.fillAmount, 3);
		Assert.True (tank.waterImg.enabled && tank.waterLoose.activeSelf);
		Play ("wait 0.9");
		Assert.False (tank.waterImg.enabled || tank.waterLoose.activeSelf);
		// Counting the hole above, six holes without cheese leave less false, the seventh sets it,
		// and only the tenth kills.
		Play ("hit Hole", "hit Hole", "hit Hole", "hit Hole", "hit Hole");
		Assert.False (tank.waterLessAnim.GetBool ("less"));
		Play ("hit Hole");
		Assert.True (tank.waterLessAnim.GetBool ("less"));
		Play ("hit Hole", "hit Hole", "wait 0.02");
		Assert.False (One<RotationMove> ().ratDeath);
		Play ("hit Hole", "wait 0.02");
		Assert.True (One<RotationMove> ().ratDeath);
	}

	[Fact]
	public void AShieldTakesOneValveAndTheNextKills () {
		PlayerPrefs.SetInt ("canAddShield", 1);
		Play ("wait 3.1");
		var rat = One<PlayerCollision> ();
		Assert.True (rat.shieldMsh.activeSelf);
		Play ("hit Valve");
		Assert.False (One<RotationMove> ().ratDeath || rat.shieldMsh.activeSelf);
		Assert.Equal (0, PlayerPrefs.GetInt ("canAddShield"));
		Play ("hit Valve");
		Assert.True (One<RotationMove> ().ratDeath);
	}

	[Fact]
	public void ChiliPowersUpFor40GameSeconds () {
		StartRun ();
		Play ("hit CheeseChili");
		var rat = One<PlayerCollision> ();
		var move = One<RotationMove> ();
		var tank = One<WaterMeter> ();
		Assert.InRange (Time.timeScale, rat.tScale * 4, rat.tScale * 4 + 0.01f);
		Assert.True (PlayerCollision.isPowered && rat.fireBall.activeSelf);
		Assert.False (rat.generatorChili.activeSelf);
		Assert.Equal (2.5f, move.music.pitch);
		Play ("hit Hole", "hit Valve");
		Assert.Equal (10, tank.mWater);
		Assert.False (move.ratDeath);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Valve"));
		// The valveToThrow prefab was taken out of Engine.scene, so the single
		// ValveThrowController found belongs to a copy.
		Assert.Single (Object.FindObjectsOfType<ValveThrowController> ());
		Play ("wait 0.3");
		Assert.Empty (Object.FindObjectsOfType<ValveThrowController> ());
		// 500 frames at about four times tScale move game time by about 40 × tScale seconds.
		Play ("wait 10");
		Assert.False (PlayerCollision.isPowered || rat.fireBall.activeSelf);
		Assert.True (rat.generatorChili.activeSelf && tank.collider.enabled);
		Assert.Equal (1f, move.music.pitch);
		Assert.InRange (Time.timeScale, rat.tScale, rat.tScale + 0.01f);
	}

	[Fact]
	public void DeathEndsTheRun () {
		Play ("wait 3.1", "tap StartGame", "tap pnOnStart", "wait 4.1", "hit Valve");
		var rat = One<PlayerCollision> ();
		var move = One<RotationMove> ();
		var ui = One<GameUiController> ();
		Assert.True (move.ratDeath && rat.scoreStop && move.playerC.GetBool ("deathRat"));
		Assert.Equal (0, move.rSpeed);
		Assert.Same (move.musicDeath, move.music.clip);
		Assert.False (ui.generator.activeSelf || ui.pnlInGame.activeSelf || rat.brokenScreen.activeSelf);
		Assert.Equal (rat.scoreOn, PlayerPrefs.GetFloat ("lastScoreNew"));
		// Counting frames after the hit: the broken screen must appear at frame 40, the game-over
		// panel and high score at 50, the ads button at 90, and the map must stop scrolling at
		// 200, each checked against the frame before.
		Play ("wait 0.76");
		Assert.False (rat.brokenScreen.activeSelf);
		Play ("wait 0.04");
		Assert.True (rat.brokenScreen.activeSelf);
		Play ("wait 0.16");
		Assert.False (ui.pnlGameOver.activeSelf || rat.highScoreAnim.activeSelf);
		Play ("wait 0.04");
		Assert.True (ui.pnlGameOver.activeSelf && rat.highScoreAnim.activeSelf);
		Play ("wait 0.76");
		Assert.False (rat.adsBt.activeSelf);
		Play ("wait 0.04");
		Assert.True (rat.adsBt.activeSelf);
		Play ("wait 2.16");
		Assert.Equal (2.5f, ui.map.GetComponent<OffsetScroll> ().scrollSpeed);
		Play ("wait 0.04");
		Assert.Equal (0, ui.map.GetComponent<OffsetScroll> ().scrollSpeed);
	}

	[Fact]
	public void TheNextLoadShowsTheHighScore () {
		StartRun ();
		// LoadMenu changes level at the end of the tap's frame; the 0.1 s after it lets the new
		// scene read the saved scores.
		Play ("wait 1", "hit Valve", "tap LoadMenu", "wait 0.1");
		var score = PlayerPrefs.GetFloat ("lastScoreNew");
		Assert.True (score > 5);
		Assert.Equal (score, PlayerPrefs.GetFloat ("highScoreNew"));
		Assert.Equal (score.ToString ("0"), One<PlayerCollision> ().highScoreMenu.text);
	}

	[Fact]
	public void AFinishedAdSavesAShield () {
		StartRun ();
		// The ad ends as Finished, the value that Engine.Reset restores; its shield event reaches
		// log through the console.
		Play ("hit Valve", "wait 2", "tap AdsButton");
		var rat = One<PlayerCollision> ();
		Assert.False (rat.adsBt.activeSelf);
		Assert.True (rat.adsDoneBt.activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("canAddShield"));
		Assert.Equal (1, PlayerPrefs.GetInt ("acShield"));
		Assert.Contains ("AD_SHIELD", log.ToString ());
		Play ("tap LoadMenu", "wait 0.1");
		Assert.True (One<PlayerCollision> ().shieldMsh.activeSelf);
	}

	[Fact]
	public void TwentyCheesesInARunSaveTheFirstStep () {
		Play ("wait 3.1");
		// The count must stay 0 through nineteen cheeses and turn 1 on the twentieth.
		for (int cheese = 1; cheese <= 20; cheese++) {
			Assert.Equal (0, PlayerPrefs.GetInt ("acCheese"));
			Play ("hit Cheese");
		}
		Assert.Equal (1, PlayerPrefs.GetInt ("acCheese"));
	}

	[Fact]
	public void ANewStepPlaysItsPopupAndBadge () {
		PlayerPrefs.SetInt ("acShield", 50);
		Play ("wait 3.1");
		var popup = One<AchievementController> ();
		// 50 saved shields fill the panel image to 0.5; a locked badge reads r 0.3, which Report
		// prints as grey.
		Assert.Equal (0.5f, popup.imgShieldtoPanel.fillAmount);
		Assert.Equal (0.3f, popup.imgCheese10toPanel.GetComponent<Image> ().color.r);
		PlayerPrefs.SetInt ("acCheese", 1);
		Play ("wait 0.02");
		Assert.Same (popup.imgCheese10, popup.achievementImage.sprite);
		Assert.True (popup.animation.isPlaying);
		Assert.Equal (2, PlayerPrefs.GetInt ("acCtrlCheese"));
		Assert.Contains ("AC_CHEESE01", log.ToString ());
		Play ("tap LoadMenu", "wait 0.02");
		popup = One<AchievementController> ();
		// After a reload, the earned badge is white (r 1) and the next, still locked, stays at
		// 0.3.
		Assert.Equal (1f, popup.imgCheese10toPanel.GetComponent<Image> ().color.r);
		Assert.Equal (0.3f, popup.imgCheese30toPanel.GetComponent<Image> ().color.r);
	}

	[Fact]
	public void TheAchievementsPanelOpensAndCloses () {
		Play ("wait 3.1", "tap AchievementOn");
		var ui = One<GameUiController> ();
		Assert.True (ui.achievementBts.activeSelf && ui.achieveAnin.GetBool ("aOn"));
		Play ("tap AchievementOff");
		Assert.False (ui.achieveAnin.GetBool ("aOn"));
	}

	[Fact]
	public void SoundGoesOffAndOnAndTheChoiceHolds () {
		Play ("wait 3.1", "tap OnSound");
		Assert.True (AudioListener.pause && One<RotationMove> ().btMuted.activeSelf);
		Play ("tap LoadMenu", "wait 0.02");
		var move = One<RotationMove> ();
		Assert.True (move.btMuted.activeSelf);
		Assert.False (move.btOn.activeSelf);
		Play ("tap MuteSound");
		Assert.False (AudioListener.pause || move.btMuted.activeSelf);
		Assert.True (move.btOn.activeSelf);
	}

	[Fact]
	public void JoysticketSignInShowsOnTheButton () {
		Play ("wait 3.1");
		var rat = One<PlayerCollision> ();
		Assert.False (rat.joysticketButtonOn.enabled);
		Play ("tap JoysticketBts");
		Assert.True (rat.joysticketButtonOn.enabled);
		Assert.False (rat.joysticketButtonOff.enabled);
	}

	[Fact]
	public void CreditsRollAndGoBack () {
		Play ("wait 3.1");
		// Cleared here so the check below can only pass if the credits scene sets it.
		Screen.sleepTimeout = 0;
		Play ("tap LoadCredits", "wait 9");
		var credits = One<CreditsMove> ();
		var y = credits.transform.position.y;
		Assert.True (y > 32);
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// A second later the credits must not have moved, so they have stopped within the first
		// nine seconds.
		Play ("wait 1");
		Assert.Equal (y, credits.transform.position.y);
		// One frame after the tap is enough: LoadLevel takes effect at the end of that frame.
		Play ("tap LoadMenu");
		Assert.Single (Object.FindObjectsOfType<PlayerCollision> ());
	}

	[Fact]
	public void TexturesScrollWithTime () {
		PlayerPrefs.SetInt ("canAddShield", 1);
		Play ("wait 3.1", "wait 1", "hit CheeseChili");
		var rat = One<PlayerCollision> ();
		var map = One<OffsetScroll> ().renderer.material;
		Assert.Equal (0f, map.mainTextureOffset.y);
		// Shield and fireball scroll at speed 1, set in Scenes, so their offsets must equal
		// Time.time while the map waits for the run.
		Assert.Equal (Time.time, rat.shieldMsh.GetComponent<Renderer> ().material.mainTextureOffset.y);
		Assert.Equal (Time.time, rat.fireBall.GetComponent<Renderer> ().material.mainTextureOffset.y);
		Play ("tap pnOnStart", "wait 4.1");
		// 2.5 is the map's scroll speed once the run starts, as StartARun checks.
		Assert.Equal (-Time.time * 2.5f, map.mainTextureOffset.y);
	}
}
