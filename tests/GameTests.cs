/*
 * xunit tests that drive the scene through Scene.Command, as standard input would, then check the
 * returned status lines, the console log and game fields. Begin starts each test from a fresh
 * engine and a temporary PlayerPrefs file seeded with given lines. Restart rebuilds over the same
 * file to see what persists. Helpers move the stones onto or away from the player's column to
 * force or avoid a crash.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class GameTests {

	/// <summary>
	/// A prefs line marking the guide as seen; a Begin without it shows the tutorial on the first
	/// Start.
	/// </summary>
	const string Played = "GuideKey=true";
	/// <summary>
	/// Console output goes here, so sounds, ads, analytics and social reports written through
	/// Debug.Log can be searched as text.
	/// </summary>
	StringWriter _log = new StringWriter ();

	/// <summary>
	/// Each test gets its own temporary file of key=value lines, so no saved coins or scores leak
	/// between tests.
	/// </summary>
	void Begin (string prefs) {
		PlayerPrefs.path = Path.GetTempFileName ();
		File.WriteAllText (PlayerPrefs.path, prefs);
		Restart ();
	}

	/// <summary>
	/// Only what was saved survives the rebuild; the 6 frames of wait 0.1 run every Awake and Start
	/// first.
	/// </summary>
	void Restart () {
		Console.SetOut (_log);
		Engine.Reset ();
		Build ();
		Command ("wait 0.1");
	}

	/// <summary>
	/// Gives up quietly after 3600 frames, one minute of game time, leaving the next assert to
	/// report the failure.
	/// </summary>
	void Until (Func<bool> done) {
		for (int i = 0; i < 3600 && !done (); i++) {
			Engine.Step ();
		}
	}

	void MoveStones (float x) {
		foreach (Transform s in game.objStoneLayer.transform) {
			s.localPosition = new Vector3 (x, s.localPosition.y, 0);
		}
	}

	/// <summary>
	/// Lines every stone up with the player so the next one down hits it, then lets 12 more frames
	/// run once the game is over.
	/// </summary>
	void Crash () {
		MoveStones (game.objPlayerControl.transform.localPosition.x);
		Until (() => game._gameStatus == GameStatus.Over);
		Command ("wait 0.2");
	}

	/// <summary>
	/// Holding left parks the player at -270. Stones at x 250 stay 520 away, beyond the 90 at which
	/// an 80 wide box and a 100 wide box meet.
	/// </summary>
	void StartDodging () {
		Begin (Played);
		Command ("tap Start");
		Command ("hold left");
		MoveStones (250);
	}

	[Fact]
	public void TutorialRunsOnTheFirstStartOnly () {
		Begin ("");
		Assert.Contains ("Guide=Touch the left side to steer left", Command ("tap Start"));
		Command ("hold left");
		// 72 frames at 10 per frame would move 720, so the player stops at the -270 clamp.
		Assert.Contains ("Guide=Touch the right side to steer right | player -270", Command ("wait 1.2"));
		Command ("hold right");
		Assert.Contains ("Guide=Touch both sides at once", Command ("wait 1.2"));
		Command ("hold both");
		Assert.Contains ("Guide=Let go", Command ("wait 1.2"));
		Command ("hold none");
		Assert.Contains ("Guide=Ready!", Command ("wait 1.2"));
		Assert.Contains ("Coin=0 Score=0 |", Command ("wait 1"));
		Restart ();
		Assert.DoesNotContain ("Guide", Command ("tap Start"));
	}

	[Fact]
	public void RunScoresAndSpeedsUpEveryTenPoints () {
		StartDodging ();
		Until (() => game._score == 10);
		Assert.Contains ("Score=10 | player -270,-260", Status ());
		Assert.True (game.objLeftSnow.activeSelf);
		Assert.Equal (6, game.objCoinLayer.transform.Cast<Transform> ().Count ());
		Command ("wait 1");
		Transform stone = game.objStoneLayer.transform.GetChild (0), tile = game.objBGLayer.transform.GetChild (0);
		float s = stone.localPosition.y, t = tile.localPosition.y;
		Engine.Step ();
		// Stones and background move by the same 930/60 per frame once sped up.
		Assert.Equal (930 / 60f, s - stone.localPosition.y, 3);
		Assert.Equal (930 / 60f, t - tile.localPosition.y, 3);
	}

	[Fact]
	public void CoinThatReachesThePlayerIsCollected () {
		StartDodging ();
		Until (() => game._score == 10);
		MoveStones (250);
		Assert.Contains ("Coin=1 ", Command ("wait 3"));
		Assert.Contains ("[sound] Coin", _log.ToString ());
	}

	[Fact]
	public void CrashOffersToContinueUntilTheCountEnds () {
		Begin (Played);
		Command ("tap Start");
		MoveStones (0);
		Until (() => game._gameStatus == GameStatus.Over);
		Assert.NotEqual (0, GameObject.Find ("Camera").transform.localPosition.x);
		// About 0.2 s into the 15 s offer the count reads ceil(14.8) = 15; 2 s later ceil(12.8) =
		// 13.
		Assert.Contains ("Cost=50 Time=15", Command ("wait 0.2"));
		Assert.Contains ("Time=13", Command ("wait 2"));
		// Past zero the offer ends by itself and the results panel shows.
		Assert.Contains ("Over | panels HUD,FlyButtons,Results |", Command ("wait 13"));
	}

	[Fact]
	public void ContinueTakesTheCostOnlyWhenTheCoinsCoverIt () {
		Begin (Played + "\nCoinKey=60");
		Command ("tap Start");
		Crash ();
		// 60 coins minus the 50 cost leaves 10.
		Assert.Contains ("Start | panels HUD,FlyButtons | buttons Pause,BigFly,SmallFly | Coin=10 ", Command ("tap Continue"));
		Assert.Contains ("[sound] ContinueSound", _log.ToString ());
		Assert.Contains ("[analytics] Spend Coin / Pressed Go On / GoOn / 50", _log.ToString ());
		Crash ();
		// The second continue costs 100, more than the 10 left, so the offer stays open.
		Assert.Contains ("Over | panels HUD,FlyButtons,GameOver | buttons Pause,BigFly,SmallFly,Continue,Quit | Coin=10 Cost=100", Command ("tap Continue"));
	}

	[Fact]
	public void QuitShowsTheResultsAndTheBestLasts () {
		StartDodging ();
		Until (() => game._score == 1);
		Crash ();
		Assert.Contains ("RunCoins=0 RunScore=1 Best=1 New=new best |", Command ("tap Quit"));
		// The best of 1 is read back from the prefs file after the rebuild.
		Restart ();
		Command ("tap Start");
		Crash ();
		Assert.Contains ("RunScore=0 Best=1 |", Command ("tap Quit"));
	}

	[Fact]
	public void PauseFreezesUntilTheCountdownAndEndClosesIt () {
		StartDodging ();
		Command ("wait 4");
		Assert.Contains ("Pause | panels HUD,FlyButtons,PausePanel |", Command ("tap Pause"));
		Transform stone = game.objStoneLayer.transform.GetChild (0), tile = game.objBGLayer.transform.GetChild (0);
		float s = stone.localPosition.y, t = tile.localPosition.y;
		Assert.Contains ("Resume | panels HUD,FlyButtons,Countdown |", Command ("tap Resume"));
		Command ("wait 2.9");
		// For 2.9 s after Resume nothing moves. The countdown reaches 0 at 3 s, so by 3.1 s play
		// is back on.
		Assert.Equal (s, stone.localPosition.y);
		Assert.Equal (t, tile.localPosition.y);
		Assert.Contains ("Start | panels HUD,FlyButtons |", Command ("wait 0.2"));
		Assert.True (stone.localPosition.y < s);
		Command ("tap Pause");
		Assert.Contains ("Over | panels HUD,FlyButtons |", Command ("tap End"));
	}

	[Fact]
	public void BigFlySmashesStonesWithABurstUntilFiftyMore () {
		StartDodging ();
		Command ("wait 4");
		Command ("tap BigFly");
		Until (() => game.objStoneLayer.transform.Cast<Transform> ().Any (s => !s.GetChild (0).gameObject.activeSelf));
		GameObject bomb = GameObject.Find ("Bomb");
		Command ("wait 0.2");
		Assert.Equal (2, bomb.transform.Cast<Transform> ().Count ());
		Command ("wait 0.35");
		Assert.False (bomb.activeInHierarchy);
		Until (() => !game.isFly);
		Assert.Equal (50, game._score);
		Assert.True (game.objPlayerControl.activeSelf);
	}

	[Fact]
	public void SpeedIntervalCountAndCostRules () {
		Begin (Played + "\nCoinKey=1550");
		Command ("tap Start");
		game._score = 99;
		Assert.Equal (900, game.GetInterval ());
		game._score = 100;
		Assert.Equal (1000, game.GetInterval ());
		Assert.Equal (10, game.GetLeftCount ());
		game._score = 150;
		Assert.Equal (1666, game.GetSpeed ());
		Command ("tap SmallFly");
		Assert.Equal (1666 * 3, game.GetSpeed ());
		for (int i = 0; i < 5; i++) {
			Assert.True (game.ContinueGame ());
		}
		// Five continues took 550 of the 1550 coins, and the sixth is refused.
		Assert.Equal (1000, game.CountCoin ());
		Assert.False (game.ContinueGame ());
	}

	[Fact]
	public void FpsReadout () {
		Begin (Played);
		Assert.EndsWith ("| 16.7 ms (60 fps)", Command ("wait 2"));
	}

	[Fact]
	public void GameOverReportsToTheServices () {
		Begin (Played);
		Command ("tap Start");
		game._score = 120;
		Crash ();
		string log = _log.ToString ();
		Assert.Contains ("[ad] banner", log);
		Assert.Contains ("[ad] interstitial", log);
		Assert.Contains ("[social] achievement ACHIEVEMENT_ID_SCORE_120 100", log);
		Assert.DoesNotContain ("SCORE_160", log);
		Assert.Contains ("[facebook] score 120", log);
		Assert.Contains ("[social] score 120 LEADERBOARD_ID", log);
	}
}
