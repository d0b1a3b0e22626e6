using UnityEngine;

/// <summary>
/// Every value the game stores, through PlayerPrefs, with the keys and ids shared by the scripts.
/// </summary>
public static class GameKeys
{
	public const string INITIAL_DISTANCE = "initial_distance";
	public const string RATE_THIS_GAME = "rate_this_game";
	public const string SELECTED_CHARACTER_INDEX = "selected_character_index";
	public const string MAIN_VOLUME = "main_volume";
	public const string MUSIC_VOLUME = "music_volume";
	public const string SFX_VOLUME = "sfx_volume";
	public const string MAIN_MENU = "MainMenu";
	
	// Item ids are the items' title keys, so a store tile's locTitleID and playerPrefID both hold them.
	public const string ITEM_NITRO = "item_nitro";
	public const string ITEM_JUMP = "item_jump";
	public const string ITEM_EXTRA_TIME = "item_extra_time";
	
	public const string FLURRY_CHARACTER_BIKE = "Character Bike";
	public const string FLURRY_CHARACTER_SELECTION = "Character Selection";
	
	public const string GIFT_DELETED = "deleted";
	
	const string PLAYER_CASH = "player_cash";
	const string PLAYER_STARS = "player_stars";
	const string FIRST_PLAY = "first_play";
	const string LAST_WORLD = "last_world";
	const string LAST_LEVEL = "last_level";
	const string INITIAL_TRACK = "initial_track";
	const string VALID_CONNECTIONS = "valid_connections";
	const string SELECTED_CHARACTER = "selected_character";
	const string SECOND_CHARACTER = "second_character";
	const string THIRD_CHARACTER = "third_character";
	const string ALL_BIKES = "all_bikes";
	const string ALL_MAPS = "all_maps";
	const string AUDIO_ON = "audio_on";
	const string CONTROL_SCHEME = "control_scheme";
	const string LANGUAGE = "language";
	const string FIRST_LANGUAGE = "first_language";
	const string PERFORMANCE_LEVEL = "performance_level";
	const string FACEBOOK_FIRST_TIME = "facebook_first_time";
	// Gifts received: entries "pos,id,name,item" joined by ';'.
	public const string GIFT_LIST = "gift_list";
	
	/// <summary>
	/// Every star the worlds offer: three for each level.
	/// </summary>
	public static int GAME_STARS
	{
		get
		{
			int stars = 0;
			foreach (LevelManager.WorldInfo world in LevelManager.instance.worldInfo)
			{
				stars += world.levels.Count * 3;
			}
			return stars;
		}
	}
	
	#region Items and cash
	public static int GetItemAmount(string id)
	{
		return PlayerPrefs.GetInt(id, 0);
	}
	
	/// <summary>
	/// replace true stores amount; false adds it (a negative amount takes away).
	/// </summary>
	public static void SetItemAmount(string id, int amount, bool replace)
	{
		PlayerPrefs.SetInt(id, replace ? amount : GetItemAmount(id) + amount);
	}
	
	public static int GetItemLevel(string id)
	{
		return PlayerPrefs.GetInt(id + "_level", 0);
	}
	
	public static int GetPlayerCash()
	{
		return PlayerPrefs.GetInt(PLAYER_CASH, 0);
	}
	
	public static void SetPlayerCash(int amount, bool replace)
	{
		PlayerPrefs.SetInt(PLAYER_CASH, replace ? amount : GetPlayerCash() + amount);
	}
	
	public static int GetPlayerStars()
	{
		return PlayerPrefs.GetInt(PLAYER_STARS, 0);
	}
	
	public static void SetPlayerStars(int stars)
	{
		PlayerPrefs.SetInt(PLAYER_STARS, stars);
	}
	#endregion
	
	#region Levels
	/// <summary>
	/// index is 0-based. 0 locked, -1 open but not played, 1 to 3 earned.
	/// </summary>
	public static int GetLevelStars(string world, int index)
	{
		return PlayerPrefs.GetInt(world + "_stars_" + index, 0);
	}
	
