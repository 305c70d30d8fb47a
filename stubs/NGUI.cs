// Stand-in for the NGUI kit: labels, sprite animation, alpha tween, button messages and Localization,
// the members the game calls, rendering nothing.
using System;
using System.IO;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISpriteAnimation : MonoBehaviour {
	public string namePrefix;
	public bool loop;
	public int framesPerSecond;
}

public class TweenAlpha : MonoBehaviour {
	public void ResetToBeginning () {
	}
}

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick () {
		target.SendMessage (functionName);
	}
}

public static class Localization {
	public static string Get (string key) {
		foreach (string line in File.ReadLines (Path.Combine (AppContext.BaseDirectory, "Localization.txt"))) {
			if (line.StartsWith (key + ",")) {
				return line.Substring (key.Length + 1);
			}
		}
		return key;
	}
}
