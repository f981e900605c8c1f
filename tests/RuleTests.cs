/*
 * Each test drives the game through scripted steps (waits, hits on named objects and taps on
 * buttons), then checks the values saved in PlayerPrefs and the state of scene components.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases together.
/// </summary>
public class RuleTests : GameTest {

	[Fact]
	public void AchievementStepsNeedTheirWindowAndTheStepBefore () {
		StartRun ();
		var rat = One<PlayerCollision> ();
		// Each pair is the score to set and the acScore step expected after it; for example, 820
		// while at step 1 leaves step 1, and 320 then moves it to step 2.
		foreach (var score in new[] { (320f, 0), (120f, 1), (820f, 1), (320f, 2), (520f, 3), (900f, 3), (820f, 4) }) {
			rat.scorePoints = score.Item1;
			// The short wait lets the game see the new score before the saved value is read.
			Play ("wait 0.02");
			Assert.Equal (score.Item2, PlayerPrefs.GetInt ("acScore"));
		}
		// acHole stays 0 through nine cheese-then-hole pairs and becomes 1 only after the tenth.
		for (int hole = 1; hole <= 10; hole++) {
			Assert.Equal (0, PlayerPrefs.GetInt ("acHole"));
			Play ("hit Cheese", "hit Hole");
		}
		Assert.Equal (1, PlayerPrefs.GetInt ("acHole"));
		for (int chili = 1; chili <= 6; chili++) {
			Play ("hit CheeseChili");
			Assert.Equal (chili < 6 ? 1 : 2, PlayerPrefs.GetInt ("acSpicy"));
		}
		// acShield starts at 100, so a completed ad should raise it to exactly 101.
		PlayerPrefs.SetInt ("acShield", 100);
		Play ("hit Valve", "wait 2", "tap AdsButton", "tap AdsButton");
		Assert.Equal (101, PlayerPrefs.GetInt ("acShield"));
	}

	[Fact]
	public void APopupWhileTheMainOneIsBusyGoesToTheSecond () {
		Play ("wait 3.1");
		var popup = One<AchievementController> ();
		PlayerPrefs.SetInt ("acCheese", 1);
		Play ("wait 0.02");
		PlayerPrefs.SetInt ("acHole", 1);
		Play ("wait 0.02");
		Assert.Same (popup.imgCheese10, popup.achievementImage.sprite);
		// The cheese popup still holds the first image, so the hole popup shows on the second.
		Assert.Same (popup.imgHole10, popup.achievement2Image.sprite);
		Assert.True (popup.achieve2Anim.isPlaying);
		Assert.Equal (2, PlayerPrefs.GetInt ("acCtrlHole"));
		Play ("wait 5");
		PlayerPrefs.SetInt ("acScore", 1);
		Play ("wait 0.02");
		Assert.Same (popup.imgScore100, popup.achievementImage.sprite);
	}

	[Fact]
	public void ASkippedAdGivesNoShield () {
		StartRun ();
		// The ad now ends as skipped.
		Advertisement.result = ShowResult.Skipped;
		Play ("hit Valve", "wait 2", "tap AdsButton");
		Assert.Equal (0, PlayerPrefs.GetInt ("canAddShield"));
		Assert.Equal (0, PlayerPrefs.GetInt ("acShield"));
		Assert.False (One<PlayerCollision> ().adsDoneBt.activeSelf);
	}

	[Fact]
	public void ALowerLastScoreLeavesTheHighScore () {
		PlayerPrefs.SetFloat ("highScoreNew", 80);
		PlayerPrefs.SetFloat ("lastScoreNew", 30);
		Play ("wait 3.1");
		// The last score of 30 is lower than 80, so the high score stays 80.
		Assert.Equal (80, PlayerPrefs.GetFloat ("highScoreNew"));
		Assert.Equal ("80", One<PlayerCollision> ().highScoreMenu.text);
		Assert.False (One<PlayerCollision> ().newHighScore);
	}
}
