// Stand-ins for the outside services, not rebuilt: AdMob (GoogleMobileAds.Api), InMobi, Google
// Analytics (GoogleAnalyticsV3) and the Facebook score post (FacebookSNS). Each logs what it is asked.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest ();
			}
		}
	}

	public class InterstitialAd {
		string _id;
		bool _loaded;

		public InterstitialAd (string id) {
			_id = id;
		}

		/// <summary>
		/// Marks the ad loaded at once, unlike the real SDK, where loading is asynchronous and
		/// IsLoaded stays false until the ad arrives.
		/// </summary>
		public void LoadAd (AdRequest request) {
			_loaded = true;
		}

		public bool IsLoaded () {
			return _loaded;
		}

		public void Destroy () {
			_loaded = false;
		}

		public void Show () {
			_loaded = false;
			Debug.Log ("[ad] interstitial " + _id);
		}
	}
}

public enum InMobiAdPosition {
	BottomCenter
}

public enum InMobiAdSize {
	IM_UNIT_320x50
}

public static class InMobiAndroid {
	public static void init (string appId, Dictionary<string, string> initParams) {
	}

	public static void createBanner (InMobiAdPosition position, string appId, InMobiAdSize size, int refreshInterval) {
		Debug.Log ("[ad] banner " + appId + " " + size + " " + position);
	}
}

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogEvent (string category, string action, string label, long value) {
		Debug.Log ("[analytics] " + category + " / " + action + " / " + label + " / " + value);
	}
}

public class FacebookSNS {
	static FacebookSNS _instance = new FacebookSNS ();

	public static FacebookSNS Instance () {
		return _instance;
	}

	public void PostScore (int score) {
		Debug.Log ("[facebook] score " + score);
	}
}
