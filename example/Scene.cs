// The start: stands in for the engine's scene (its objects, tags, prefabs and the fields set in the
// editor) and its frame loop, and turns lines of standard input into taps and touches.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Creates a named object under parent, or at the root when parent is null. It sets the local
/// position and active flag, then returns the object so a caller can chain Box or AddComponent onto
/// it.
/// </summary>
public static class Scene {

	public static Game game;
	public static UIManager ui;

	static GameObject Make (string name, GameObject parent, float x = 0, float y = 0, bool active = true) {
		GameObject g = new GameObject (name);
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3 (x, y, 0);
		g.SetActive (active);
		return g;
	}

	/// <summary>
	/// Gives g a width by height box collider and returns g, so an object can be made and boxed in
	/// one expression.
	/// </summary>
	static GameObject Box (GameObject g, float width, float height) {
		g.AddComponent<Collider2D> ().size = new Vector2 (width, height);
		return g;
	}

	static UILabel Label (string name, GameObject parent, bool active = true) {
		return Make (name, parent, active: active).AddComponent<UILabel> ();
	}

	/// <summary>
	/// Makes a button that sends functionName to UIManager when clicked, or its own name when none
	/// is given, so Pause calls UIManager.Pause. ui must already be set, as it is before the first
	/// Button call in Build.
	/// </summary>
	static void Button (string name, GameObject parent, string functionName = null) {
		UIButtonMessage b = Make (name, parent).AddComponent<UIButtonMessage> ();
		b.target = ui.gameObject;
		b.functionName = functionName ?? name;
	}

	/// <summary>
	/// Nothing here runs Awake yet, because components are only woken on the first Engine.Step. So
	/// every reference set below is in place before any Awake looks something up.
	/// </summary>
	public static void Build () {
		GameObject manager = Make ("GameManager", null);
		// MoveStone, PlayerControl and UIManager find the game through this tag in their Awake.
		manager.tag = "GameManager";
		GameManager gm = manager.AddComponent<GameManager> ();
		gm._soundPlayer = manager.AddComponent<SoundPlayer> ();
		gm._soundPlayer.audioContinue = Make ("ContinueSound", manager).AddComponent<AudioSource> ();
		manager.AddComponent<FPSDisplay> ();

		GameObject root = Make ("Game", null);
		game = gm._game = root.AddComponent<Game> ();
		game.googleAnalytics = manager.AddComponent<GoogleAnalyticsV3> ();
		game.objBGLayer = Make ("BG", root);
		game.objBGLayer.AddComponent<MoveBG> ();
		Make ("Tile1", game.objBGLayer);
		Make ("Tile2", game.objBGLayer, 0, 1920);
		game.objStoneLayer = Make ("Stones", root);
		game.objCoinLayer = Make ("Coins", root);
		// The player and both fly players start hidden at (0, -260); only their box sizes differ.
		game.objPlayerControl = Box (Make ("Player", root, 0, -260, false), 80, 80);
		game.objPlayerControl.AddComponent<PlayerControl> ().objCamera = Make ("Camera", null);
		game.objPlayerControl.AddComponent<SoundPlay> ();
		game.objPlayerControl.AddComponent<AudioSource> ();
		game.objBigFly = Box (Make ("BigFlyPlayer", root, 0, -260, false), 600, 200);
		game.objBigFly.AddComponent<FlyPlayer> ();
		game.objSmallFly = Box (Make ("SmallFlyPlayer", root, 0, -260, false), 300, 200);
		game.objSmallFly.AddComponent<FlyPlayer> ();
		game.objLeftSnow = Make ("LeftSnow", root, -50, -300, false);
		game.objLeftSnow.AddComponent<SnowAnimation> ();
		game.objRightSnow = Make ("RightSnow", root, 50, -300, false);
		game.objRightSnow.AddComponent<SnowAnimation> ();
		game.objGuideLabel = Label ("Guide", root, false).gameObject;
		game.objGuideLeft = Make ("GuideLeft", root, active: false);
		game.objGuideLeft.AddComponent<TweenAlpha> ();
		game.objGuideRight = Make ("GuideRight", root, active: false);
		game.objGuideRight.AddComponent<TweenAlpha> ();

		GameObject uiRoot = Make ("UI", null);
		ui = gm._UI = uiRoot.AddComponent<UIManager> ();
		GameObject hud = Make ("HUD", uiRoot);
		ui.objCoinSprite = Make ("CoinSprite", hud, -450, 880);
		ui.lblCoin = Label ("Coin", hud);
		ui.lblScore = Label ("Score", hud, false);
		game.objScore = ui.lblScore.gameObject;
		Button ("Pause", hud);
		ui.objFlash = Make ("Flash", hud, active: false);
		ui.objFlash.AddComponent<TweenAlpha> ();
		ui.objFlyBtn = Make ("FlyButtons", uiRoot, active: false);
		Button ("BigFly", ui.objFlyBtn);
		Button ("SmallFly", ui.objFlyBtn);
		ui.objOverUI = Make ("Results", uiRoot);
		ui.lblOverCoin = Label ("RunCoins", ui.objOverUI);
		ui.lblOverScore = Label ("RunScore", ui.objOverUI);
		ui.lblBestScore = Label ("Best", ui.objOverUI);
		UILabel mark = Label ("New", ui.objOverUI, false);
		mark.text = "new best";
		ui.objNewBest = mark.gameObject;
		// Sends StartGame rather than its name, since the engine itself calls any method named
		// Start on a behaviour's first active frame.
		Button ("Start", ui.objOverUI, "StartGame");
		game.objGameUI = ui.objGameOverUI = Make ("GameOver", uiRoot, active: false);
		ui.lblCost = Label ("Cost", ui.objGameOverUI);
		ui.lblTime = Label ("Time", ui.objGameOverUI);
		Button ("Continue", ui.objGameOverUI);
		Button ("Quit", ui.objGameOverUI);
		ui.objPauseUI = Make ("PausePanel", uiRoot, active: false);
		Button ("Resume", ui.objPauseUI);
		Button ("End", ui.objPauseUI);
		ui.lblCountdown = Label ("Countdown", uiRoot, false);

		// Prefabs stay out of play: a parentless prefab is never active in the hierarchy, so only
		// Instantiate copies update or collide.
		GameObject coin = Box (Engine.Prefab ("Coin"), 60, 60);
		coin.tag = "Coin";
		coin.AddComponent<Coin> ();
		coin.AddComponent<SoundPlay> ();
		coin.AddComponent<AudioSource> ();
		game.prefabCoin = coin;
		GameObject stone = Engine.Prefab ("StoneRoot");
		// The collider child is named Stone because PlayerControl ends the game on that name.
		// Stone.HideSprites hides the Sprites child, which takes that collider out of play.
		Box (Make ("Stone", Make ("Sprites", stone)), 100, 100);
		GameObject bomb = Engine.Prefab ("Bomb");
		bomb.AddComponent<Bomb> ().prefabBomb = Engine.Prefab ("BombSprite");
		stone.AddComponent<Stone> ().prefabBomb = bomb;
		game.objStoneLayer.AddComponent<MoveStone> ().prefabStone = stone;
		game.prefabFlyLine = Engine.Prefab ("FlyLine");
	}

