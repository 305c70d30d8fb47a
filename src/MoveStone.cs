/*
 * Moves the stone copies held under this object. StartMove places a fresh batch above the screen
 * and sets the speed. Update shifts each stone down, scores one point per stone passing the
 * player's height, and destroys stones below -1100. PauseMove only skips Update, so ResumeMove
 * carries on at the old speed, while StopMove zeroes it.
 */
using UnityEngine;

public class MoveStone : MonoBehaviour {

	public GameObject prefabStone;
	Game _game;
	float _speed;
	bool _paused;

	void Awake () {
		_game = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ()._game;
	}

	// Stones wait above the top (y 1100), placed so that the first drops in after delay seconds.
	public void StartMove (float speed, int interval, int count, float delay, bool restart) {
		foreach (Transform s in transform) {
			// Without restart only stones still waiting above 1100 go, so stones already in view
			// keep falling.
			if (restart || s.localPosition.y > 1100) {
				Destroy (s.gameObject);
			}
		}
		for (int i = 0; i < count; i++) {
			GameObject g = Instantiate (prefabStone, Vector3.zero, Quaternion.identity) as GameObject;
			g.transform.parent = transform;
			g.transform.localPosition = new Vector3 (Random.Range (-270f, 270f), 1100 + delay * speed + i * interval, 0);
		}
		_speed = speed;
		_paused = false;
	}

	public void StopMove () {
		_speed = 0;
	}

	public void PauseMove () {
		_paused = true;
	}

	public void ResumeMove () {
		_paused = false;
	}

	void Update () {
		if (_paused) {
			return;
		}
		float d = _speed * Time.deltaTime;
		float y = _game.objPlayerControl.transform.localPosition.y;
		foreach (Transform s in transform) {
			Vector3 p = s.localPosition;
			p.y -= d;
			s.localPosition = p;
			if (p.y < y && p.y + d >= y) {
				_game.AddScore ();
			}
			if (p.y < -1100) {
				Destroy (s.gameObject);
			}
		}
	}
}
