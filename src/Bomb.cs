/*
 * Spawns three short-lived bomb copies under itself at 0, 0.15 and 0.25 seconds, each removed 0.25
 * seconds after it appears, and destroys itself at 0.5 seconds as the last copy expires.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour {

	public GameObject prefabBomb;

	void Start () {
		MakeOneBomb();
		StartCoroutine(DelayMake(0.15f));
		StartCoroutine(DelayMake(0.25f));
		Destroy(gameObject, 0.5f  );
	}

	IEnumerator DelayMake (float t) {
		yield return new WaitForSeconds (t);
		MakeOneBomb ();
	}

	void MakeOneBomb () {
		GameObject g = Instantiate(prefabBomb, Vector3.zero, Quaternion.identity) as GameObject;
		g.transform.parent = this.transform;
		g.transform.localScale = Vector3.one;
		float offsetX = Random.Range (-150, 150);
		float offsetY = Random.Range (-100, 100);
		g.transform.localPosition = new Vector3(offsetX, offsetY, 0);
		Destroy (g, 0.25f);
	}

}
