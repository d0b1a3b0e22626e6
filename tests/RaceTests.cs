/*
 * Plays world 1 races through the game host and checks what a race does, from countdown, steering,
 * items, power-ups and tutorials to results, the time-out offer, pause, navigation and the debug
 * camera. It then checks the rules behind them: stars and best times, the last-level unlock, item
 * spending, performance level, control schemes and track reuse. Race seeds UnityEngine.Random
 * before launching, so a seed gives the same track each time, and most checks rest on seconds of
 * simulated play; changing speeds, level lengths or seeds can move them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest {

	/// <summary>
	/// These tests read stars and scores by 0-based level (level 1 is 0) and best times by 1-based
	/// level (level 1 is 1).
	/// </summary>
	const string World = "world1_name";

	/// <summary>
	/// Each of these tutorials stops time while it is shown, so marking all of them as seen keeps
	/// them out of tests about other things.
	/// </summary>
	static readonly string[] Tutorials = { GameConstants.Tutorial_Movements, GameConstants.Tutorial_Time_Distance,
		GameConstants.Tutorial_Jump_Nitro, GameConstants.Tutorial_Slide, GameConstants.Tutorial_Vacuum,
		GameConstants.Tutorial_Energy_Drink, GameConstants.Tutorial_Speed_Boost, GameConstants.Tutorial_Cash,
		GameConstants.Tutorial_Turbo };

	/// From a fresh launch to a running race of world 1's level (traffic seeded, every tutorial seen unless
	/// tutorials); setup runs in the menu, after the first-play grants.
	void Race(int level, Action setup = null, bool tutorials = false, int seed = 7) {
		// The seed is set before launch so the track repeats; tests that need a pickup or a car at
		// a known time pass their own seed.
		UnityEngine.Random.seed = seed;
		if (!tutorials) {
			foreach (string key in Tutorials) GameKeys.SetTutorial(key);
		}
		LaunchToMenu();
		if (setup != null) setup();
		// The 4.5 s wait covers about 1.5 s of loading and three 1 s countdown steps, so the rider
		// is already racing when Race returns.
		Play("click ButtonPlay", "click stage0/Stages/Level" + level, "click ButtonNext", "click ButtonNext", "wait 4.5");
	}

	/// A seeded race where the rider keeps to the left, into the traffic, until the time runs out.
	void TimeOut(Action setup = null) {
		Race(1, setup, false, 6);
		// Level 1's limit is 30 s, so after this wait the extra-time offer is up and the time
		// scale is 0.
		Play("tilt -1", "wait 30");
	}

	/// From the results back through the garage to the next race.
	void Again() {
		// Replay returns to the menu's character screen, and its ButtonNext restarts the same
		// level.
		Play("click ButtonReplay", "wait 1", "click ButtonNext", "wait 4.5");
	}

	Player Rider { get { return FingerInputHandler.instance.player; } }

	/// Plays on in tenths of a second until done holds, for at most seconds; whether it came.
	bool Until(Func<bool> done, float seconds) {
		// done is first checked after 0.1 s of play, so a limit of 6 seconds gives about 60
		// checks.
		for (float waited = 0f; waited < seconds; waited += 0.1f) {
			Play("wait 0.1");
			if (done()) return true;
		}
		return false;
	}

	static float Seconds(string timer) {
		// Reads mm:ss, so "00:29" gives 29 and "01:05" gives 65.
		return int.Parse(timer.Substring(0, 2)) * 60 + int.Parse(timer.Substring(3));
	}

	// ---------------------------------------------------------------- the jobs

	[Fact]
	public void StartRaceLoadsCountsDownFrozenWithRivalsAndHud() {
		// The tutorials are marked here rather than through Race, because Race waits past the
		// loading screen and countdown that this test checks.
		foreach (string key in Tutorials) GameKeys.SetTutorial(key);
		LaunchToMenu("click ButtonPlay", "click stage0/Stages/Level1", "click ButtonNext", "click ButtonNext");
		Assert.Equal("Prototype", Application.loadedLevelName);
		Assert.Equal("Loading...", Shown("LoadingPanel/Label"));
		Play("wait 1.5");
		Assert.Null(Shown("LoadingPanel/Label"));
		// Sprites are shown by name in brackets; the countdown starts at 2 after 1.5 s of loading,
		// with the time scale at 0.
		Assert.Equal("[countdown_2]", Shown("Countdown"));
		Assert.Equal(0f, Time.timeScale);
		string timer = Shown("Timer");
		Assert.Equal("00:29", timer);
		Assert.NotNull(GameObject.Find(GameKeys.GetSecondCharacter() + "(Clone)"));
		Assert.NotNull(GameObject.Find(GameKeys.GetThirdCharacter() + "(Clone)"));
		Play("wait 1");
		Assert.Equal("[countdown_1]", Shown("Countdown"));
		Play("wait 1");
		Assert.Equal("[countdown_go]", Shown("Countdown"));
		// The timer has not moved during the countdown.
		Assert.Equal(timer, Shown("Timer"));
		Play("wait 1");
		Assert.Null(Shown("Countdown"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("3", Shown("ButtonNitro/Amount"));
		Assert.Equal("3", Shown("ButtonJump/Amount"));
		Assert.Equal("[item_extratime]", Shown("BoostIcon0"));
	}

	[Fact]
	public void RideSteersJumpsSpendsNitroAndStreamsTrack() {
		Race(1);
		float x = Rider.transform.position.x;
		// Tilting right for 0.2 s and then levelling moves the rider from lane 0 to lane 1, more
		// than 3 units to the right.
		Play("tilt 1", "wait 0.2", "tilt 0", "wait 0.3");
		Assert.Equal(1, Rider.GetGuider().CurrentLane());
		Assert.True(Rider.transform.position.x > x + 3f);
		// A swipe down slides and plays its sound on one of GameManager's sources; a swipe up
		// jumps and spends one of the 3 jumps.
		Play("swipe 0 -200");
		Assert.Contains(GameManager.instance.GetComponents<AudioSource>(), source => source.clip == Rider.slideSound && source.isPlaying);
		Play("swipe 0 200");
		Assert.True(Rider.Jumping);
		Assert.Equal("2", Shown("ButtonJump/Amount"));
		// the traffic in lane 1 slows the rider down, or puts him back
		Assert.True(Until(delegate { return Rider.speed < Rider.maxSpeed * 0.2f; }, 6f));
		Play("click ButtonNitro");
		Assert.True(Rider.UsingNitro);
		Assert.Equal("2", Shown("ButtonNitro/Amount"));
		Assert.Equal(2, GameKeys.GetItemAmount(GameKeys.ITEM_NITRO));
		// The first piece is kept to show that the track moves on: after 6 s, piece 0 is a
		// different piece.
		TrackPiece first = TrackManager.instance.trackPieces[0];
		Play("wait 6");
		Assert.True(int.Parse(Shown("Distance")) > 150);
		Assert.NotEqual(first, TrackManager.instance.trackPieces[0]);
		Assert.True(TrackManager.instance.forwardVeicules.Count + TrackManager.instance.oppositeVeicules.Count > 0);
	}

	[Fact]
	public void CoinsRaiseCashAndPowerUpsActThenEnd() {
		Race(1);
		Play("tilt 1", "wait 0.2", "tilt 0", "wait 5");
		Assert.True(GameManager.instance.cashCollected > 0);
		Assert.Equal(GameManager.instance.cashCollected.ToString(), Shown("Cash"));
		// the seeded track puts a speed boost, then an energy drink, in lane 1
		Play("wait 14");
		// About 19 s in, the speed boost's siren is on and speed is above maxSpeed; 2 s later the
		// energy drink gives invincibility, which is gone 9 s after that.
		Assert.True(Rider.power_up_siren.active);
		Assert.True(Rider.speed > Rider.maxSpeed);
		Play("wait 2");
		Assert.True(PowerUpManager.instance.invincibility > 0f);
		Assert.True(Rider.power_up_invulnerability.active);
		Play("wait 9");
		Assert.Equal(0f, PowerUpManager.instance.invincibility);
		Assert.False(Rider.power_up_invulnerability.active);
		// another track has a magnet ...
		Simulation.Reset();
		// Seed 18 gives a magnet within 11 s; Until then waits up to 20 s for it to run out.
		Race(1, null, false, 18);
		Play("tilt 1", "wait 0.2", "tilt 0", "wait 11");
		Assert.True(PowerUpManager.instance.coinMagnet > 0f);
		Assert.True(Rider.power_up_vacuum.active);
		Assert.True(Until(delegate { return PowerUpManager.instance.coinMagnet == 0f; }, 20f));
		Assert.False(Rider.power_up_vacuum.active);
		// ... and a shield, which takes the next hit
		Simulation.Reset();
		// Seed 14 gives a shield: its effect is on while invincibility stays 0, and after the hit
		// it absorbs the rider keeps more than half of top speed.
		Race(1, null, false, 14);
		Play("tilt 1", "wait 0.2", "tilt 0", "wait 5");
		Assert.Equal(0f, PowerUpManager.instance.invincibility);
		Assert.True(Rider.power_up_invulnerability.active);
		Assert.True(Until(delegate { return !Rider.power_up_invulnerability.active; }, 5f));
		Assert.True(Rider.speed > Rider.maxSpeed * 0.5f);
	}

	[Fact]
	public void TutorialsFreezeTimeUntilDismissedAndShowOnce() {
		Race(1, null, true);
		// The movement tutorial has not been seen, so it opens at the start with time stopped and
		// the timer is unchanged after 2 s.
		Assert.Equal("Tilt the device to steer.", Shown("PanelTutorial/Information"));
		Assert.Equal(0f, Time.timeScale);
		string timer = Shown("Timer");
		Play("wait 2");
		Assert.Equal(timer, Shown("Timer"));
		// This tutorial has two pages: the first OK shows a page with an icon, and the second
		// closes it, restores time and stores the tutorial as seen.
		Play("click ButtonTutorialOK");
		Assert.Equal("[option_button01]", Shown("PanelTutorial/Icon"));
		Play("click ButtonTutorialOK");
		Assert.Null(Shown("PanelTutorial/Information"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, GameKeys.GetTutorial(GameConstants.Tutorial_Movements));
		Play("wait 4");
		Assert.Equal("Reach the finish before time runs out.", Shown("PanelTutorial/Information"));
		// In these tests key A finishes the race at once and brings up the results.
		Play("click ButtonTutorialOK", "key A", "wait 1");
		Again();
		Assert.Null(Shown("PanelTutorial/Information"));
		Assert.Equal(1f, Time.timeScale);
		// levels 4 and 5 have their own
		for (int level = 1; level <= 3; level++) GameKeys.SetLevelStars(World, level, 1);
		Simulation.Reset();
		// The stars set above at 0-based indices 1 to 3 mark levels 2 to 4 as open, so the menu
		// can start level 4.
		Race(4, null, true);
		Assert.Equal("Use the buttons to jump and for nitro.", Shown("PanelTutorial/Information"));
		// ButtonNext on level 4's results starts level 5, which shows the turbo tutorial.
		Play("click ButtonTutorialOK", "key A", "click ButtonNext", "wait 4.5");
		Assert.Equal("Turbo: higher top speed.", Shown("PanelTutorial/Information"));
	}

	[Fact]
	public void FinishLineGivesResultsStarsAndBestTime() {
		Race(1);
		Play("wait 23");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(TriggerFinishLine)));
		Assert.Equal("Level completed!", Shown("PanelPostMatch/Title"));
		float time = GameManager.instance.GetLevelTime();
		// A time between 20 and 30 s gives one star, is shown with two decimals and is stored as
		// the best time, while level 2's stars stay -1.
		Assert.InRange(time, 20f, 30f);
		Assert.Equal(time.ToString("0.00"), Shown("PanelPostMatch/Time"));
		Assert.Equal(time, GameKeys.GetLevelTime(World, 1));
		Assert.Equal(1, GameKeys.GetLevelStars(World, 0));
		Assert.Equal(-1, GameKeys.GetLevelStars(World, 1));
		Assert.Equal("[star]", Shown("PanelPostMatch/Star1"));
		Assert.Null(Shown("PanelPostMatch/Star2"));
		Assert.Equal("1/90", Shown("PanelPostMatch/Stars"));
		Assert.Equal(GameKeys.GetLevelScore(World + 0).ToString(), Shown("PanelPostMatch/Score"));
		Assert.Equal(GameKeys.GetPlayerCash().ToString(), Shown("PanelPostMatch/TotalCash"));
		Assert.Null(Shown("PanelHUD/Timer"));
	}

	[Fact]
	public void TimeOutOffersExtraTimeThenFails() {
		TimeOut();
		// the pieces reused on the way started only their new traffic: each car is in its pool once
		Assert.Equal(TrackManager.instance.forwardVeicules.Count, new HashSet<TrackGuider>(TrackManager.instance.forwardVeicules).Count);
		Assert.Equal(TrackManager.instance.oppositeVeicules.Count, new HashSet<TrackGuider>(TrackManager.instance.oppositeVeicules).Count);
		// With extra-time items in stock the offer reads Use and shows 2 left; using one leaves 1,
		// puts 28 to 30 s back on the timer and restarts time.
		Assert.Equal("Use", Shown("ButtonUseExtraTime/Label"));
		Assert.Equal("2", Shown("PanelFinalBoost/Amount"));
		Assert.Equal(0f, Time.timeScale);
		Play("click ButtonUseExtraTime");
		Assert.Equal(1, GameKeys.GetItemAmount(GameKeys.ITEM_EXTRA_TIME));
		Assert.InRange(Seconds(Shown("Timer")), 28, 30);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(Shown("PanelHUD/Timer"));
		// the finish keeps the time really spent, extra time included
		Play("key A");
		Assert.True(GameKeys.GetLevelTime(World, 1) >= 30f);
		// skipped, the offer keeps the item and the race fails
		Simulation.Reset();
		TimeOut();
		Play("click ButtonSkipExtraTime");
		Assert.Equal("Level failed", Shown("PanelPostMatch/Title"));
		Assert.Equal(1, GameKeys.GetItemAmount(GameKeys.ITEM_EXTRA_TIME));
	}

	[Fact]
	public void PauseStopsTimeAndResumesWithSound() {
		Race(1);
		// Pause sets both the time scale and the volume to 0, so the timer holds; Resume sets both
		// back to 1.
		Play("click ButtonPause");
		Assert.Equal("Paused", Shown("PauseScreen/Title"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		string timer = Shown("Timer");
		Play("wait 3");
		Assert.Equal(timer, Shown("Timer"));
		Play("click ButtonResume");
		Assert.Null(Shown("PauseScreen/Title"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void AfterTheRaceNextReplayAndHome() {
		Race(1);
		// ButtonNext on the results starts level 2, which has a 35 s limit and star times of 35,
		// 22 and 16 s.
		Play("key A", "click ButtonNext", "wait 4.5");
		Assert.Equal("Prototype", Application.loadedLevelName);
		Assert.Equal(2, LevelManager.instance.currentLevel);
		Assert.Equal("35", LevelManager.instance.timeLimit);
		Assert.Equal(new float[] { 35, 22, 16 }, LevelManager.instance.currentTimes);
		Play("key A", "click ButtonReplay", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("Average Joe", Shown("Characters/CharacterName"));
		// replay plays the level just played, level 2
		Play("click ButtonNext", "wait 4.5");
		Assert.Equal(2, LevelManager.instance.currentLevel);
		// Home lands on the stage list with level 3's card selected and 3 stored as the last
		// level.
		Play("key A", "click ButtonHome", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(Shown("Characters/CharacterName"));
		Assert.Equal("[levelcard_selected_bg]", Shown("stage0/Stages/Level3/Background"));
		Assert.Equal(3, GameKeys.GetLastLevel());
	}

	[Fact]
	public void HeadStartKeyStartsNextRaceAhead() {
		Race(1);
		// Key K stores a head start of 1000; the next race uses it up, and 5.5 s, 4.5 of them
		// loading and countdown, are then enough to finish with a score of 1000 or more.
		Play("key K");
		Assert.Equal(1000, PlayerPrefs.GetInt(GameKeys.INITIAL_DISTANCE));
		Play("key A", "click ButtonNext", "wait 5.5");
		Assert.Equal(0, PlayerPrefs.GetInt(GameKeys.INITIAL_DISTANCE));
		Assert.True(GameManager.instance.distanceTraveled >= 1000f);
		Assert.Equal("Level completed!", Shown("PanelPostMatch/Title"));
		Assert.True(int.Parse(Shown("PanelPostMatch/Score")) >= 1000);
	}

	[Fact]
	public void PerformanceLevelMeasuredAfterCountdownIsStored() {
		Race(1);
		// The level is 0 until measured; 3.5 s later, past the countdown, 30 fps frames give 1, a
		// far clip plane of 250 and GameManager's audio playing.
		Assert.Equal(0, GameKeys.GetPerformanceLevel());
		Play("wait 3.5");
		Assert.Equal(1, GameKeys.GetPerformanceLevel());
		Assert.Equal(250f, Camera.main.farClipPlane);
		Assert.True(GameManager.instance.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void DebugCameraPresetsCycleInDebugBuildOnly() {
		Race(1);
		Assert.Null(Shown("ButtonCameraDepth/Label"));
		Assert.Null(Shown("ButtonCameraAngle/Background"));
		Simulation.Reset();
		// The variable is restored in finally so that later tests run without debug even when an
		// assert fails.
		string saved = Environment.GetEnvironmentVariable("GAME_DEBUG");
		Environment.SetEnvironmentVariable("GAME_DEBUG", "1");
		try {
			Race(1);
			SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
			Assert.Equal("250", Shown("ButtonCameraDepth/Label"));
			Assert.Equal("[button_camera_angle]", Shown("ButtonCameraAngle/Background"));
			// Depth goes from 250 to 150, then back to 250 after two more taps; the angle goes
			// from distance 6 to 9 with height 5, then back to 6 after two more taps.
			Play("click ButtonCameraDepth");
			Assert.Equal("150", Shown("ButtonCameraDepth/Label"));
			Assert.Equal(150f, Camera.main.farClipPlane);
			Play("click ButtonCameraDepth", "click ButtonCameraDepth");
			Assert.Equal("250", Shown("ButtonCameraDepth/Label"));
			Assert.Equal(6f, follow.distance);
			Play("click ButtonCameraAngle");
			Assert.Equal(9f, follow.distance);
			Assert.Equal(5f, follow.height);
			Play("click ButtonCameraAngle", "click ButtonCameraAngle");
			Assert.Equal(6f, follow.distance);
		} finally {
			Environment.SetEnvironmentVariable("GAME_DEBUG", saved);
		}
	}

	// ---------------------------------------------------------------- the rules

	[Fact]
	public void StarsByTimeAndBestTimeKeptOnlyWhenBetter() {
		Race(1);
		// Finishing 16 s in gives level 1 two stars; the second star sprite appears only 0.6 s
		// after the results open.
		Play("wait 16", "key A");
		Assert.Equal(2, GameKeys.GetLevelStars(World, 0));
		Assert.Null(Shown("PanelPostMatch/Star2"));
		Play("wait 0.6");
		Assert.Equal("[star]", Shown("PanelPostMatch/Star2"));
		// The total counts each level's best stars, not each run's: 2, still 2 after the slower 21
		// s run, then 3 after the 5 s run.
		Assert.Equal(2, GameKeys.GetPlayerStars());
		float best = GameKeys.GetLevelTime(World, 1);
		Again();
		Play("wait 21", "key A", "wait 1");
		Assert.Null(Shown("PanelPostMatch/Star2"));
		Assert.Equal(best, GameKeys.GetLevelTime(World, 1));
		Assert.Equal(2, GameKeys.GetLevelStars(World, 0));
		Assert.Equal(2, GameKeys.GetPlayerStars());
		Again();
		Play("wait 5", "key A", "wait 1.2");
		Assert.Equal("[star]", Shown("PanelPostMatch/Star3"));
		Assert.True(GameKeys.GetLevelTime(World, 1) < best);
		Assert.Equal(3, GameKeys.GetPlayerStars());
		Assert.Equal("3/90", Shown("PanelPostMatch/Stars"));
	}

	[Fact]
	public void LastLevelUnlocksBikeOnceThenNextGoesToMenu() {
		// First play is done and world 1 is open, with stars at indices 1 to 9, so levels 2 to 10
		// can be started.
		GameKeys.SetFirstPlay(1);
		GameKeys.SetEnabledWord(World, 1);
		for (int level = 1; level < 10; level++) GameKeys.SetLevelStars(World, level, 1);
		Race(9);
		// Finishing level 9 unlocks no bike; only level 10, the last, does.
		Play("key A", "wait 1");
		Assert.False(GameKeys.HaveCharacter("Biker"));
		Assert.Null(Shown("UnlockedCharacterPopup/Container/CharacterName"));
		Simulation.Reset();
		Race(10);
		Play("key A", "wait 1");
		Assert.True(GameKeys.HaveCharacter("Biker"));
		Assert.Equal("Biker", Shown("UnlockedCharacterPopup/Container/CharacterName"));
		// a second bike shown replaces the first
		UnlockedCharacterPopup.instance.ShowPrefabPopUp("Cop");
		Play("wait 0.1");
		Assert.Equal(1, UnlockedCharacterPopup.instance.characterPivot.transform.childCount);
		// Scores are kept by 0-based level, so the last level's counts in the total too.
		Assert.True(GameKeys.GetLevelScore(World + 8) > 0 && GameKeys.GetLevelScore(World + 9) > 0);
		Assert.Equal((GameKeys.GetLevelScore(World + 8) + GameKeys.GetLevelScore(World + 9)).ToString(), Shown("PanelPostMatch/Score"));
		Play("click ButtonUnlockedOK");
		Assert.Null(Shown("UnlockedCharacterPopup/Container/CharacterName"));
		// ButtonNext after the last level goes back to the main menu; a third finish of level 10
		// shows no popup because Biker is already owned.
		Play("click ButtonNext", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Simulation.Reset();
		Race(10);
		Play("key A", "wait 1");
		Assert.Null(Shown("UnlockedCharacterPopup/Container/CharacterName"));
	}

	[Fact]
	public void NitroSpendsOneNotWhileRunningNorWhenNoneLeft() {
		Race(1, delegate { GameKeys.SetItemAmount(GameKeys.ITEM_NITRO, 2, true); });
		// Setup leaves 2 nitro, and a tap while paused spends none.
		Play("click ButtonPause", "click ButtonNitro", "click ButtonResume");
		Assert.Equal(2, GameKeys.GetItemAmount(GameKeys.ITEM_NITRO));
		// The tap 1 s later comes while nitro is still running, so nothing more is spent.
		Play("click ButtonNitro", "wait 1", "click ButtonNitro");
		Assert.Equal(1, GameKeys.GetItemAmount(GameKeys.ITEM_NITRO));
		// After 5 s the first nitro has ended, so this tap spends the last one and the HUD count
		// fades to 0.25 alpha.
		Play("wait 5", "click ButtonNitro");
		Assert.Equal(0, GameKeys.GetItemAmount(GameKeys.ITEM_NITRO));
		Assert.Equal(0.25f, GameManager.instance.labelTotalNitro.alpha);
		Play("wait 6", "click ButtonNitro");
		Assert.False(Rider.UsingNitro);
		Assert.Equal("0", Shown("ButtonNitro/Amount"));
		Assert.Equal(0, GameKeys.GetItemAmount(GameKeys.ITEM_NITRO));
	}

	[Fact]
	public void ExtraTimeOfferPaysCashOrFailsWithoutIt() {
		// pay with cash: the run's coins first, then stored cash
		TimeOut(delegate { GameKeys.SetItemAmount(GameKeys.ITEM_EXTRA_TIME, 0, true); GameKeys.SetPlayerCash(1000, true); });
		// With no items the button shows the 150 cash price; paying takes the run's 100 coins
		// first, then 50 of the 1000 stored, which leaves 950.
		Assert.Equal("150", Shown("ButtonUseExtraTime/Label"));
		GameManager.instance.cashCollected = 100;
		Play("click ButtonUseExtraTime");
		Assert.Equal(0, GameManager.instance.cashCollected);
		Assert.Equal(950, GameKeys.GetPlayerCash());
		Assert.InRange(Seconds(Shown("Timer")), 28, 30);
		// not enough cash: a popup, whose OK fails the race
		Simulation.Reset();
		// Items are still 0 from the first part, because the prefs file outlives Reset, and cash
		// is now 0 as well.
		TimeOut(delegate { GameKeys.SetPlayerCash(0, true); });
		Play("click ButtonUseExtraTime");
		Assert.Equal("Not enough cash", Shown("PopupTitle"));
		Play("click PopupConfirm");
		Assert.Equal("Level failed", Shown("PanelPostMatch/Title"));
		Assert.Null(Shown("PopupTitle"));
		// an offer left unanswered fails it too; home then keeps the next level locked
		Simulation.Reset();
		TimeOut();
		// Left unanswered for 5.2 s, the offer ends in Level failed.
		Play("wait 5.2");
		Assert.Equal("Level failed", Shown("PanelPostMatch/Title"));
		Play("click ButtonHome", "wait 1");
		Assert.Equal(1, GameKeys.GetLastLevel());
	}

	[Fact]
	public void SlowFrameRateStoresLowPerformance() {
		try {
			Race(1);
			// The frame time is changed after the race starts, so loading and countdown ran at 30
			// fps; 4 s at 10 fps store -1, a far plane of 150 and no audio.
			Simulation.frameTime = 0.1f;
			Play("wait 4");
			Assert.Equal(-1, GameKeys.GetPerformanceLevel());
			Assert.Equal(150f, Camera.main.farClipPlane);
			Assert.False(GameManager.instance.GetComponent<AudioSource>().isPlaying);
			// Back at 30 fps, the next race keeps the low settings.
			Simulation.frameTime = 1f / 30f;
			Play("key A");
			Again();
			Assert.Equal(150f, Camera.main.farClipPlane);
			Assert.False(GameManager.instance.GetComponent<AudioSource>().isPlaying);
		} finally {
			// The frame time is restored in finally so that a failed assert does not slow later
			// tests.
			Simulation.frameTime = 1f / 30f;
		}
	}

	[Fact]
	public void LanesByTapAndSwipeFollowTheScheme() {
		// Scheme 1 (tap): a swipe leaves the rider in lane 0, and a tap at x 800 of the 960-wide
		// screen moves to lane 1.
		Race(1, delegate { GameKeys.SetControlScheme(1); });
		Play("swipe 200 0");
		Assert.Equal(0, Rider.GetGuider().CurrentLane());
		Play("tap 800 300", "wait 0.5");
		Assert.Equal(1, Rider.GetGuider().CurrentLane());
		Simulation.Reset();
		Race(1, delegate { GameKeys.SetControlScheme(2); });
		// Scheme 2 (swipe): a tap at x 100 leaves the rider in lane 0, and each swipe moves one
		// lane.
		Play("tap 100 300", "wait 0.5");
		Assert.Equal(0, Rider.GetGuider().CurrentLane());
		// no change leaves the piece's lanes (-3..2)
		Play("swipe 200 0", "wait 0.5", "swipe 200 0", "wait 0.5", "swipe 200 0", "wait 0.5");
		Assert.Equal(2, Rider.GetGuider().CurrentLane());
		Play("swipe -200 0", "wait 0.5");
		Assert.Equal(1, Rider.GetGuider().CurrentLane());
	}

	[Fact]
	public void OncomingCarsComeTowardTheRider() {
		Race(1);
		TrackGuider car = null;
		Assert.True(Until(delegate {
			foreach (TrackGuider guider in (TrackGuider[])UnityEngine.Object.FindObjectsOfType(typeof(TrackGuider))) {
				// Looks for any enabled car running its path in reverse more than 50 units ahead
				// of the rider.
				if (guider.enabled && guider.reversePath && guider.transform.position.z > Rider.transform.position.z + 50f) car = guider;
			}
			return car != null;
		}, 10f));
		Vector3 rider = Rider.transform.position, at = car.transform.position;
		Play("wait 0.5");
		// the gap closes from the car's side too: it is nearer to where the rider was
		Assert.True(Vector3.Distance(car.transform.position, rider) < Vector3.Distance(at, rider) - 2f);
	}

	[Fact]
	public void ReusedCarTakesItsNewPiece() {
		// on this seed a car that ran on a fork piece (5 waypoints) is reused on a straight one (10) after 34 s
		GameKeys.SetLevelStars(World, 4, 1);
		// Seed 10 on level 5: the race is still going past a distance of 1000 after 36 s, beyond
		// the reuse at 34 s.
		Race(5, null, false, 10);
		Play("wait 36");
		Assert.True(int.Parse(Shown("Distance")) > 1000);
	}

	[Fact]
	public void TrackPiecesChainEndToEndAndPassedOnesAreReused() {
		Race(1);
		// The second piece is kept to see it reused: after 18 s it is still listed, but its track
		// index is above 1.
		TrackPiece second = TrackManager.instance.trackPieces[1];
		Play("wait 18");
		var pieces = TrackManager.instance.trackPieces;
		Assert.Contains(second, pieces);
		Assert.True(second.Track_index > 1);
		// the rider took the fork's right way, and the road goes on from it
		TrackPiece fork = pieces.Find(piece => piece.name == "Fork");
		Assert.Equal(fork.transform.position.x + 12f, pieces[pieces.IndexOf(fork) + 1].transform.position.x);
		for (int i = 1; i < pieces.Count; i++) {
			Assert.Equal(pieces[i - 1].Track_index + 1, pieces[i].Track_index);
			// Assert.Equal goes through Vector3.Equals, which compares coordinates exactly rather
			// than with the tolerance of ==.
			Assert.Equal(pieces[i - 1].endingPoint.position, pieces[i].transform.position);
		}
	}
}
