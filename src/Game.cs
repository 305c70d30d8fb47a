/*
 * Runs a play session: Awake reads the saved guide flag and best score and scales the root to the
 * screen, Start gathers walls, backgrounds and components and loads ads, and StartGame runs either
 * the first-time guide or a real game. _score drives the pace: GetSpeed, GetInterval and
 * GetLeftCount derive stone timing from it, and every SpeedUpCount points AddScore drops a coin
 * row and re-times stones and background. _gameStatus gates scoring, guide steps and pickups;
 * OverGame, ContinueGame, PauseGame, ResumeCompleteGame and QuitGame move it between Start, Over,
 * Pause and Resume. Fly mode hides the player and multiplies speed until a target score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class Game : MonoBehaviour {

	public GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// Counts game overs; OverGame shows a loaded interstitial only when this is even, so at most
	/// every other game over.
	/// </summary>
	int overCount = 0;

	string _appId =	"YOUR_INMOBI_APP_ID";

	public GameObject objBGLayer;
	public GameObject objPlayerControl;
	public GameObject objStoneLayer;
	public GameObject objScore;
	public GameObject objGuideLeft;
	public GameObject objGuideRight;
	public GameObject objGuideLabel;
	public GameObject objLeftSnow;
	public GameObject objRightSnow;
	public GameObject objCoinLayer;
	public GameObject objGameUI;
	
	[HideInInspector]
	public MoveStone _stoneControl;
	[HideInInspector]
	public PlayerControl _playerControl;
	[HideInInspector]
	public UILabel _lblScore;
    [HideInInspector]
    public GameStatus _gameStatus;
	[HideInInspector]
	public SnowAnimation _leftSnow;
	[HideInInspector]
	public SnowAnimation _rightSnow;
	[HideInInspector]
	public GameManager _gameManager;

	List<MoveBG> _walls;
	List<MoveBG> _bgs;
	List<GameObject> _coins;

	[HideInInspector]
	public bool _isGuide = false;
	/// <summary>
	/// Guide progress: steps 0, 1 and 2 wait for Left, Right and Double, steps 3 and 4 wait for
	/// Normal, and step 5 with Normal ends the guide.
	/// </summary>
	int _guideStep = 0;
	/// <summary>
	/// Real time of the last guide change or player move; Update advances the guide only after more
	/// than 1 second.
	/// </summary>
	double _guideTime = 0;

	[HideInInspector]
	public int _score = 0;
	int _coin;
	int _bestScore;

	public GameObject prefabCoin;
	[HideInInspector]
	public int SpeedUpCount = 10;
	MoveBG _moveBg;

	string BestScoreKey = "BestScoreKey";
	static string GuideKey = "GuideKey";
	bool _PlayedGuide = false;
	int _continueTimes = 0;
	int _playCont;
	[HideInInspector]
	public float _scale;
	private InterstitialAd interstitial;

	/// <summary>
	/// Prefs and scale are set in Awake so other scripts' Start can read _scale.
	/// </summary>
	void Awake () {
		_walls = new List<MoveBG> ();
		_bgs = new List<MoveBG> ();
		_coins = new List<GameObject> ();
		if (PlayerPrefs.GetString (GuideKey) == "true") {
			_PlayedGuide = true;
		}
		_bestScore = PlayerPrefs.GetInt (BestScoreKey);
		// Equals 16/9.5 times width/height, so a 9.5:16 portrait screen gives 1; e.g. 1080x1920
		// gives about 0.947.
		_scale = 16f * Screen.width / 9.5f / Screen.height;
		transform.localScale = new Vector3 (_scale, _scale, _scale);
	}

	void Start () {
		this.interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_ID");
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
		isFly = false;
		GameObject[] a = GameObject.FindGameObjectsWithTag ("Wall");
		foreach (GameObject g in a) {
			_walls.Add(g.GetComponent<MoveBG>());
		}
		GameObject[] c = GameObject.FindGameObjectsWithTag ("BG");
		foreach (GameObject g in c) {
			_bgs.Add(g.GetComponent<MoveBG>());
		}
		
		Dictionary<string, string> initParams = new Dictionary<string, string> ();
		InMobiAndroid.init(_appId, initParams);
		
		_stoneControl = objStoneLayer.GetComponent<MoveStone> ();
		_playerControl = objPlayerControl.GetComponent<PlayerControl> ();
		_lblScore = objScore.GetComponent<UILabel> ();

		_gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ();

		// Starting in Over keeps AddScore and pickups inactive until StartGame or StartGuide.
		_gameStatus = GameStatus.Over;

		_leftSnow = objLeftSnow.GetComponent<SnowAnimation> ();
		_rightSnow = objRightSnow.GetComponent<SnowAnimation> ();
		_moveBg = objBGLayer.GetComponent<MoveBG> ();


		InMobiAndroid.createBanner (InMobiAdPosition.BottomCenter, _appId, InMobiAdSize.IM_UNIT_320x50, 30);
	}

	void Update () {
		if (_isGuide && _gameStatus == GameStatus.Start && Time.realtimeSinceStartup - _guideTime > 1) {
			MoveStatus f = MoveStatus.Normal;
			bool p = false;
			if (_guideStep == 0) {
				f = MoveStatus.Left;
			} else if (_guideStep == 1) {
				f = MoveStatus.Right;
			} else if (_guideStep == 2) {
				f = MoveStatus.Double;
			} else if (_guideStep == 5) {
				p = true;
			}
			// The player must be holding this step's move; p marks the last step, which ends the
			// guide.
			if (_playerControl.currentStatus == f) {
				if (p) {
					objGuideLabel.SetActive(false);
					PlayerPrefs.SetString (GuideKey, "true");
					_PlayedGuide = true;
					// With _PlayedGuide now true, StartGame takes the normal path, and since
					// _isGuide is still true it skips PlayerComein, as the player is already on
					// screen.
					StartGame ();
					return;
				} else {
					_guideStep ++;
					if (_guideStep == 1) {
						objGuideLabel.GetComponent<UILabel>().text = Localization.Get ("GUIDE2");
						objGuideLeft.SetActive(false);
						objGuideRight.SetActive(true);
					} else if (_guideStep == 2) {
						objGuideLabel.GetComponent<UILabel>().text = Localization.Get ("GUIDE3");
						objGuideLeft.SetActive(true);
						objGuideLeft.GetComponent<TweenAlpha>().ResetToBeginning();
						objGuideRight.GetComponent<TweenAlpha>().ResetToBeginning();
					} else if (_guideStep == 3) {
						objGuideLabel.GetComponent<UILabel>().text = Localization.Get ("GUIDE4");
						objGuideLeft.SetActive(false);
						objGuideRight.SetActive(false);
					} else if (_guideStep == 4) {
						objGuideLabel.GetComponent<UILabel>().text = Localization.Get ("GUIDE5");
						_guideTime = Time.realtimeSinceStartup;
					}
				}
			}
		}
		// While flying, a new streak is spawned every 0.3 seconds of real time.
		if (_gameStatus == GameStatus.Start && isFly && Time.realtimeSinceStartup > lastMakeFlyLineTime+0.3f) {
			MakeFlyLine ();
			lastMakeFlyLineTime = Time.realtimeSinceStartup;
		}
	}

	public GameObject objBigFly;
	public GameObject objSmallFly;

	[HideInInspector]
	public bool isFly;
	int flyTargetScore;
	float lastMakeFlyLineTime;

	public GameObject prefabFlyLine;

	/// <summary>
	/// Places a streak at random x in -300..300 at y 1280 with width 0.5-1, tweens it to y -1280 at
	/// 1.5 times the current speed, and passes it to FlyLineFlyOver, which destroys it.
	/// </summary>
	void MakeFlyLine () {
		GameObject g = Instantiate (prefabFlyLine, Vector3.zero, Quaternion.identity) as GameObject;
		g.transform.parent = this.transform;
		float offsetX = Random.Range (-300f, 300f);
		g.transform.localPosition = new Vector3(offsetX, 1280, 0);
		float s = Random.Range (0.5f, 1f);
		g.transform.localScale = new Vector3(s,1,1);
		iTween.MoveTo (g,
			iTween.Hash (
				"y", -1280, 
				"speed", GetSpeed() * 1.5f,
				"oncompletetarget",gameObject,
				"oncomplete","FlyLineFlyOver",
				"oncompleteparams",g,
				"islocal", true));
	}

	public void FlyLineFlyOver (GameObject g) {
		Destroy (g);
	}

	FlyType _flyType;

	/// <summary>
	/// Slides the player up from y -900 to -260 over 3 seconds.
	/// </summary>
	public void PlayerComein () {
		objPlayerControl.transform.localPosition = new Vector3 (0, -900, 0);
		iTween.MoveTo (objPlayerControl, 
			iTween.Hash (
				"y", -260, 
				"time", 3,
				"islocal", true));
		objPlayerControl.GetComponent<SoundPlay> ().PlaySound ();
	}

	/// <summary>
	/// A new interstitial is created and loaded on each start so a fresh ad is ready for the next
	/// game over.
	/// </summary>
	public void StartGame () {
		interstitial.Destroy ();
		this.interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_ID");
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
		if (!_PlayedGuide) {
			StartGuide ();
		} else {
			_continueTimes = 0;
			_score = 0;
			_coin = 0;
			objPlayerControl.SetActive (true);
			_moveBg.StartMove (GetSpeed ());
			objStoneLayer.SetActive (true);
			_gameStatus = GameStatus.Start;
			_gameManager._UI.ShowCoinLabel ();
			_gameManager._UI.ShowScoreLabel ();
			_lblScore.text = "0";
			_playerControl.Reset ();
			// The 3-second stone delay matches the player's 3-second entrance.
			this.MoveStone (3, true);
			if (!_isGuide) {
				PlayerComein ();
			}
			_gameManager._UI.HideOverUI ();
			_gameManager._UI.ShowFlyBtn ();
			_isGuide = false;
		}
	}

	IEnumerator AdLoader () {
		yield return new WaitForSeconds(1f);
		if (interstitial.IsLoaded ()) {
			interstitial.Show();
		}
	}

	/// <summary>
	/// Fly mode lasts 20 points, or 50 when big; AddScore calls OverFly once _score reaches
	/// flyTargetScore.
	/// </summary>
	public void Fly (bool isBig) {
		isFly = true;
		int count = 20;
		if (isBig) {
			objBigFly.SetActive(true);
			count = 50;
			_flyType = FlyType.Big;
		} else {
			objSmallFly.SetActive(true);
			_flyType = FlyType.Small;
		}
		objPlayerControl.SetActive (false);
		_leftSnow.PlayEnd ();
		_rightSnow.PlayEnd ();
		// isFly and _flyType are set before these calls so GetSpeed already includes the 3x or 4x
		// multiplier.
		MoveStone (0.5f, false);
		_moveBg.StartMove (GetSpeed ());
		flyTargetScore = _score + count;
		_gameManager._UI.ShowFlash ();
	}

	/// <summary>
	/// After isFly is cleared, later GetSpeed calls drop the fly multiplier.
	/// </summary>
	public void OverFly () {
		isFly = false;
		objBigFly.SetActive (false);
		objSmallFly.SetActive (false);
		objPlayerControl.SetActive (true);
		_playerControl.Reset ();
		_gameManager._UI.ShowFlash ();
	}

	/// <summary>
	/// A stone touched while flying only hides its sprites instead of ending the game.
	/// </summary>
	public void FlyTouchStone (GameObject g) {
		Stone s = g.GetComponent<Stone> ();
		s.HideSprites ();
	}

	public void MoveStone (float delay, bool restart) {
		_stoneControl.StartMove (GetSpeed(), GetInterval(), GetLeftCount(), delay, restart);
	}
	
	/// <summary>
	/// Level is _score / SpeedUpCount; each level adds the next sa entry to 900, then 8 per level
	/// after 13 levels. E.g. score 35 gives level 3 and 900+30+40+50 = 1020, or 4080 when flying
	/// big.
	/// </summary>
	public float GetSpeed () {
		int level = _score / SpeedUpCount;
		float sp = 900;
		int[] sa = new int[]{30, 40, 50, 60, 70, 80, 90, 80, 70, 60, 50, 40, 30 };
		
		for (int i=0; i<level; i++) {
			if(i < sa.Length){
				sp += sa[i];
			} else {
				sp += 8;
			}
		}
		if (isFly) {
			if (_flyType == FlyType.Big) {
				sp *= 4;
			} else if (_flyType == FlyType.Small) {
				sp *= 3;
			}
		}
		return sp;
	}
	
	/// <summary>
	/// Stones are 900 apart below 100 points and 1000 apart from then on.
	/// </summary>
	public int GetInterval () {
		if (_score >= 100) {
			return 1000;
		} else {
			return 900;
		}
	}
	
	/// <summary>
	/// Points left to the next speed-up, from 1 to SpeedUpCount: score 37 gives 3, and score 40
	/// gives 10.
	/// </summary>
	public int GetLeftCount () {
		return SpeedUpCount - _score % SpeedUpCount;
	}
	
	public void OverGame () {
		// The early return stops a second call from repeating the end-of-game steps.
		if (_gameStatus == GameStatus.Over) {
			return;
		}
		if (_gameStatus == GameStatus.Pause) {
			_gameManager._UI.HidePauseUI ();
		}
		_gameStatus = GameStatus.Over;

		_moveBg.StopMove ();
		_stoneControl.StopMove ();
		_playerControl.StopMove ();
		_leftSnow.PlayEnd ();
		_rightSnow.PlayEnd ();
		_gameManager.SaveCoin ();
		_playerControl.ShakeCamera ();
		StartCoroutine (DelayShowGameOverUI());
		// The checks are nested, so a high score also reports every lower achievement.
		if (_score >= 80) {
			Social.ReportProgress ("ACHIEVEMENT_ID_SCORE_80", 100, (bool success) => {
			});
			if (_score >= 120) {
				Social.ReportProgress ("ACHIEVEMENT_ID_SCORE_120", 100, (bool success) => {
				});
				if (_score >= 160) {
					Social.ReportProgress ("ACHIEVEMENT_ID_SCORE_160", 100, (bool success) => {
					});
					if (_score >= 200) {
						Social.ReportProgress ("ACHIEVEMENT_ID_SCORE_200", 100, (bool success) => {
						});
						if (_score >= 250) {
							Social.ReportProgress ("ACHIEVEMENT_ID_SCORE_250", 100, (bool success) => {
							});
						}
					}
				}
			}
		}
		if (overCount % 2 == 0 && interstitial.IsLoaded ()) {
			interstitial.Show();
		}
		overCount ++;
		FacebookSNS.Instance().PostScore(_score);
		_gameManager._UI.HideScoreLabel ();
		Social.ReportScore(_score, "LEADERBOARD_ID", (bool success) => {
		});
	}

	/// <summary>
	/// The game-over UI appears 0.1 seconds later with the continue price from CountCoin.
	/// </summary>
	IEnumerator DelayShowGameOverUI () {
		yield return new WaitForSeconds (0.1f);
		_gameManager._UI.ShowGameOverUI (CountCoin (), 15);
	}

	/// <summary>
	/// Returns whether the coins were spent; only then does it count the continue, which doubles
	/// the next price, bring the player back in and restart stones after 1.5 seconds.
	/// </summary>
	public bool ContinueGame () {
		int cc = CountCoin ();
		bool r = _gameManager.CostCoin (cc);
		if (r) {
			_continueTimes ++;
			_playerControl.Reset ();
			objPlayerControl.transform.localPosition = new Vector3 (0, -900, 0);
			iTween.MoveTo ( objPlayerControl, 
			               iTween.Hash (
				"y", -260, 
				"time", 3,
				"islocal", true));
			MoveStone (1.5f, true);
			_moveBg.StartMove (GetSpeed ());
			_gameStatus = GameStatus.Start;
			_gameManager._soundPlayer.PlayContinue ();
			googleAnalytics.LogEvent ("Spend Coin", "Pressed Go On", "GoOn", cc);
		}
		return r;
	}

	public void PauseGame () {
		_gameStatus = GameStatus.Pause;
		_moveBg.StopMove ();
		_stoneControl.PauseMove ();
		PauseCoins ();
		_playerControl.PausePlayer ();
	}

	/// <summary>
	/// Resume is an in-between state in which AddScore and pickups stay off until
	/// ResumeCompleteGame sets Start and restarts motion.
	/// </summary>
	public void ResumeGame () {
		_gameStatus = GameStatus.Resume;
	}

	public void ResumeCompleteGame () {
		_gameStatus = GameStatus.Start;
		_moveBg.StartMove (GetSpeed ());
		_stoneControl.ResumeMove ();
		ResumeCoins ();
		_playerControl.ResumePlayer ();
	}

	/// <summary>
	/// Saves the best score and shows the final panel with this run's coins and score.
	/// </summary>
	public void QuitGame () {
		objPlayerControl.SetActive (false);
		objStoneLayer.SetActive (false);
		objGameUI.SetActive (false);
		bool isNew = false;
		if (_score > _bestScore) {
			_bestScore = _score;
			isNew = true;
		}
		PlayerPrefs.SetInt (BestScoreKey, _bestScore);
		_gameManager._UI.ShowOverUI (isNew, _coin, _score, _bestScore);
	}

	/// <summary>
	/// Setting Start lets Update run the guide, and a zero score keeps speed at the base 900.
	/// </summary>
	public void StartGuide () {
		objPlayerControl.SetActive (true);
		_gameStatus = GameStatus.Start;
		_isGuide = true;
		_guideStep = 0;
		_score = 0;
		_guideTime = Time.realtimeSinceStartup;
		_moveBg.StartMove (GetSpeed ());
		objGuideLabel.SetActive (true);
		objGuideLabel.GetComponent<UILabel> ().text = Localization.Get ("GUIDE1");
		objGuideLeft.SetActive (true);
		_playerControl.Reset ();
		PlayerComein ();
		_gameManager._UI.HideCoinLabel ();
		_gameManager._UI.HideOverUI ();
		_gameManager._UI.HideScoreLabel ();
	}

	/// <summary>
	/// A move change during the first four steps restarts the 1-second timer, so each move must be
	/// held for a full second.
	/// </summary>
	public void ChangeMoveStatus (MoveStatus ms) {
		if (_isGuide && ms != _playerControl.currentStatus && _guideStep < 4) {
			_guideTime = Time.realtimeSinceStartup;
		}
	}

	public void AddScore () {
		if (_gameStatus != GameStatus.Start) {
			return;
		}
		_score ++;
		_lblScore.text = _score.ToString ();
		if (_score == flyTargetScore && isFly) {
			OverFly();
		}
		// Every SpeedUpCount points a coin row spawns and stones re-time, after 1.5 seconds or 0.3
		// when flying.
		if (_score % SpeedUpCount == 0) {
			MakeCoin ();
			float dt = 1.5f;
			if (isFly) {
				dt = 0.3f;
			}
			MoveStone (dt, false);
			_moveBg.SpeedUpTo(GetSpeed(), 1);
		}
	}

	/// <summary>
	/// Counts this run's coins and passes each one on to GameManager.
	/// </summary>
	public void AddCoin () {
		_coin ++;
		_gameManager.AddCoin (false, 1);
	}

	/// <summary>
	/// Six pooled coins are made on the first call and reused, placed from x -240 to 240 in steps
	/// of 96 at y 1000.
	/// </summary>
	public void MakeCoin () {
		if (_coins.Count == 0) {
			for (int i =0;i<6;i++) {
				GameObject g = Instantiate (prefabCoin, Vector3.zero, Quaternion.identity) as GameObject;
				_coins.Add (g);
			}
		}
		for (int i =0;i<6;i++) {
			GameObject g = _coins[i];
			g.SetActive (true);
			g.transform.parent = objCoinLayer.transform;
			g.transform.localPosition = new Vector3 (-240 + i * 96, 1000, 0);
			g.transform.localScale = Vector3.one;
			Coin c = g.GetComponent<Coin> ();
			c.StartMove (GetSpeed ());
		}
	}

	public void PauseCoins () {
		foreach (GameObject g in _coins) {
			g.GetComponent<Coin>().PauseMove();
		}
	}

	public void ResumeCoins () {
		foreach (GameObject g in _coins) {
			g.GetComponent<Coin>().ResumeMove();
		}
	}

	/// <summary>
	/// Price is 50 times 2 to the number of continues, capped at 1000: 50, 100, 200, 400, 800, then
	/// 1000.
	/// </summary>
	public int CountCoin () {
		int i = Mathf.RoundToInt (Mathf.Pow (2, _continueTimes)) * 50;
		if (i > 1000) {
			i = 1000;
		}
		return i;
	}

}
