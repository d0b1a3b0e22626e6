/*
 * Drives the menu through scripted clicks to check the world map and its star-based unlocks, world
 * and pack purchases, the garage and item shop, the unlock-all offers, how a broken world file
 * halts loading, and the demo business models. Relaunch plays once to the menu, runs a setup
 * delegate that writes prefs, then restarts so that the map is built from those prefs. Approved
 * turns purchase approval on for a single command and always turns it off again. Any other click
 * that reaches the purchase flow is therefore unpaid and shows "Purchase failed.".
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest {

	[Fact]
	public void WorldMapShowsCardsBrowsesWorldsAndPicksLevel() {
		// Two stars on one level give 2 of the world's 30, leave the third star off and unlock
		// only level 2, and the second world's price of six leaves 6 - 2 = 4 stars to go.
		Relaunch(delegate { GameKeys.SetLevelStars("world1_name", 1, 2); });
		Play("click ButtonPlay");
		Assert.Equal("2/30", Shown("stage0/TotalStars"));
		Assert.Equal("[star]", Shown("stage0/Stages/Level1/Star2"));
		Assert.Null(Shown("stage0/Stages/Level1/Star3"));
		Assert.Equal("2", Shown("stage0/Stages/Level2/LabelLevel"));
		Assert.Equal("", Shown("stage0/Stages/Level3/LabelLevel"));
		Assert.Equal("3 stars: 14 s", Shown("stage0/LevelTime"));
		Assert.Equal("[lock]", Shown("stage1/Lock"));
		Assert.Equal("4 more stars to unlock", Shown("stage1/LabelUnlock"));
		Assert.Null(Shown("stage1/LevelTime"));
		Assert.Null(Shown("stage1/Stages/Level1/LabelLevel"));
		// Click returns a message when a click is refused, so a non-null result means back cannot
		// be pressed on the first world, nor next on the last.
		Assert.NotNull(Click("ButtonMapBack"));
		Play("click ButtonMapNext", "wait 1", "click ButtonMapNext", "wait 1");
		// On the third world the card of the locked world just passed is covered by the black
		// panel.
		Assert.Equal("[black_panel]", Shown("stage1/BlackPanel"));
		Assert.Null(Shown("stage2/BlackPanel"));
		Assert.NotNull(Click("ButtonMapNext"));
		Play("click ButtonMapBack", "wait 1", "click ButtonMapBack", "wait 1", "click stage0/Stages/Level2");
		Assert.Equal("Finish in 35 s", Shown("stage0/LevelTime"));
		Assert.Equal("[levelcard_selected_bg]", Shown("stage0/Stages/Level2/Background"));
		Assert.Equal("[levelcard_bg]", Shown("stage0/Stages/Level1/Background"));
		Assert.Equal(2, GameKeys.GetLastLevel());
		// Picking a card stores it as the last level and loads that level's target and world into
		// the level manager.
		Assert.Equal(800f, LevelManager.instance.distanceTarget);
		Assert.Equal("world1_name", LevelManager.instance.currentWorldName);
	}

	[Fact]
	public void PickWhileALockedWorldIsShownHighlightsThePickedCard() {
		Relaunch(delegate { for (int level = 1; level <= 4; level++) GameKeys.SetLevelStars("world1_name", level, 1); });
		// the last card is now the locked world's hidden level button
		Play("click ButtonPlay", "click ButtonMapNext", "wait 1");
		// A null result means the click was accepted even while the map shows the locked world.
		Assert.Null(Click("stage0/Stages/Level4"));
		Assert.Equal("[levelcard_selected_bg]", Shown("stage0/Stages/Level4/Background"));
		Assert.Equal("3 stars: 20 s", Shown("stage0/LevelTime"));
	}

	[Fact]
	public void WorldOpensByStarsAndByPurchase() {
		Relaunch(delegate {
			// Six stars reach the second world's price exactly, so that world opens without a
			// purchase.
			GameKeys.SetLevelStars("world1_name", 1, 3);
			GameKeys.SetLevelStars("world1_name", 2, 3);
		}, "click ButtonPlay");
		Assert.Equal("6/90", Shown("LabelStars"));
		Assert.Null(Shown("stage1/Lock"));
		Assert.Equal("1", Shown("stage1/Stages/Level1/LabelLevel"));
		Assert.Equal(1, GameKeys.GetEnabledWord("world2_name"));
		Play("click ButtonMapNext", "wait 1", "click ButtonMapNext", "wait 1");
		// The third world needs 14 more than the 6 already earned.
		Assert.Equal("14 more stars to unlock", Shown("stage2/LabelUnlock"));
		// Without approval the buy fails and the lock stays.
		Play("click stage2/ButtonBuy");
		Assert.Equal("Purchase failed.", Shown("PopupStillMessage"));
		Play("click PopupConfirm");
		Assert.Equal("[lock]", Shown("stage2/Lock"));
		Approved("click stage2/ButtonBuy");
		Assert.Equal("Purchase completed!", Shown("PopupStillMessage"));
		Play("click PopupConfirm");
		Assert.Null(Shown("stage2/Lock"));
		Assert.Equal("1", Shown("stage2/Stages/Level1/LabelLevel"));
		Assert.Equal("Finish in 40 s", Shown("stage2/LevelTime"));
		Play("click stage2/Stages/Level1");
		// Playing a level of the purchased world stores that world as the last one.
		Assert.Equal("world3_name", GameKeys.GetLastWorld());
	}

	[Fact]
	public void GarageBrowsesWithWrapBuysWithCashAndPicksRivals() {
		LaunchToMenu();
		GameKeys.SetPlayerCash(1200, true);
		Play("click ButtonPlay", "click ButtonNext");
		Assert.Equal("Average Joe", Shown("CharacterName"));
		Assert.Equal("Selected", Shown("ButtonSelect/SelectionText"));
		Assert.Equal(200f, Bar("BarSpeed"));
		// Back from the first bike wraps around to the last one in the list.
		Play("click ButtonCharBack", "wait 0.1");
		Assert.Equal("Japa Girl", Shown("CharacterName"));
		Assert.Equal("4000", Shown("ButtonSelect/SelectionText"));
		Assert.Equal("Beat this world to unlock:\\nRio", Shown("Characters/LabelLock"));
		Assert.Equal(260f, Bar("BarSpeed"));
		Assert.Equal(220f, Bar("BarJump"));
		// A locked bike cannot be taken into a level, and the menu scene stays loaded.
		Play("click ButtonNext");
		Assert.Equal("Locked", Shown("PopupTitle"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play("click PopupConfirm", "click ButtonSelect");
		// The 4000 price exceeds the 1200 cash, so the popup leads on to the cash packs panel.
		Assert.Equal("Not enough cash", Shown("PopupTitle"));
		Play("click PopupConfirm");
		Assert.Equal("Cash packs", Shown("GetCashPanel/Title"));
		Play("click GetCashClose", "click ButtonCharNext", "click ButtonCharNext", "click ButtonSelect");
		Assert.Equal("Biker", GameKeys.GetSelectedCharacter());
		Assert.True(GameKeys.HaveCharacter("Biker"));
		// Buying the third bike leaves 200 of the 1200, so it cost 1000, and it becomes both owned
		// and selected.
		Assert.Equal("200", Shown("PlayerCash"));
		Assert.Equal("Selected", Shown("ButtonSelect/SelectionText"));
		Assert.Null(Shown("Characters/Lock1"));
		// The two rivals differ from the player's bike and from each other, and the third is set.
		string second = GameKeys.GetSecondCharacter(), third = GameKeys.GetThirdCharacter();
		Assert.NotEqual("Biker", second);
		Assert.NotEqual("Biker", third);
		Assert.NotEqual(second, third);
		Assert.NotEqual("", third);
	}

	[Fact]
	public void ItemShopBuysWithCashAndClosesCard() {
		LaunchToMenu();
		GameKeys.SetPlayerCash(150, true);
		Play("click ButtonPlay");
		// The card only opens once an item is picked.
		Assert.Null(Shown("StoreCard/Title"));
		Play("click ButtonNext");
		Assert.Equal("Nitro", Shown("ItemsGrid/item1/Title"));
		Assert.Equal("3", Shown("ItemsGrid/item1/Total"));
		Assert.Equal("2", Shown("ItemsGrid/item3/Total"));
		Play("click ItemsGrid/item1");
		Assert.Equal("Nitro", Shown("StoreCard/Title"));
		Assert.Equal("A burst of speed.", Shown("StoreCard/Detail"));
		Assert.Equal("100", Shown("StoreCard/ButtonBuy/Price"));
		Play("click StoreCard/ButtonBuy");
		Assert.Equal("4", Shown("StoreCard/Total"));
		Assert.Equal("4", Shown("ItemsGrid/item1/Total"));
		// The first buy takes 100 of the 150, and the second fails on the 50 left without changing
		// items or cash.
		Assert.Equal("50", Shown("PlayerCash"));
		Play("click StoreCard/ButtonBuy");
		Assert.Equal("Not enough cash", Shown("PopupTitle"));
		Assert.Equal(4, GameKeys.GetItemAmount(GameKeys.ITEM_NITRO));
		Assert.Equal(50, GameKeys.GetPlayerCash());
		// Cancelling the popup must not open the cash packs panel, and closing the card hides it.
		Play("click PopupCancel", "click ButtonCloseCard");
		Assert.Null(Shown("StoreCard/Title"));
		Assert.Null(Shown("GetCashPanel/Title"));
	}

	[Fact]
	public void GetCashPackUnpaidShowsErrorApprovedCredits() {
		// The tiles answer though the item shop's card was closed before the panel opened.
		LaunchToMenu("click ButtonPlay", "click ButtonNext", "click ButtonCloseCard", "click ButtonPlusCashStore", "click PopupConfirm");
		Assert.Equal("Cash pack M", Shown("CashPack2/Title"));
		Play("click CashPack2");
		Assert.Equal("Purchase failed.", Shown("PopupStillMessage"));
		// A failed pack purchase closes the panel and credits nothing.
		Assert.Null(Shown("GetCashPanel/Title"));
		Assert.Equal(0, GameKeys.GetPlayerCash());
		Play("click PopupConfirm", "click ButtonPlusCashStore", "click PopupConfirm");
		Approved("click CashPack2");
		Assert.Equal("Purchase completed!", Shown("PopupStillMessage"));
		// The approved M pack credits 3000 to a wallet that was empty.
		Assert.Equal(3000, GameKeys.GetPlayerCash());
		Assert.Equal("3000", Shown("PlayerCash"));
	}

	[Fact]
	public void UnlockAllOfferShowsConfirmsUnpaidAndDismisses() {
		LaunchToMenu("click ButtonPlay", "click BannerAllCities");
		Assert.Equal("All worlds", Shown("OfferTitle"));
		Assert.Equal("Unlock every world now.", Shown("OfferDescription"));
		Assert.Equal("[map_world2]", Shown("AllMaps/Map2"));
		// While the offer is open the map behind it takes no clicks.
		Assert.Equal("ButtonMapNext is blocked", Click("ButtonMapNext"));
		Play("click OfferDismiss");
		Assert.Null(Shown("OfferTitle"));
		// After dismissing, the banner opens the offer again.
		Assert.Null(Click("BannerAllCities"));
		Play("click OfferConfirm");
		Assert.Equal("Purchase failed.", Shown("PopupStillMessage"));
		Assert.Null(Shown("OfferTitle"));
		Assert.False(GameKeys.HaveAllMaps());
		Assert.Equal("[lock]", Shown("stage1/Lock"));
		// The bikes offer reuses the same panel but hides the world maps and shows its own banner.
		Play("click PopupConfirm", "click ButtonNext", "click BannerAllBikes");
		Assert.Equal("All bikes", Shown("OfferTitle"));
		Assert.Null(Shown("AllMaps/Map2"));
		Assert.Equal("[offer_banner]", Shown("OfferBanner"));
	}

	[Fact]
	public void LevelStarsOpenNextLevelAndStarPriceIsAThreshold() {
		Relaunch(delegate {
			GameKeys.SetLevelStars("world1_name", 2, 2);
			GameKeys.SetLevelStars("world1_name", 1, 3);
		}, "click ButtonPlay");
		// The value read back for level 1 is 2, even though 3 was written for it last.
		Assert.Equal(2, GameKeys.GetLevelStars("world1_name", 1));
		Assert.Equal("5/30", Shown("stage0/TotalStars"));
		Assert.Equal("5/90", Shown("LabelStars"));
		Assert.Equal("3", Shown("stage0/Stages/Level3/LabelLevel"));
		Assert.Equal("", Shown("stage0/Stages/Level4/LabelLevel"));
		// Five stars fall one short of the price of six, so the world stays locked, which makes
		// the price a minimum to reach.
		Assert.Equal("1 more stars to unlock", Shown("stage1/LabelUnlock"));
		Assert.Equal("[lock]", Shown("stage1/Lock"));
		Assert.Equal(0, GameKeys.GetEnabledWord("world3_name"));
		Play("click ButtonNext", "wait 1");
		Assert.Equal("Average Joe", Shown("CharacterName"));
		// From a locked world, the garage is refused with a popup and no bike is shown.
		Play("click ButtonBack", "click ButtonPlay", "click ButtonMapNext", "wait 1", "click ButtonNext");
		Assert.Equal("Locked", Shown("PopupTitle"));
		Assert.Null(Shown("CharacterName"));
	}

	[Fact]
	public void StoreReceiverIsClearedAfterEachPurchase() {
		// Leaves one failed all-worlds purchase and one failed world purchase behind before buying
		// a cash pack.
		LaunchToMenu("click ButtonPlay", "click BannerAllCities", "click OfferConfirm", "click PopupConfirm",
			"click ButtonMapNext", "wait 1", "click stage1/ButtonBuy", "click PopupConfirm", "click ButtonPlusCashStore",
			"click PopupConfirm");
		Approved("click CashPack1");
		// The approved pack credits only its own 1000 cash, and none of the earlier unpaid
		// purchases take effect on top of it.
		Assert.Equal(1000, GameKeys.GetPlayerCash());
		Assert.False(GameKeys.HaveAllMaps());
		Assert.Equal(0, GameKeys.GetEnabledWord("world2_name"));
		Assert.Equal(0, GameKeys.GetEnabledWord("world3_name"));
		Assert.Equal("[lock]", Shown("stage1/Lock"));
		Play("click PopupConfirm", "click BannerAllCities");
		// The approved offer unlocks every world and removes its banner.
		Approved("click OfferConfirm");
		Assert.True(GameKeys.HaveAllMaps());
		Assert.Null(Shown("stage1/Lock"));
		Assert.Null(Shown("stage2/Lock"));
		Assert.Null(Shown("BannerAllCities/Label"));
	}

	[Fact]
	public void BikesAreOwnedByPurchaseWorldUnlockOrAllBikes() {
		// A bike owned through prefs alone shows no lock and is selected when browsed to.
		Relaunch(delegate { GameKeys.SetHaveCharacter("Cop"); }, "click ButtonPlay", "click ButtonNext", "click ButtonCharNext");
		Assert.Equal("Biker", Shown("CharacterName"));
		Assert.Equal("[lock]", Shown("Characters/Lock1"));
		Play("click ButtonCharNext");
		Assert.Equal("Cop", Shown("CharacterName"));
		Assert.Equal("Selected", Shown("ButtonSelect/SelectionText"));
		Assert.Null(Shown("Characters/Lock1"));
		Assert.Equal("Cop", GameKeys.GetSelectedCharacter());
		Assert.Equal(4, GameKeys.GetItemAmount(GameKeys.ITEM_JUMP));
		Assert.Equal("All bikes", Shown("BannerAllBikes/Label"));
		Play("click BannerAllBikes");
		// The approved offer makes every bike owned, removes its banner and leaves the cash at 0.
		Approved("click OfferConfirm");
		Assert.True(GameKeys.HaveCharacter("Japa Girl"));
		Assert.Null(Shown("BannerAllBikes/Label"));
		Play("click PopupConfirm", "click ButtonCharNext");
		Assert.Equal("Selected", Shown("ButtonSelect/SelectionText"));
		Assert.Equal("Japa Girl", GameKeys.GetSelectedCharacter());
		Assert.Equal(0, GameKeys.GetPlayerCash());
	}

	[Fact]
	public void WorldFileMissingNodeOrBadNumberStopsTheLoad() {
		// The world file is edited in place and restored in finally, even when an assertion fails.
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Worlds", "World2.xml");
		string good = File.ReadAllText(file);
		TextWriter console = Console.Error;
		try {
			// Each edit gives the node's text, its replacement and the exception name expected on
			// the error stream; removing the node and writing a non-number give different
			// exceptions.
			foreach (string[] edit in new[] {
				new[] { "<price_stars>6</price_stars>", "", "NullReferenceException" },
				new[] { "<distance>800</distance>", "<distance>far</distance>", "FormatException" } }) {
				File.WriteAllText(file, good.Replace(edit[0], edit[1]));
				StringWriter errors = new StringWriter();
				Console.SetError(errors);
				Simulation.Reset();
				GameHost.Start();
				GameHost.Execute("click ButtonEnglish", output);
				GameHost.Execute("wait 3", output);
				// Both sides are prefixed with a newline so the exception name has to start a
				// line.
				Assert.Contains("\n" + edit[2] + ":", "\n" + errors);
				// Loading stops at the broken file: the first world is kept, the third entry has
				// no name, and the map shows no level names.
				Assert.Equal("world1_name", LevelManager.instance.worldInfo[0].world_name);
				Assert.Null(LevelManager.instance.worldInfo[2].world_name);
				Assert.Null(Shown("stage0/LevelName"));
			}
		} finally {
			File.WriteAllText(file, good);
			Console.SetError(console);
			Simulation.Reset();
		}
	}

	[Fact]
	public void DemoBuildsKeepTheirLevelLimitsAndOfferTheFullVersion() {
		try {
			// DEMO_FREE: cards past the demo levels, or in a later world, ask for the full version
			Constants.businessModel = Constants.BUSINESS_MODEL.DEMO_FREE;
			Relaunch(delegate {
				for (int level = 1; level <= 4; level++) GameKeys.SetLevelStars("world1_name", level, 1);
				GameKeys.SetEnabledWord("world2_name", 1);
				// The first four levels each hold one star and the second world is enabled, so
				// only the demo limits can refuse the next clicks.
				GameKeys.SetLevelStars("world2_name", 1, -1);
			}, "click ButtonPlay", "click stage0/Stages/Level5");
			Assert.Equal("Full version", Shown("PopupTitle"));
			// The refused card leaves the last level at 1.
			Assert.Equal(1, GameKeys.GetLastLevel());
			// a cancelled prompt leaves no handler behind for the next popup
			Play("click PopupCancel", "click ButtonInfo", "click PopupConfirm", "click stage1/Stages/Level1");
			Assert.Equal("Full version", Shown("PopupTitle"));
			Play("click PopupConfirm");
			Assert.Single(Regex.Matches(output.ToString(), "open URL: https://store.example/full-version"));
			// Level 3 lies within the demo, so it is picked without a prompt.
			Play("click stage0/Stages/Level3");
			Assert.Null(Shown("PopupTitle"));
			Assert.Equal(3, GameKeys.GetLastLevel());
			// DEMO: stars count over the demo levels only, and finishing the last one opens no more
			Constants.businessModel = Constants.BUSINESS_MODEL.DEMO;
			Simulation.Reset();
			Launch("wait 3", "click ButtonPlay");
			// Four levels at one star each count as 3, since only the demo levels are summed.
			Assert.Equal("3/30", Shown("stage0/TotalStars"));
			// Plays through the last demo level and returns home; the last level stays 3, since no
			// further level opens.
			Play("click stage0/Stages/Level3", "click ButtonNext", "click ButtonNext", "wait 4.5", "key A", "click ButtonHome", "wait 1");
			Assert.Equal(3, GameKeys.GetLastLevel());
		} finally {
			Constants.businessModel = Constants.BUSINESS_MODEL.GOOGLE_PLAY;
		}
	}

	/// Plays once to the menu (first play done), sets up prefs, and starts again to the menu.
	void Relaunch(Action setUp, params string[] commands) {
		LaunchToMenu();
		setUp();
		Simulation.Reset();
		Launch("wait 3");
		Play(commands);
	}

	/// <summary>
	/// The try/finally turns approval off even when the command throws, so later clicks stay
	/// unpaid.
	/// </summary>
	void Approved(string command) {
		Prime31.GoogleIAB.approvePurchases = true;
		try {
			Play(command);
		} finally {
			Prime31.GoogleIAB.approvePurchases = false;
		}
	}

	float Bar(string name) {
		// The bar's value is the x scale of its Barra child.
		return GameObject.Find(name + "/Barra").transform.localScale.x;
	}
}
