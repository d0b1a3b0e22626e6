// Stand-in for NGUI's ActiveAnimation and AnimationOrTween.Direction, written for this project: plays an Animation's clip forward or in reverse.
using UnityEngine;

namespace AnimationOrTween {
	public enum Direction {
		Reverse = -1,
		Forward = 1,
	}
}

public class ActiveAnimation : MonoBehaviour {
	// Activates the animation's object and plays its clip in that direction (from the end when reversing from the start).
	public static ActiveAnimation Play (Animation anim, AnimationOrTween.Direction playDirection) {
		if (anim == null) return null;
		if (!anim.gameObject.active) anim.gameObject.SetActiveRecursively(true);
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		if (!anim.isPlaying) anim.Play();
		if (anim.clip != null) {
			AnimationState state = anim[anim.clip.name];
			if (state != null) {
				state.speed = Mathf.Abs(state.speed) * (int)playDirection;
				if (playDirection == AnimationOrTween.Direction.Reverse && state.time == 0f) state.time = state.length;
				else if (playDirection == AnimationOrTween.Direction.Forward && state.time >= state.length) state.time = 0f;
			}
		}
		return aa;
	}
}
