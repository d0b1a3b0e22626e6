// Stand-in for Unity's Time (UnityEngine), written for this project: simulated frame time, scaled and real.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		static float delta;
		static float scaledTime;
		static int frames;
		internal static double realtime;

		public static float deltaTime
		{
			get { return delta; }
		}

		public static float time
		{
			get { return scaledTime; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		/// <summary>
		/// Counts simulated, unscaled frame time; Unity's reads the real clock since startup.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return (float)realtime; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		internal static void Advance(float frameTime)
		{
			delta = frameTime * scale;
			scaledTime += delta;
			realtime += frameTime;
			frames++;
		}

		internal static void Reset()
		{
			scale = 1f;
			delta = 0f;
			scaledTime = 0f;
			realtime = 0;
			frames = 0;
		}
	}
}
