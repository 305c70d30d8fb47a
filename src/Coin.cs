/*
 * A coin falls down its layer by tween until touched; AddCoin stops the fall and flies it to the
 * coin icon, then AddCoinComplete credits Game and deactivates it so Game can reuse it. isAdd
 * stops one coin from counting twice, and StartMove clears it.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour {

	[HideInInspector]
	public bool isAdd;
	GameManager _gameManager;

	void Start () {
		_gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ();
	}

	void Update () {
	
	}

	public void StartMove(float speed) {
		// Coins are reused, so the looping animation is added only on the first start.
		if (gameObject.GetComponent<UISpriteAnimation> () == null) {
			UISpriteAnimation usa = gameObject.AddComponent<UISpriteAnimation> ();
			usa.namePrefix = "coin";
			usa.loop = true;
			usa.framesPerSecond = 12;
		}
		iTween.MoveTo (gameObject, 
			iTween.Hash (
				"y", -1000, 
				"speed", speed,
				"islocal", true,
				"easetype","linear"));
		isAdd = false;
	}

	public void PauseMove() {
		iTween.Pause(gameObject);
	}

	public void ResumeMove() {
		iTween.Resume();
	}

	public void AddCoin () {
		if (isAdd) {
			return;
		}
		isAdd = true;
		iTween.Stop (gameObject);
		StartCoroutine (DelayCall());
	}

	IEnumerator DelayCall() {
		yield return new WaitForSeconds (0.01f);
		// The target is the coin icon's local position divided by Game's _scale, the factor Game
		// also applies to its own transform.
		iTween.MoveTo (gameObject, 
			iTween.Hash (
				"position", _gameManager._UI.objCoinSprite.transform.localPosition / _gameManager._game._scale, 
				"time", 1,
				"easetype","easeOutQuad",
				"oncomplete","AddCoinComplete",
				"islocal", true));
	}

	public void AddCoinComplete () {
		GameManager gm = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ();
		gm._game.AddCoin ();
		gameObject.SetActive (false);
	}
}
