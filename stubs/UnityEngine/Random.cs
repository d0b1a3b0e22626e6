// Stand-in for Unity's Random (UnityEngine), written for this project: a seedable generator.
namespace UnityEngine
{
	public static class Random
	{
		static int mSeed = System.Environment.TickCount;
		static System.Random mRandom = new System.Random(mSeed);

		public static int seed
		{
			get { return mSeed; }
			set
			{
				mSeed = value;
				mRandom = new System.Random(value);
			}
		}

		// A float in [0, 1], both ends included.
		public static float value { get { return (float)(mRandom.Next() / (double)(int.MaxValue - 1)); } }

		// An int in [min, max): max is excluded; min when the range is empty.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return mRandom.Next(min, max);
		}
	}
}
