// Stand-in for iTween: linear MoveTo (keys y or position, time or speed, oncomplete, oncompletetarget,
// oncompleteparams; positions are local), Pause, Resume and Stop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 _from;
	Vector3 _to;
	float _time;
	float _elapsed;
	bool _paused;
	Hashtable _args;

	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2) {
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	/// <summary>
	/// Moves linearly and in local space. iTween by default uses world space and an easeOutExpo
	/// curve.
	/// </summary>
	public static void MoveTo (GameObject target, Hashtable args) {
		Stop (target);
		iTween t = target.AddComponent<iTween> ();
		t._args = args;
		t._from = target.transform.localPosition;
		t._to = args["position"] as Vector3? ?? new Vector3 (t._from.x, Convert.ToSingle (args["y"]), t._from.z);
		t._time = args.Contains ("time") ? Convert.ToSingle (args["time"]) : Vector3.Distance (t._from, t._to) / Convert.ToSingle (args["speed"]);
	}

	public static void Pause (GameObject target) {
		if (target.GetComponent<iTween> () is iTween t) {
			t._paused = true;
		}
	}

	public static void Resume () {
		foreach (GameObject g in Engine.all) {
			if (g.GetComponent<iTween> () is iTween t) {
				t._paused = false;
			}
		}
	}

	public static void Stop (GameObject target) {
		target.components.RemoveAll (c => c is iTween);
	}

	void Update () {
		if (_paused) {
			return;
		}
		_elapsed += Time.deltaTime;
		Vector3 p = Vector3.Lerp (_from, _to, _elapsed / _time);
		if (_args.Contains ("y")) {
			p = new Vector3 (transform.localPosition.x, p.y, transform.localPosition.z);
		}
		transform.localPosition = p;
		if (_elapsed >= _time) {
			Stop (gameObject);
			if (_args["oncomplete"] is string message) {
				(_args["oncompletetarget"] as GameObject ?? gameObject).SendMessage (message, _args["oncompleteparams"]);
			}
		}
	}
}
