/*
 * Plays the AudioSource on its own object, which must have one.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour {

	public void PlaySound () {
		gameObject.GetComponent<AudioSource> ().Play ();
	}
}
