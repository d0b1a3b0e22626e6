// Stand-in for Unity's Screen (UnityEngine), written for this project: a fixed 960x640 display.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 960; }
		}

		public static int height
		{
			get { return 640; }
		}
	}
}
