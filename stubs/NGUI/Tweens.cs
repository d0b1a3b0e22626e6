// Stand-in for NGUI's UITweener, TweenPosition and TweenAlpha, written for this project: linear, played once, in scaled time.
using UnityEngine;

// Runs while enabled: after delay, the factor moves 0 -> 1 (forward) or 1 -> 0 over duration, then the tween disables itself.
public abstract class UITweener : MonoBehaviour {
	public float delay = 0f;
	public float duration = 1f;

	float mFactor = 0f;
	float mDirection = 1f;
	float mStartTime = 0f;

	public void Play (bool forward) {
		mDirection = forward ? 1f : -1f;
		mStartTime = Time.time + delay;
		enabled = true;
	}

	void Update () {
		if (Time.time < mStartTime) return;
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		if (mFactor >= 1f || mFactor <= 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
		} else {
			OnUpdate(mFactor);
		}
	}

	protected abstract void OnUpdate (float factor);
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor) {
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

// Drives the alpha of the widget on its object.
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate (float factor) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}
}
