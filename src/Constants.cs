using UnityEngine;

/// <summary>
/// Build settings: the business model and store version shipped, product ids, prices and demo limits.
/// businessModel and version are static fields so tests can reach the other branches.
/// </summary>
public class Constants
{
	public enum BUSINESS_MODEL
	{
		GOOGLE_PLAY,
		FREIMIUM,
		FREE_WITH_ADS,
		PAID,
		INAPP,
		COMMERCIAL,
		DEMO,
		DEMO_FREE,
		BRALEVIK,
		BRALEVIK_BUSINESS_MODEL,
		NEXTEL,
		CHINA_MOBILE
	}
	
	public enum VERSION
	{
		GOOGLE,
		AMAZON,
		AMAZONKIDS,
		IOS,
		FACEBOOK,
		OVI_STORE,
		BlackXLite,
		Bralevik,
		NO_GIFTIZ,
		VERSION_4
	}
	
	public static BUSINESS_MODEL businessModel = BUSINESS_MODEL.GOOGLE_PLAY;
	public static VERSION version = VERSION.GOOGLE;
	
	// A debug build (the debug camera presets in a race): GAME_DEBUG=1 in the environment.
	public static bool debugMode { get { return System.Environment.GetEnvironmentVariable("GAME_DEBUG") == "1"; } }
	
	// Worlds open by stars or purchase; with cash only, their XML price is scaled by price_multiplier.
	public static bool cities_unlock_cash_only = false;
	public static float price_multiplier = 1f;
	
	public static int total_demo_levels = 3;
	// The cash packs sit at the end of the shop's items and are left out unless the model is INAPP.
	public static int total_cash_packages = 4;
	
	public static bool useBanners = false;
	// Free cash goes through PopupRate instead of the TapJoy offer wall.
	public static bool TapJoyDisabled = true;
	
	public static string platformURL_Bralevik_Full_Version = "https://store.example/full-version";
	
	public const string PRODUCT_CASH_PACK_01 = "cash_pack_01";
	public const string PRODUCT_CASH_PACK_02 = "cash_pack_02";
	public const string PRODUCT_CASH_PACK_03 = "cash_pack_03";
	public const string PRODUCT_CASH_PACK_04 = "cash_pack_04";
	public const string PRODUCT_MAP_BA = "map_ba";
	public const string PRODUCT_MAP_HIGHWAY = "map_highway";
	public const string PRODUCT_MAP_RIO = "map_rio";
	public const string PRODUCT_MAP_SUBURBIA = "map_suburbia";
	public const string PRODUCT_MAP_ALL = "map_all";
	public const string PRODUCT_MAP_ALL_OFFER = "map_all_offer";
	public const string PRODUCT_BIKE_ALL = "bike_all";
	public const string PRODUCT_BIKE_ALL_OFFER = "bike_all_offer";
	
	// Cash credited by each cash pack, and once for rating the game.
	public static int cash_pack_01_amount = 1000;
	public static int cash_pack_02_amount = 3000;
	public static int cash_pack_03_amount = 7000;
	public static int cash_pack_04_amount = 15000;
	public static int rate_reward_cash = 500;
}
