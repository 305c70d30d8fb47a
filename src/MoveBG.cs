/*
 * Scrolls the background tiles down at a speed that eases toward a target. StartMove sets the
 * speed outright, while SpeedUpTo sets a target and rate, applied each frame by Update.
 */
using UnityEngine;

public class MoveBG : MonoBehaviour {

	float _speed;
	float _targetSpeed;
	float _acceleration;

	public void StartMove (float speed) {
		_speed = _targetSpeed = speed;
	}

	public void StopMove () {
		StartMove (0);
	}

	public void SpeedUpTo (float speed, int seconds) {
		_targetSpeed = speed;
		// The rate spreads the change over seconds: from 600 to 900 over 3 seconds gives 100 per
		// second.
		_acceleration = Mathf.Abs (speed - _speed) / seconds;
	}

	void Update () {
		_speed = Mathf.MoveTowards (_speed, _targetSpeed, _acceleration * Time.deltaTime);
		// Two tiles of 1920 take turns: one leaving below goes back above the other.
		foreach (Transform tile in transform) {
			Vector3 p = tile.localPosition;
			p.y -= _speed * Time.deltaTime;
			if (p.y < -1920) {
				p.y += 3840;
			}
			tile.localPosition = p;
		}
	}
}