	static string Names (IEnumerable<GameObject> objects) {
		return string.Join (",", objects.Select (g => g.name));
	}

	/// <summary>
	/// Sums the scene up in one line: time, game status, active panels under the UI root, active
	/// buttons, each active label as name=text, player position and fly flag, the x of stones below
	/// y 1100, and the last frame's GUI texts.
	/// </summary>
	public static string Status () {
		List<GameObject> live = Engine.all.Where (g => g.activeInHierarchy).ToList ();
		Vector3 p = game.objPlayerControl.transform.localPosition;
		IEnumerable<Transform> stones = game.objStoneLayer.transform.Cast<Transform> ().Where (s => s.gameObject.activeInHierarchy && s.localPosition.y < 1100);
		return $"{Time.realtimeSinceStartup:0.00}s {game._gameStatus} | panels " + Names (live.Where (g => g.transform.parent == ui.transform))
			+ " | buttons " + Names (live.Where (g => g.GetComponent<UIButtonMessage> () != null))
			+ " | " + string.Join (" ", live.Where (g => g.GetComponent<UILabel> () != null).Select (g => g.name + "=" + g.GetComponent<UILabel> ().text))
			+ $" | player {p.x:0},{p.y:0} fly {game.isFly} | stones " + string.Join (",", stones.Select (s => s.localPosition.x.ToString ("0")))
			+ " | " + string.Join (" ", GUI.texts);
	}

	/// <summary>
	/// Runs one input line and returns the status; an unknown command changes nothing and only
	/// returns the status.
	/// </summary>
	public static string Command (string line) {
		string[] a = line.Split (' ');
		if (a[0] == "tap") {
			GameObject b = GameObject.Find (a[1]);
			if (b?.GetComponent<UIButtonMessage> () == null) {
				Console.WriteLine ("no active button " + a[1]);
			} else {
				// The click is sent inside one frame, after Start calls and before Update, so a
				// tap also advances time by 1/60 s.
				Engine.Step (() => b.SendMessage ("OnClick"));
			}
		} else if (a[0] == "hold") {
			List<Touch> touches = new List<Touch> ();
			if (a[1] == "left" || a[1] == "both") {
				// x 270 and 810 fall on either side of PlayerControl's split at half the 1080
				// screen width. Touches stay until the next hold, and any other word clears them.
				touches.Add (new Touch { position = new Vector2 (270, 960) });
			}
			if (a[1] == "right" || a[1] == "both") {
				touches.Add (new Touch { position = new Vector2 (810, 960) });
			}
			Input.touches = touches.ToArray ();
		} else if (a[0] == "wait") {
			// 60 frames per second, rounded: wait 0.1 runs 6 frames and wait 1.2 runs 72.
			for (int i = Mathf.RoundToInt (float.Parse (a[1]) * 60); i > 0; i--) {
				Engine.Step ();
			}
		}
		return Status ();
	}

	static void Main () {
		Build ();
		// The first status is printed before any frame, so no Awake or Start has run yet.
		Console.WriteLine (Status ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Console.WriteLine (Command (line));
		}
	}
}
