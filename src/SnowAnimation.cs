/*
 * Shows or hides the snow spray by switching its object on and off.
 */
using UnityEngine;

public class SnowAnimation : MonoBehaviour {

	public void Play () {
		gameObject.SetActive (true);
	}

	public void PlayEnd () {
		gameObject.SetActive (false);
	}
}
