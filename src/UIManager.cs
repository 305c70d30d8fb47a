/*
 * Holds the HUD and panel references and handles the button messages, which forward to the game.
 * Pause works only while the status is Start, and a fly only then and while not already flying.
 * The game over panel closes only when continuing succeeds. Update runs two countdowns on
 * realtimeSinceStartup. While the game over panel shows, reaching zero quits the game. While the
 * resume label shows, reaching zero hides it and completes the resume. The Show methods fill the
 * results panel and the continue offer.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	public GameObject objCoinSprite;
	public UILabel lblCoin;
	public UILabel lblScore;
	public GameObject objOverUI;
	public UILabel lblOverCoin;
	public UILabel lblOverScore;
	public UILabel lblBestScore;
	public GameObject objNewBest;
	public GameObject objGameOverUI;
	public UILabel lblCost;
	public UILabel lblTime;
	public GameObject objPauseUI;
	public UILabel lblCountdown;
	public GameObject objFlyBtn;
	public GameObject objFlash;

	Game _game;
	float _overTime;
	float _resumeTime;

	void Awake () {
		_game = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ()._game;
	}

	void Update () {
		if (objGameOverUI.activeSelf && CountDown (lblTime, _overTime)) {
			_game.QuitGame ();
		}
		if (lblCountdown.gameObject.activeSelf && CountDown (lblCountdown, _resumeTime)) {
			lblCountdown.gameObject.SetActive (false);
			_game.ResumeCompleteGame ();
		}
	}

	/// <summary>
	/// Writes the whole seconds left, rounded up, and returns true at zero or below: 2.3 s left
	/// shows 3, and the frame the end time passes shows 0 and returns true.
	/// </summary>
	bool CountDown (UILabel label, float endTime) {
		int s = Mathf.CeilToInt (endTime - Time.realtimeSinceStartup);
		label.text = s.ToString ();
		return s <= 0;
	}

	public void ShowCoinLabel () {
		lblCoin.gameObject.SetActive (true);
	}

	public void HideCoinLabel () {
		lblCoin.gameObject.SetActive (false);
	}

	public void ShowScoreLabel () {
		lblScore.gameObject.SetActive (true);
	}

	public void HideScoreLabel () {
		lblScore.gameObject.SetActive (false);
	}

	public void ShowOverUI (bool isNew, int coin, int score, int bestScore) {
		objOverUI.SetActive (true);
		objNewBest.SetActive (isNew);
		lblOverCoin.text = coin.ToString ();
		lblOverScore.text = score.ToString ();
		lblBestScore.text = bestScore.ToString ();
	}

	public void HideOverUI () {
		objOverUI.SetActive (false);
	}

	public void ShowGameOverUI (int cost, int seconds) {
		objGameOverUI.SetActive (true);
		lblCost.text = cost.ToString ();
		_overTime = Time.realtimeSinceStartup + seconds;
		// Run once now so the full count, such as 15, shows in this frame before the first Update.
		CountDown (lblTime, _overTime);
	}

	public void HidePauseUI () {
		objPauseUI.SetActive (false);
	}

	public void ShowFlyBtn () {
		objFlyBtn.SetActive (true);
	}

	public void ShowFlash () {
		objFlash.SetActive (true);
		objFlash.GetComponent<TweenAlpha> ().ResetToBeginning ();
	}

	public void StartGame () {
		_game.StartGame ();
	}

	public void Continue () {
		if (_game.ContinueGame ()) {
			objGameOverUI.SetActive (false);
		}
	}

	public void Quit () {
		_game.QuitGame ();
	}

	public void Pause () {
		if (_game._gameStatus == GameStatus.Start) {
			_game.PauseGame ();
			objPauseUI.SetActive (true);
		}
	}

	public void Resume () {
		HidePauseUI ();
		_game.ResumeGame ();
		// Update calls ResumeCompleteGame when this three-second count reaches zero.
		_resumeTime = Time.realtimeSinceStartup + 3;
		lblCountdown.gameObject.SetActive (true);
		CountDown (lblCountdown, _resumeTime);
	}

	public void End () {
		_game.OverGame ();
	}

	public void BigFly () {
		Fly (true);
	}

	public void SmallFly () {
		Fly (false);
	}

	void Fly (bool isBig) {
		if (_game._gameStatus == GameStatus.Start && !_game.isFly) {
			objFlyBtn.SetActive (false);
			_game.Fly (isBig);
		}
	}
}
