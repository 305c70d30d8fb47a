/*
 * Handles the flying player's trigger contacts, only while the game status is Start: a Stone
 * collider hides that stone, and a Coin plays its sound and starts collection.
 */
using UnityEngine;

public class FlyPlayer : MonoBehaviour {

	GameManager _gameManager;

	void Start () {
		_gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ();
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if(_gameManager._game._gameStatus != GameStatus.Start) {
			return;
		}
		if(other.gameObject.name == "Stone") {
			_gameManager._game.FlyTouchStone (other.transform.parent.parent.gameObject);
		} else if (other.gameObject.tag == "Coin") {
			Coin c = other.gameObject.GetComponent<Coin> ();
			other.gameObject.GetComponent<SoundPlay> ().PlaySound ();
			c.AddCoin ();
		}
	}
}