	/// <summary>
	/// level is 1-based (index level-1). A positive count opens the next level while it is locked, so
	/// SetLevelStars(world, 0, 1) opens level 1.
	/// </summary>
	public static void SetLevelStars(string world, int level, int stars)
	{
		PlayerPrefs.SetInt(world + "_stars_" + (level - 1), stars);
		if (stars > 0 && GetLevelStars(world, level) == 0)
		{
			PlayerPrefs.SetInt(world + "_stars_" + level, -1);
		}
	}
	
	/// <summary>
	/// Best time; 0 means no time yet.
	/// </summary>
	public static float GetLevelTime(string world, int level)
	{
		return PlayerPrefs.GetFloat(world + "_time_" + level, 0f);
	}
	
	public static void SetLevelTime(string world, int level, float time)
	{
		PlayerPrefs.SetFloat(world + "_time_" + level, time);
	}
	
	public static int GetLevelScore(string key)
	{
		return PlayerPrefs.GetInt(key + "_score", 0);
	}
	
	public static void SetLevelScore(string key, int score)
	{
		PlayerPrefs.SetInt(key + "_score", score);
	}
	
	/// <summary>
	/// 0 while the world is locked.
	/// </summary>
	public static int GetEnabledWord(string world)
	{
		return PlayerPrefs.GetInt(world + "_enabled", 0);
	}
	
	public static void SetEnabledWord(string world, int enabled)
	{
		PlayerPrefs.SetInt(world + "_enabled", enabled);
	}
	
	public static int GetFirstPlay()
	{
		return PlayerPrefs.GetInt(FIRST_PLAY, 0);
	}
	
	public static void SetFirstPlay(int value)
	{
		PlayerPrefs.SetInt(FIRST_PLAY, value);
	}
	
	public static string GetLastWorld()
	{
		return PlayerPrefs.GetString(LAST_WORLD, string.Empty);
	}
	
	public static void SetLastWorld(string world)
	{
		PlayerPrefs.SetString(LAST_WORLD, world);
	}
	
	public static int GetLastLevel()
	{
		return PlayerPrefs.GetInt(LAST_LEVEL, 0);
	}
	
	public static void SetLastLevel(int level)
	{
		PlayerPrefs.SetInt(LAST_LEVEL, level);
	}
	
	public static string GetInitialTrack()
	{
		return PlayerPrefs.GetString(INITIAL_TRACK, string.Empty);
	}
	
	public static void SetInitialTrack(string tracks)
	{
		PlayerPrefs.SetString(INITIAL_TRACK, tracks);
	}
	
	public static string GetValidConnections()
	{
		return PlayerPrefs.GetString(VALID_CONNECTIONS, string.Empty);
	}
	
	public static void SetValidConnections(string connections)
	{
		PlayerPrefs.SetString(VALID_CONNECTIONS, connections);
	}
	#endregion
	
	#region Riders
	public static string GetSelectedCharacter()
	{
		return PlayerPrefs.GetString(SELECTED_CHARACTER, string.Empty);
	}
	
	public static void SetSelectedCharacter(string prefab)
	{
		PlayerPrefs.SetString(SELECTED_CHARACTER, prefab);
	}
	
	/// <summary>
	/// True for a rider bought or unlocked by a world (SetHaveCharacter), or when all bikes were bought.
	/// </summary>
	public static bool HaveCharacter(string prefab)
	{
		return PlayerPrefs.GetInt("have_" + prefab, 0) == 1 || HaveAllBikes();
	}
	
	public static void SetHaveCharacter(string prefab)
	{
		PlayerPrefs.SetInt("have_" + prefab, 1);
	}
	
	public static string GetSecondCharacter()
	{
		return PlayerPrefs.GetString(SECOND_CHARACTER, string.Empty);
	}
	
	public static void SetSecondCharacter(string prefab)
	{
		PlayerPrefs.SetString(SECOND_CHARACTER, prefab);
	}
	
	public static string GetThirdCharacter()
	{
		return PlayerPrefs.GetString(THIRD_CHARACTER, string.Empty);
	}
	
	public static void SetThirdCharacter(string prefab)
	{
		PlayerPrefs.SetString(THIRD_CHARACTER, prefab);
	}
	
	public static bool HaveAllBikes()
	{
		return PlayerPrefs.GetInt(ALL_BIKES, 0) == 1;
	}
	
