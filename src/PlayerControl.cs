/*
 * Steers the player from touches while the game status is Start. Touches left of mid-screen count
 * as left and the rest as right, giving a MoveStatus. A change of that status is passed to the
 * game and toggles the snow on each side. With exactly one side held the player slides sideways,
 * clamped to x -270..270. Touching an object named Stone ends the game, and a Coin-tagged one is
 * played and collected.
 */
using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour {

	public GameObject objCamera;
	public float speed = 600;
	[HideInInspector]
	public MoveStatus currentStatus;
	Game _game;

	void Awake () {
		_game = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ()._game;
	}

	void Update () {
		if (_game._gameStatus != GameStatus.Start) {
			return;
		}
		bool left = false, right = false;
		foreach (Touch t in Input.touches) {
			if (t.position.x < Screen.width / 2) {
				left = true;
			} else {
				right = true;
			}
		}
		MoveStatus ms = left ? (right ? MoveStatus.Double : MoveStatus.Left) : (right ? MoveStatus.Right : MoveStatus.Normal);
		if (ms != currentStatus) {
			_game.ChangeMoveStatus (ms);
			currentStatus = ms;
			PlaySnow (_game._leftSnow, left);
			PlaySnow (_game._rightSnow, right);
		}
		if (left != right) {
			Vector3 p = transform.localPosition;
			// At 600 per second one frame of 1/60 s moves 10, so holding left from 0 reaches -270
			// in 27 frames.
			p.x = Mathf.Clamp (p.x + (left ? -speed : speed) * Time.deltaTime, -270, 270);
			transform.localPosition = p;
		}
	}

	void PlaySnow (SnowAnimation snow, bool play) {
		if (play) {
			snow.Play ();
		} else {
			snow.PlayEnd ();
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (_game._gameStatus != GameStatus.Start) {
			return;
		}
		if (other.gameObject.name == "Stone") {
			_game.OverGame ();
		} else if (other.gameObject.tag == "Coin") {
			other.gameObject.GetComponent<SoundPlay> ().PlaySound ();
			other.gameObject.GetComponent<Coin> ().AddCoin ();
		}
	}

	public void Reset () {
		currentStatus = MoveStatus.Normal;
		_game._leftSnow.PlayEnd ();
		_game._rightSnow.PlayEnd ();
	}

	public void StopMove () {
		iTween.Stop (gameObject);
	}

	public void ShakeCamera () {
		StartCoroutine (Shake ());
	}

	IEnumerator Shake () {
		for (int i = 0; i < 4; i++) {
			objCamera.transform.localPosition = new Vector3 (Random.Range (-20f, 20f), Random.Range (-20f, 20f), 0);
			yield return new WaitForSeconds (0.025f);
		}
		objCamera.transform.localPosition = Vector3.zero;
	}

	public void PausePlayer () {
		iTween.Pause (gameObject);
	}

	public void ResumePlayer () {
		iTween.Resume ();
	}
}
