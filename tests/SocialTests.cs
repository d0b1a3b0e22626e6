/*
 * Drives the game through scripted clicks, drags and waits, then reads labels, prefs and scene
 * objects to check the social features: the friends ranking, the connect reward, sending and
 * claiming gifts, posting, rating for free cash, kept volumes, and the menu's panel layout and
 * motion. Each test gets its own temp files of comma-separated friend and request lines, which the
 * constructor points the two environment variables at. Dispose puts back whatever values those
 * variables held before the test. Relaunch clears the static high-score table and resets the
 * simulation, so a second launch sees only what was saved in prefs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Friends, gifts, share/rate/free cash, volumes and the menu's panels and effects, with
/// two friends in FACEBOOK_FRIENDS and their requests (none unless a test writes them) in FACEBOOK_REQUESTS for
/// the Facebook stand-in.
/// </summary>
public class SocialTests : GameTest, IDisposable {
	/// <summary>
	/// Temp files created empty by GetTempFileName; the requests file stays empty unless a test
	/// writes to it, which is what makes the gift list show nothing.
	/// </summary>
	readonly string friends = Path.GetTempFileName();
	readonly string requests = Path.GetTempFileName();
	/// <summary>
	/// Values the variables had before this test, put back in Dispose so one test's files never
	/// leak into another.
	/// </summary>
	readonly string savedFriends = Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS");
	readonly string savedRequests = Environment.GetEnvironmentVariable("FACEBOOK_REQUESTS");

	public SocialTests() {
		// Two friends with scores 300 and 900; the ranking test expects the higher score first.
		File.WriteAllText(friends, "a,Alice Smith,300\nb,Bob,900\n");
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", friends);
		Environment.SetEnvironmentVariable("FACEBOOK_REQUESTS", requests);
	}

	/// <summary>
	/// Restores the environment, deletes the temp files and clears the score table, then the
	/// unqualified Dispose() call runs the base class's teardown, since an explicit interface
	/// implementation cannot be called by its bare name.
	/// </summary>
	void IDisposable.Dispose() {
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", savedFriends);
		Environment.SetEnvironmentVariable("FACEBOOK_REQUESTS", savedRequests);
		File.Delete(friends);
		File.Delete(requests);
		// The stand-in's table is static; a new launch starts without it.
		HighScore.highScoreDict.Clear();
		Dispose();
	}

	[Fact]
	public void ConnectRanksFriendsByScoreAndGivesFiveNitro() {
		// The first connect in a fresh save pays the reward, and the label announces it before the
		// click.
		LaunchToMenu("click ButtonPlay");
		Assert.Equal("Connect and get 5 nitros", Shown("LabelFriendsFacebook"));
		int nitro = Nitro();
		Play("click ButtonFriendsFacebook");
		Assert.Equal("You got 5 nitros!", Shown("PopupStillMessage"));
		Assert.Equal(nitro + 5, Nitro());
		// The player is ranked last with score 0, and a two-word friend name is shown as its first
		// word only.
		Assert.Equal(new string[] { "1 Bob 900", "2 Alice 300", "3 Player 0" }, new string[] { Row(0), Row(1), Row(2) });
		// Only friend rows can be sent gas, so the player's row has no send icon, and only the
		// player's row carries the last-row bar.
		Assert.Equal("[friends_nitro]", Shown("Friend1/SendGas/Icon"));
		Assert.Null(Shown("Friend2/SendGas/Icon"));
		Assert.Null(Shown("Friend1/BarLast"));
		Assert.Equal("[friends_bar]", Shown("Friend2/BarLast"));
		Assert.Null(Shown("LabelFriendsFacebook"));
		Assert.Equal("Gifts", Shown("ButtonRequests/Label"));
		// The list stays in view where the store put it.
		Assert.Equal(201.59f, GameObject.Find("Friends").transform.localPosition.y, 1);
		// With more than ten friends every row is placed in the grid too.
		File.WriteAllText(friends, "a,A,1\nb,B,2\nc,C,3\nd,D,4\ne,E,5\nf,F,6\ng,G,7\nh,H,8\ni,I,9\nj,J,10\nk,K,11\n");
		// Eleven friends plus the player make twelve rows, Friend0 to Friend11, so Friend11 is the
		// last row and must still be parented under the grid.
		Relaunch("wait 3", "click ButtonPlay", "click ButtonFriendsFacebook");
		Assert.Same(GameObject.Find("FriendsGrid").transform, GameObject.Find("Friend11").transform.parent);
	}

	[Fact]
	public void ConnectRewardOnlyOnceAndNoGiftsSaysSo() {
		// PopupConfirm dismisses the reward popup, then the empty requests file makes the gifts
		// button report nothing.
		LaunchToMenu("click ButtonPlay", "click ButtonFriendsFacebook", "click PopupConfirm", "click ButtonRequests");
		Assert.Equal("No gifts yet.", Shown("PopupStillMessage"));
		// After a relaunch the reward is already taken, so the label changes, no popup opens and
		// the nitro count stays put.
		Relaunch("wait 3", "click ButtonPlay");
		Assert.Equal("Connect to see your friends", Shown("LabelFriendsFacebook"));
		int nitro = Nitro();
		Play("click ButtonFriendsFacebook");
		Assert.Null(Shown("PopupTitle"));
		Assert.Equal(nitro, Nitro());
		Assert.Equal("Bob", Shown("Friend0/Name"));
	}

	[Fact]
	public void SendGiftThenClaimReceivedOneOnce() {
		File.WriteAllText(requests, "b,Bob,1\n");
		// Marks the first connect as done, so the clicks that follow reach the friend rows without
		// a reward popup in the way.
		GameKeys.SetFacebookFirstTime(true);
		LaunchToMenu("click ButtonPlay", "click ButtonFriendsFacebook", "click Friend0/SendGas");
		Assert.Contains("Facebook request to b: Presente / Nitro / 1", output.ToString());
		Assert.Equal("[friends_nitro_checked]", Shown("Friend0/SendGas/Icon"));
		// A sent gift blocks that friend for 480 minutes, the 8 hours that the resend popup in the
		// next test reports.
		Assert.InRange((Convert.ToDateTime(GameKeys.GetGiftTime("b")) - FacebookPlugin.instance.localDateTime).TotalMinutes, 479.9, 480.1);
		int nitro = Nitro();
		Play("click ButtonRequests");
		Assert.Equal("1", Shown("GiftTotal"));
		Assert.Equal("Bob sent you 1", Shown("gift0/Text"));
		// The gift row itself takes no clicks, and only its OK button claims.
		Assert.Equal("gift0 is blocked", Click("gift0"));
		Play("click gift0/ButtonOK");
		Assert.Equal(nitro + 1, Nitro());
		Assert.Equal("[friends_nitro_checked]", Shown("gift0/Check"));
		// Once claimed, the OK button is inactive, so a second claim is impossible and the count
		// stays one higher.
		Assert.Equal("no active object gift0/ButtonOK", Click("gift0/ButtonOK"));
		Assert.Equal(nitro + 1, Nitro());
	}

	[Fact]
	public void GiftWaitBlocksResendAndClaimedGiftIsNotListedAgain() {
		File.WriteAllText(requests, "b,Bob,1\na,Alice,1\n");
		GameKeys.SetFacebookFirstTime(true);
		// The second click on the same row hits the wait instead of sending again.
		LaunchToMenu("click ButtonPlay", "click ButtonFriendsFacebook", "click Friend0/SendGas", "click Friend0/SendGas");
		Assert.Equal("Send again in 8 h.", Shown("PopupStillMessage"));
		Assert.Single(Regex.Matches(output.ToString(), "Facebook request"));
		// Claims the first gift, then closes and reopens the list, which must drop the claimed
		// one.
		Play("click PopupConfirm", "click ButtonRequests", "click gift0/ButtonOK", "click ButtonCloseRequests", "click ButtonRequests");
		Assert.Equal("1", Shown("GiftTotal"));
		Assert.Equal("Alice sent you 1", Shown("gift0/Text"));
		Assert.Null(Shown("gift1/Text"));
		// The wait is kept across launches, and a request already delivered does not come again.
		Relaunch("wait 3", "click ButtonPlay", "click ButtonFriendsFacebook");
		Assert.Equal("[friends_nitro_checked]", Shown("Friend0/SendGas/Icon"));
		Assert.Equal("[friends_nitro]", Shown("Friend1/SendGas/Icon"));
		// A claimed entry stays in the stored list as the GIFT_DELETED marker rather than being
		// removed, while the unclaimed one is kept as a count,id,name,amount line.
		Assert.Equal(new string[] { GameKeys.GIFT_DELETED, "1,a,Alice,1" }, GameKeys.GetGiftList());
	}

	[Fact]
	public void SharePostsRateOpensStoreAndRatingGivesFreeCash() {
		// The wait lets the share panel slide in before its buttons are clicked.
		LaunchToMenu("click ButtonShare", "wait 1", "click ButtonFacebook", "click ButtonTwitter", "click PopupConfirm");
		Assert.Equal("Posted!", Shown("PopupStillMessage"));
		Play("click PopupConfirm", "click ButtonTweet", "click PopupConfirm", "click ButtonPost", "click ButtonRate", "click PopupConfirm");
		string text = output.ToString();
		Assert.Contains("Facebook post: New score! | I am playing Motorbike Runner! | https://store.example/google-app", text);
		// Two paths lead to a Facebook post here, yet only one post may reach the output.
		Assert.Single(Regex.Matches(text, "Facebook post"));
		Assert.Contains("Twitter post: I am playing Motorbike Runner!", text);
		Assert.Contains("Twitter post: message", text);
		Assert.Contains("open URL: https://store.example/google-app", text);
		// Rating from the share panel opens the store page but pays nothing.
		Assert.Equal(0, GameKeys.GetPlayerCash());
		Play("click ButtonPlay", "click ButtonStoreFreeCash");
		Assert.Equal("Rate this game and get 500 cash!", Shown("PopupStillMessage"));
		Play("click PopupConfirm");
		// The store's free-cash prompt opens the store page a second time and this time credits
		// 500.
		Assert.Equal(2, Regex.Matches(output.ToString(), "open URL: https://store.example/google-app").Count);
		Assert.Equal(500, GameKeys.GetPlayerCash());
		Assert.Equal("500", Shown("PlayerCash"));
	}

	[Fact]
	public void RateRewardPaidOnceCancelPaysNothing() {
		// Cancelling the prompt must neither open a URL nor pay.
		LaunchToMenu("click ButtonPlay", "click ButtonStoreFreeCash", "click PopupCancel");
		Assert.DoesNotContain("open URL", output.ToString());
		// After paying once, the third click opens no popup, cash stays at 500 and only one URL
		// was opened.
		Play("click ButtonStoreFreeCash", "click PopupConfirm", "click ButtonStoreFreeCash");
		Assert.Null(Shown("PopupTitle"));
		Assert.Equal(500, GameKeys.GetPlayerCash());
		Assert.Single(Regex.Matches(output.ToString(), "open URL"));
		// The paid state is saved, so after a relaunch the free-cash button shows no label.
		Relaunch("wait 3", "click ButtonPlay");
		Assert.Null(Shown("ButtonStoreFreeCash/Label"));
		Assert.Equal(500, GameKeys.GetPlayerCash());
	}

	[Fact]
	public void VolumesAreKeptAcrossScenesAndLaunches() {
		LaunchToMenu();
		AudioManager audio = AudioManager.instance;
		audio.SetMainVolume(0.8f);
		audio.SetMusicVolume(0.5f);
		audio.SetSFXVolume(0.25f);
		// Walks from the level pick into the Prototype scene to check that the manager survives
		// the scene change as the same object.
		Play("click ButtonPlay", "click stage0/Stages/Level1", "click ButtonNext", "click ButtonNext", "wait 6");
		Assert.Equal("Prototype", Application.loadedLevelName);
		Assert.Same(audio, AudioManager.instance);
		// The expected 0.4 equals music 0.5 times main 0.8, and the SFX check below equals 0.25
		// times 0.8.
		Assert.Equal(0.4f, audio.GetMusicVolume(), 3);
		Relaunch("wait 3");
		// A relaunch builds a new manager, which must read the saved volumes back.
		Assert.NotSame(audio, AudioManager.instance);
		Assert.Equal(0.8f, AudioManager.instance.GetMainVolume(), 3);
		Assert.Equal(0.4f, AudioManager.instance.GetMusicVolume(), 3);
		Assert.Equal(0.2f, AudioManager.instance.GetSFXVolume(), 3);
	}

	[Fact]
	public void MenuPanelsChangeAnchorSlideFadeAndScroll() {
		LaunchToMenu("click ButtonPlay");
		Transform store = GameObject.Find("Store").transform;
		Assert.Equal(Vector3.zero, store.localPosition);
		// Opening the store disables the main menu panel, so its play label is no longer shown.
		Assert.False(GameObject.Find("MainMenu").GetComponent<UIPanel>().enabled);
		Assert.Null(Shown("ButtonPlay/Label"));
		// The cash label keeps to the camera's top right, offset by its panel.
		Transform cash = GameObject.Find("PlayerCash").transform;
		Vector3 onScreen = GameObject.Find("MenuCamera").camera.WorldToScreenPoint(cash.position);
		Assert.Equal(new float[] { 864f, 608f }, new float[] { onScreen.x, onScreen.y }, new Near());
		Play("click ButtonBack", "wait 0.1");
		// The short wait gives the anchor a frame to move the label after the panel change.
		Assert.Equal(288f, cash.position.y - store.position.y, 1);

		Transform share = GameObject.Find("SocialPanel").transform;
		Assert.Null(Shown("ButtonRate"));
		// While the share panel is closed its rate button is hidden and takes no clicks.
		Assert.Equal("ButtonRate is blocked", Click("ButtonRate"));
		// The share button toggles the panel: the first press slides it to -400 and shows the rate
		// button, the second slides it back to -600 and hides it.
		Play("click ButtonShare", "wait 1");
		Assert.Equal(-400f, share.localPosition.x, 1);
		Assert.Equal("[button_rate]", Shown("ButtonRate"));
		Play("click ButtonShare", "wait 1");
		Assert.Equal(-600f, share.localPosition.x, 1);
		Assert.Null(Shown("ButtonRate"));
		Assert.Equal("ButtonRate is blocked", Click("ButtonRate"));

		float road = RoadOffset();
		// Over two seconds the road texture offset advances by 1, that is 0.5 per second.
		Play("wait 2");
		Assert.Equal(road + 1f, RoadOffset(), 1);
	}

	[Fact]
	public void GarageAndFriendsPanelsKeepTheirLayout() {
		LaunchToMenu("click ButtonPlay", "click ButtonFriendsFacebook", "click PopupConfirm");
		// Rows above y 0.5 hide their pictures, the last row (below) shows it.
		Assert.False(Picture(0).enabled);
		Assert.True(Picture(2).enabled);
		Play("drag FriendsScroll 0 50");
		Assert.Equal(50f, GameObject.Find("FriendsScroll").transform.localPosition.y, 1);

		Play("click ButtonNext");
		Transform name = GameObject.Find("CharacterName").transform;
		// Moves the name off centre so the next frame has to put it back midway between the two
		// arrow buttons.
		name.position = new Vector3(50, name.position.y, 0);
		Play("wait 0.1");
		Assert.Equal((GameObject.Find("ButtonCharBack").transform.position.x + GameObject.Find("ButtonCharNext").transform.position.x) / 2, name.position.x, 1);
		// The 3D camera draws into the garage's frame (-200,150)-(200,-150) on the 960x640 screen.
		Rect rect = GameObject.Find("Camera3D").camera.rect;
		// The frame's left edge is 480-200 = 280 and its bottom is 320-150 = 170, with a size of
		// 400 by 300, each divided by the screen size.
		Assert.Equal(new float[] { 280f / 960, 170f / 640, 400f / 960, 300f / 640 }, new float[] { rect.x, rect.y, rect.width, rect.height }, new Near());

		// The shop's items stay between the first and the last row: a drag inside stays, one past either end is brought back.
		Transform items = GameObject.Find("Items").transform;
		// Rows are 90 apart, so the last row's offset is 90 times one less than the item count;
		// four items would give 270.
		float last = 90 * (GameObject.Find("ItemsGrid").transform.childCount - 1);
		float y = items.localPosition.y;
		Play("drag Items 0 90");
		Assert.Equal(y + 90, items.localPosition.y, 1);
		// Dragging past the first row clamps back to 0, and dragging past the last clamps to that
		// last offset.
		Play("drag Items 0 -1000");
		Assert.Equal(0f, items.localPosition.y, 1);
		Play("drag Items 0 5000");
		Assert.Equal(last, items.localPosition.y, 1);
	}

	/// <summary>
	/// Prefs survive Simulation.Reset, so the new launch continues from the saved state.
	/// </summary>
	void Relaunch(params string[] commands) {
		HighScore.highScoreDict.Clear();
		Simulation.Reset();
		Launch(commands);
	}

	static int Nitro() {
		return GameKeys.GetItemAmount(GameKeys.ITEM_NITRO);
	}

	string Row(int i) {
		// Joins position, name and score with single spaces; a missing label shows up as an empty
		// part.
		return Shown("Friend" + i + "/Position") + " " + Shown("Friend" + i + "/Name") + " " + Shown("Friend" + i + "/Score");
	}

	static UITexture Picture(int row) {
		return GameObject.Find("Friend" + row).transform.Find("Picture").GetComponent<UITexture>();
	}

	static float RoadOffset() {
		return GameObject.Find("Road").renderer.material.mainTextureOffset.y;
	}

	/// <summary>
	/// GetHashCode returns 0 for every value so that every pair falls through to Equals, which
	/// treats floats less than 0.001 apart as equal.
	/// </summary>
	class Near : System.Collections.Generic.IEqualityComparer<float> {
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 0.001f; }
		public int GetHashCode(float f) { return 0; }
	}
}