	public static void SetHaveAllBikes()
	{
		PlayerPrefs.SetInt(ALL_BIKES, 1);
	}
	
	public static bool HaveAllMaps()
	{
		return PlayerPrefs.GetInt(ALL_MAPS, 0) == 1;
	}
	
	public static void SetHaveAllMaps()
	{
		PlayerPrefs.SetInt(ALL_MAPS, 1);
	}
	#endregion
	
	#region Settings
	/// <summary>
	/// On until set.
	/// </summary>
	public static bool GetAudioOn()
	{
		return PlayerPrefs.GetInt(AUDIO_ON, 1) == 1;
	}
	
	/// <summary>
	/// Returns the new value.
	/// </summary>
	public static bool SetAudioOn(bool on)
	{
		PlayerPrefs.SetInt(AUDIO_ON, on ? 1 : 0);
		return on;
	}
	
	/// <summary>
	/// 0 tilt, 1 tap, 2 swipe; 0 until a scheme is stored.
	/// </summary>
	public static int GetControlScheme()
	{
		return PlayerPrefs.GetInt(CONTROL_SCHEME, 0);
	}
	
	public static void SetControlScheme(int scheme)
	{
		PlayerPrefs.SetInt(CONTROL_SCHEME, scheme);
	}
	
	public static bool NeverChoseControlScheme()
	{
		return PlayerPrefs.GetInt(CONTROL_SCHEME, -1) == -1;
	}
	
	/// <summary>
	/// Index into Localization.languages.
	/// </summary>
	public static int GetLanguage()
	{
		return PlayerPrefs.GetInt(LANGUAGE, 0);
	}
	
	public static void SetLanguage(int index)
	{
		PlayerPrefs.SetInt(LANGUAGE, index);
	}
	
	public static int GetFirstLanguage()
	{
		return PlayerPrefs.GetInt(FIRST_LANGUAGE, 0);
	}
	
	public static void SetFirstLanguage(int value)
	{
		PlayerPrefs.SetInt(FIRST_LANGUAGE, value);
	}
	
	public static int GetPerformanceLevel()
	{
		return PlayerPrefs.GetInt(PERFORMANCE_LEVEL, 0);
	}
	
	public static void SetPerformanceLevel(int level)
	{
		PlayerPrefs.SetInt(PERFORMANCE_LEVEL, level);
	}
	
	/// <summary>
	/// 1 once the tutorial was shown.
	/// </summary>
	public static int GetTutorial(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}
	
	public static void SetTutorial(string key)
	{
		PlayerPrefs.SetInt(key, 1);
	}
	#endregion
	
	#region Social
	public static bool GetFacebookFirstTime()
	{
		return PlayerPrefs.GetInt(FACEBOOK_FIRST_TIME, 0) == 1;
	}
	
	public static void SetFacebookFirstTime(bool value)
	{
		PlayerPrefs.SetInt(FACEBOOK_FIRST_TIME, value ? 1 : 0);
	}
	
	/// <summary>
	/// When the next gift to that friend is allowed; empty when none was sent.
	/// </summary>
	public static string GetGiftTime(string userID)
	{
		return PlayerPrefs.GetString("gift_time_" + userID, string.Empty);
	}
	
	public static void SetGiftTime(string userID, string time)
	{
		PlayerPrefs.SetString("gift_time_" + userID, time);
	}
	
	/// <summary>
	/// The stored gifts, each "pos,id,name,item" or GIFT_DELETED.
	/// </summary>
	public static string[] GetGiftList()
	{
		string list = PlayerPrefs.GetString(GIFT_LIST, string.Empty);
		if (list == string.Empty)
		{
			return new string[0];
		}
		return list.Split(';');
	}
	
	/// <summary>
	/// The gift whose position is pos becomes GIFT_DELETED.
	/// </summary>
	public static void DeleteGift(string pos)
	{
		string[] gifts = GetGiftList();
		for (int i = 0; i < gifts.Length; i++)
		{
			if (gifts[i].Split(',')[0] == pos)
			{
				gifts[i] = GIFT_DELETED;
			}
		}
		PlayerPrefs.SetString(GIFT_LIST, string.Join(";", gifts));
	}
	#endregion
}
