// Harness for this project (no Unity counterpart): steps the simulated player loop frame by frame.
using System;

namespace UnityEngine
{
	public static class Simulation
	{
		public static float frameTime = 1f / 30f;
		public static int errors;

		public static void Step()
		{
			Engine.inFrame = true;
			Time.Advance(frameTime);
			Input.BeginFrame();
			Engine.RunStarts();
			// FixedUpdate and physics run once a frame; Unity runs them per fixed timestep, zero
			// or more times.
			Engine.Broadcast("FixedUpdate", true);
			Physics.Step();
			Engine.Broadcast("Update", true);
			Engine.RunInvokes();
			Engine.RunCoroutines(false);
			Engine.Broadcast("LateUpdate", true);
			Engine.RunCoroutines(true);
			Engine.ProcessDestroys();
			Engine.inFrame = false;
			Input.EndFrame();
			if (Engine.pendingLevel != null)
			{
				string level = Engine.pendingLevel;
				Engine.pendingLevel = null;
				Application.DoLoadLevel(level);
			}
		}

		public static void Run(float seconds)
		{
			double end = Time.realtime + seconds;
			while (Time.realtime + frameTime * 0.5 < end)
				Step();
		}

		public static void Reset()
		{
			Engine.Clear();
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			Application.ResetLevel();
			errors = 0;
			PlayerPrefs.Load();
		}
	}
}
