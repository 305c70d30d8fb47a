/*
 * Keeps the coin total. Awake loads it from PlayerPrefs under CoinKey, every change rewrites the
 * coin label, and spending saves at once while additions save only when asked. CostCoin refuses
 * and changes nothing when the total is short.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public Game _game;
	public UIManager _UI;
	public SoundPlayer _soundPlayer;
	int _coin;
	string CoinKey = "CoinKey";

	void Awake () {
		AddCoin (false, PlayerPrefs.GetInt (CoinKey));
	}

	public void AddCoin (bool save, int count) {
		_coin += count;
		_UI.lblCoin.text = _coin.ToString ();
		if (save) {
			SaveCoin ();
		}
	}

	public void SaveCoin () {
		PlayerPrefs.SetInt (CoinKey, _coin);
	}

	public bool CostCoin (int count) {
		if (_coin < count) {
			return false;
		}
		AddCoin (true, -count);
		return true;
	}
}
