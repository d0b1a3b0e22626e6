// Stand-in for the social plug-ins' shared high-score table, written for this project: user id to entry.
using System.Collections.Generic;

public static class HighScore
{
	public static Dictionary<string, HighScoreData> highScoreDict = new Dictionary<string, HighScoreData>();
}
