/*
 * Hides the stone's first child and drops a bomb copy at the stone's local position under the
 * stone layer's parent.
 */
using UnityEngine;

public class Stone : MonoBehaviour {

	public GameObject prefabBomb;

	public void HideSprites () {
		transform.GetChild (0).gameObject.SetActive (false);
		GameObject g = Instantiate (prefabBomb, Vector3.zero, Quaternion.identity) as GameObject;
		g.transform.parent = transform.parent.parent;
		g.transform.localPosition = transform.localPosition;
	}
}
