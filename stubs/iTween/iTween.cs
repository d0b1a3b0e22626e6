// Stand-in for iTween, written for this project: ValueTo, MoveTo and PointOnPath as the scripts call them, run by an iTween component on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		easeOutExpo,
		linear,
	}

	Hashtable args;
	bool isMove;
	bool started = false;
	float time, runtime;
	EaseType easeType;
	float fromValue, toValue;
	Vector3 fromPos, toPos;
	bool isLocal;

	// Pairs of name, value.
	public static Hashtable Hash (params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	// Tweens a float from "from" to "to" and sends "onupdate" with it each frame.
	public static void ValueTo (GameObject target, Hashtable args) {
		iTween tween = Launch(target, args);
		tween.fromValue = Convert.ToSingle(args["from"]);
		tween.toValue = Convert.ToSingle(args["to"]);
	}

	// Moves the target to "position" and/or "x", "y", "z" (local when "islocal").
	public static void MoveTo (GameObject target, Hashtable args) {
		iTween tween = Launch(target, args);
		tween.isMove = true;
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
	}

	static iTween Launch (GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.runtime = args.Contains("delay") ? -Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		return tween;
	}

	void Update () {
		runtime += Time.deltaTime;
		if (runtime < 0f) return;
		if (!started) {
			started = true;
			if (isMove) {
				fromPos = isLocal ? transform.localPosition : transform.position;
				toPos = args.Contains("position") ? (Vector3)args["position"] : fromPos;
				if (args.Contains("x")) toPos.x = Convert.ToSingle(args["x"]);
				if (args.Contains("y")) toPos.y = Convert.ToSingle(args["y"]);
				if (args.Contains("z")) toPos.z = Convert.ToSingle(args["z"]);
			}
		}
		float p = (time > 0f) ? Mathf.Clamp01(runtime / time) : 1f;
		float e = (p >= 1f) ? 1f : Ease(p);
		if (isMove) {
			Vector3 pos = fromPos + (toPos - fromPos) * e;
			if (isLocal) transform.localPosition = pos;
			else transform.position = pos;
		} else if (args.Contains("onupdate")) {
			Target("onupdatetarget").SendMessage((string)args["onupdate"], fromValue + (toValue - fromValue) * e, SendMessageOptions.DontRequireReceiver);
		}
		if (p >= 1f) {
			enabled = false;
			Destroy(this);
			if (args.Contains("oncomplete")) {
				if (args.Contains("oncompleteparams")) Target("oncompletetarget").SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
				else Target("oncompletetarget").SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	GameObject Target (string key) {
		return args.Contains(key) ? (GameObject)args[key] : gameObject;
	}

	float Ease (float p) {
		if (easeType == EaseType.linear) return p;
		return 1f - Mathf.Pow(2f, -10f * p);
	}

	// A point on the smooth (Catmull-Rom) path through the transforms' positions: 0 is the first, 1 the last.
	public static Vector3 PointOnPath (Transform[] path, float percent) {
		int n = path.Length;
		Vector3[] pts = new Vector3[n + 2];
		for (int i = 0; i < n; i++) pts[i + 1] = path[i].position;
		// Ends extended by mirroring their neighbours, so the curve starts and ends on the end points.
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[n + 1] = pts[n] + (pts[n] - pts[n - 1]);
		int sections = n - 1;
		int k = Mathf.Min(Mathf.FloorToInt(Mathf.Clamp01(percent) * sections), sections - 1);
		float u = Mathf.Clamp01(percent) * sections - k;
		Vector3 a = pts[k], b = pts[k + 1], c = pts[k + 2], d = pts[k + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
