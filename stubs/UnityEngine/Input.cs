// Stand-in for Unity's Input, KeyCode, Touch and TouchPhase (UnityEngine), written for this project: keys, tilt and touches set by the harness.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		A = 97,
		K = 107
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static List<KeyCode> pressed = new List<KeyCode>();
		static List<KeyCode> down = new List<KeyCode>();
		static List<Touch[]> queued = new List<Touch[]>();
		static Touch[] current = new Touch[0];
		static Vector3 tilt = Vector3.zero;

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static Vector3 acceleration
		{
			get { return tilt; }
		}

		public static int touchCount
		{
			get { return current.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return current[index];
		}

		// Harness: the key is down during the next frame only.
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		public static void SetAcceleration(Vector3 value)
		{
			tilt = value;
		}

		// Harness: a touch begins at (x, y) next frame and ends the frame after.
		public static void Tap(float x, float y)
		{
			Vector2 p = new Vector2(x, y);
			queued.Add(new Touch[] { MakeTouch(p, Vector2.zero, TouchPhase.Began) });
			queued.Add(new Touch[] { MakeTouch(p, Vector2.zero, TouchPhase.Ended) });
		}

		// Harness: a touch begins at the screen centre, moves by (dx, dy) and ends there, over three frames.
		public static void Swipe(float dx, float dy)
		{
			Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Vector2 d = new Vector2(dx, dy);
			queued.Add(new Touch[] { MakeTouch(c, Vector2.zero, TouchPhase.Began) });
			queued.Add(new Touch[] { MakeTouch(c + d, d, TouchPhase.Moved) });
			queued.Add(new Touch[] { MakeTouch(c + d, Vector2.zero, TouchPhase.Ended) });
		}

		static Touch MakeTouch(Vector2 position, Vector2 delta, TouchPhase phase)
		{
			Touch t = new Touch();
			t.fingerId = 0;
			t.position = position;
			t.deltaPosition = delta;
			t.phase = phase;
			return t;
		}

		internal static void BeginFrame()
		{
			down = pressed;
			pressed = new List<KeyCode>();
			if (queued.Count > 0)
			{
				current = queued[0];
				queued.RemoveAt(0);
			}
			else
				current = new Touch[0];
		}

		internal static void EndFrame()
		{
			down.Clear();
			current = new Touch[0];
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
			queued.Clear();
			current = new Touch[0];
			tilt = Vector3.zero;
		}
	}
}
