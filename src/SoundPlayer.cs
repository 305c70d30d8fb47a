/*
 * Holds the continue sound's AudioSource and plays it on request.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {

	public AudioSource audioContinue;

	public void PlayContinue () {
		audioContinue.Play ();
	}
}
