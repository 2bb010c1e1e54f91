/*
 * End-to-end tests of the game's flow from launch through menu, play, pause, ads, level changes,
 * death and the win panel. Each test starts from a fresh launch with Game.Launch, drives it with
 * Program clicks and taps, and advances frames with Engine.Run, Engine.Step or the Until loop.
 * Helpers add objects to the running level, or register whole test-made scenes that chain through
 * LevelPortal objects. Assertions read GameManager statics, canvas objects, the active scene name
 * and the lines the engine printed. Every test ends by requiring Engine.Errors to be empty, since
 * a logged engine error would otherwise go unnoticed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FlowTests
{
	/// <summary>
	/// Midpoint of the 1920 by 1080 screen that Game.Reset sets, used as the default tap position.
	/// </summary>
	static readonly Vector2 Centre = new Vector2(960, 540);

	/// <summary>
	/// Read through GameManager.Instance on each access, so after a reset or a reload it resolves
	/// to the current instance instead of keeping an old one.
	/// </summary>
	static GameCanvasController Canvas => GameManager.Instance.gameCanv;

	/// <summary>
	/// Launches as launch 2 (the Launch default), presses Play and waits eight seconds so the start
	/// sequence after the click can play out before the caller acts.
	/// </summary>
	static GameManager Playing()
	{
		GameManager gm = Game.Launch();
		Program.Click("btnPlay");
		Engine.Run(8);
		return gm;
	}

	/// <summary>
	/// The condition is checked before each step, so nothing runs if it already holds. The cap of
	/// 3000 steps ends a loop whose condition never comes true, and the caller's next assertion
	/// then fails instead of the test hanging.
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++)
			Engine.Step();
	}

	static string Scene() => SceneManager.GetActiveScene().name;

	/// <summary>
	/// Counts matching lines in the whole printed log since the last reset, so the value is
	/// cumulative across levels within one test.
	/// </summary>
	static int Ads() => Engine.Printed.FindAll(l => l == "[ad] shown").Count;

	/// <summary>
	/// Places a box collider at (x, 0) in the current scene. Triggers are detected by overlap
	/// (enemies, portals, lava), while a non-trigger acts as a solid body such as a wall.
	/// </summary>
	static GameObject Thing(string name, float x, bool trigger, string tag = "Untagged")
	{
		GameObject go = W1Level1.Make(name, null, new Vector3(x, 0, 0), typeof(BoxCollider2D));
		go.tag = tag;
		go.GetComponent<BoxCollider2D>().isTrigger = trigger;
		return go;
	}

	// Mika runs from 0 on the ground of a level of the test's own.
	static MikaController Runner()
	{
		MikaController mika = W1Level1.BuildMika(Vector3.zero);
		mika.controlType = MikaController.ControlTypes.RunAttack;
		// The ground is centred at y -1 and is 100 wide, so Mika starting at 0 stands on it for
		// the whole run. It needs the Ground layer for the game to treat it as floor.
		GameObject ground = W1Level1.Make("Ground", null, new Vector3(0, -1, 0), typeof(BoxCollider2D));
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.GetComponent<BoxCollider2D>().size = new Vector2(100, 1);
		return mika;
	}

	// A level in which Mika runs into a LevelPortal to the next.
	static void Track(string name, string next)
	{
		// Only registers a builder under the name; the scene is built when the game loads that
		// name. Its portal at x 15 names the level that follows, so several calls chain levels one
		// after another.
		Engine.Scenes.Add(new KeyValuePair<string, Action>(name, () =>
		{
			Runner();
			Thing("LevelPortal", 15, true).AddComponent<LevelPortal>().nextLevelName = next;
		}));
	}

	[Fact]
	public void LaunchPlaysTheIntroFirstAndTheMainMusicLater()
	{
		// Launch(1) stores 0 launches before starting; the game counts this start, and the stored
		// count becomes 1.
		GameManager gm = Game.Launch(1);
		Assert.Equal(1, PlayerPrefs.GetInt("GameLaunches"));
		// Two seconds into a first launch, the menu and the main music are still held back behind
		// the intro.
		Assert.False(Canvas.mainMenuController.gameObject.activeSelf || Game.Printed("[sound] Main"));
		Assert.True(Game.Printed("[sound] loader-ready") && Game.Printed("[analytics] Store.init.true"));
		Assert.True(Game.Printed("[games] achievement ACHIEVEMENT_WELCOME_ID unlocked"));
		Engine.Run(3);
		Assert.True(Canvas.mainMenuController.gameObject.activeSelf && Game.Printed("[sound] Main"));
		Assert.False(gm.video);
		Assert.Empty(Engine.Errors);

		// A third launch checked after only 0.1 seconds already shows the menu and plays the
		// music, and creates no VideoPlayer.
		Game.Launch(3, 0.1f);
		Assert.True(Canvas.mainMenuController.gameObject.activeSelf && Game.Printed("[sound] Main"));
		Assert.False(Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>());
		// After a fade-out, W4's music fades in to its own volume.
		Sound.StopMusic(true, 1);
		Engine.Run(1.5f);
		Game.Level("W4Level1", () => { });
		Engine.Run(2.5f);
		Assert.Equal(0.4f, Sound.instance.sourceMusic.volume);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayHidesTheMenuOtaktayCastsAndVanishesThenMikaRuns()
	{
		GameManager gm = Game.Launch();
		Otaktay otaktay = Canvas.mainMenuController.otaktay;
		Program.Click("btnPlay");
		Engine.Run(2);
		Assert.False(Canvas.mainMenuController.content.activeSelf);
		Assert.Equal("cast", otaktay.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
		Engine.Run(3.6f);
		Assert.Equal("sad", gm.mika.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
		Engine.Run(2.5f);
		// Unity's bool conversion is false for a destroyed object, so this checks that Otaktay has
		// been removed.
		Assert.False(otaktay);
		Assert.True(gm.IsGameStarted && Canvas.UIScore.gameObject.activeSelf && Canvas.btnPause.gameObject.activeSelf);
		Assert.True(Game.Printed("[sound] W1"));
		Assert.Equal("Run", gm.mika.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
		Assert.True(gm.mika.transform.position.x > 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TapsOffTheControlsScoreOnlyWhileTheGameRuns()
	{
		Game.Launch();
		// This tap comes before Play, so it must not score. Only the two taps after the start
		// sequence count, and the pause buttons add nothing, which gives the score 2.
		Program.Tap(Centre);
		Program.Click("btnPlay");
		Engine.Run(8);
		Program.Tap(Centre);
		Program.Tap(new Vector2(400, 300));
		Program.Click("btnPause");
		Program.Click("btnUnpause");
		Assert.Equal((2, "2"), (GameManager.PlayerScore, Canvas.UIScore.text));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseEasesTimeToZeroAndDimsTheMusicAndResumeUndoesIt()
	{
		GameManager gm = Playing();
		Program.Tap(Centre);
		Program.Click("btnPause");
		// One frame after pausing, timeScale lies strictly between 0 and 1, so the slowdown is
		// eased rather than instant.
		Engine.Step();
		Assert.InRange(Time.timeScale, 0.01f, 0.99f);
		Engine.Run(1);
		// Sampled after a full second of pause; one more second later, the position must be
		// unchanged.
		float x = gm.mika.transform.position.x;
		Engine.Run(1);
		Assert.True(gm.IsPaused && Canvas.goPause.activeSelf);
		// The score of 1 comes from the single tap before pausing.
		Assert.Equal(("1", "0"), (Canvas.txtPauseScore.text, Canvas.txtPauseDeaths.text));
		Assert.Equal((0f, x), (Time.timeScale, gm.mika.transform.position.x));
		Assert.Equal(0.2f, Sound.instance.sourceMusic.volume, 3);
		Program.Click("btnUnpause");
		Engine.Run(1);
		Assert.False(gm.IsPaused || Canvas.goPause.activeSelf);
		Assert.Equal((1f, 1f), (Time.timeScale, Sound.instance.sourceMusic.volume));
		Assert.True(gm.mika.transform.position.x > x + 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EverySecondPauseShowsAnAdUnlessAdsAreRemoved()
	{
		GameManager gm = Playing();
		var ads = new List<int>();
		// Six pause and unpause rounds. The purchase is processed just before the fifth pause, so
		// the expected counts 0, 1, 1, 2, 2, 2 mean ads on the second and fourth pauses, and none
		// on the sixth.
		for (int i = 0; i < 6; i++)
		{
			if (i == 4)
				gm.store.ProcessPurchase(new PurchaseEventArgs(gm.store.products.all[0]));
			Program.Click("btnPause");
			ads.Add(Ads());
			Program.Click("btnUnpause");
		}
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 2 }, ads);
		Assert.Empty(Engine.Errors);
	}

	static void Audio(int on)
	{
		// Both values must equal on. The default of -1 makes an unsaved preference fail for either
		// 0 or 1.
		Assert.Equal((on * 1f, on), (AudioListener.volume, PlayerPrefs.GetInt("IsAudioEnabled", -1)));
	}

	[Fact]
	public void SoundTogglesMuteAndKeepTheChoiceAndAMissingSoundPlaysNothing()
	{
		Game.Launch();
		// The hamburger menu is opened and given a second to slide out before the sound toggle is
		// clicked.
		Program.Click("btnHam");
		Engine.Run(1);
		Program.Click("togSound");
		Audio(0);
		Program.Click("togSound");
		Audio(1);
		Program.Click("btnPlay");
		Engine.Run(8);
		Program.Click("btnPause");
		// The pause panel's own toggle also mutes and saves the choice.
		Program.Click("togSoundPause");
		Audio(0);
		// An unknown name only produces the printed error line and no sound line; Engine.Errors
		// must still stay empty.
		Sound.Play("nothing");
		Assert.True(Game.Printed("[error] Missing sound: nothing"));
		Assert.False(Game.Printed("[sound] nothing"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MenuFromPauseAsksAndYesResetsAndReloadsTheMenu()
	{
		GameManager gm = Playing();
		Program.Tap(Centre);
		Program.Click("btnPause");
		// No and Close each hide the confirm panel and stay paused, so the panel is reopened
		// before each answer; only Yes goes back to the menu.
		foreach (string answer in new[] { "btnPauseConfirmNo", "btnPauseConfirmClose", "btnPauseConfirmYes" })
		{
			Program.Click("btnMenuPause");
			Assert.True(Canvas.goPauseConfirm.activeSelf);
			Program.Click(answer);
			Assert.False(Canvas.goPauseConfirm.activeSelf);
		}
		Engine.Run(4);
		Assert.Equal("W1Level1", Scene());
		// After the reload there is still exactly one GameManager.
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.True(Canvas.mainMenuController.content.activeSelf);
		Assert.False(Canvas.goPause.activeSelf || gm.IsGameStarted);
		Assert.Equal((0, 0, "0", 1f), (GameManager.PlayerScore, GameManager.PlayerDeaths, Canvas.UIScore.text, Time.timeScale));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThePortalFadesOutToTheNextLevelAndMeanwhileNoPauseNorDeath()
	{
		GameManager gm = Playing();
		// Were Mika to reach this enemy, the death drums would sound; their absence at the end
		// shows the portal's fade takes over first.
		Thing("Enemy", 31.5f, true, "Enemy");
		Until(() => Fader.IsFading);
		// A pause pressed during the fade is ignored.
		Program.Click("btnPause");
		Assert.False(gm.IsPaused || Canvas.goPause.activeSelf);
		Until(() => Scene() == "W1Level2");
		Engine.Run(1);
		Assert.Equal("W1Level2", GameManager.LastActiveLevel);
		Assert.True(Game.Printed("[games] achievement ACHIEVEMENT_W1_ID unlocked"));
		Assert.False(Game.Printed("[sound] mika-death-drums"));
		Assert.Equal(0, Ads());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OnlyANewWorldsLevel1ShowsAnAdThenTheRemoveAdsPanel()
	{
		GameManager gm = Game.Launch();
		// Chains W1Level2, W1Level3, W2Level1 and W2Level2; the launch's own W1Level1 portal leads
		// into W1Level2.
		Track("W1Level2", "W1Level3");
		Track("W1Level3", "W2Level1");
		Track("W2Level1", "W2Level2");
		Program.Click("btnPlay");
		Until(() => Scene() == "W1Level3");
		Until(() => Scene() == "W2Level1");
		// Across three level changes only one ad is shown, the one on entering W2Level1.
		Assert.Equal(1, Ads());
		Assert.True(Game.Printed("[sound] W2") && Game.Printed("[games] achievement ACHIEVEMENT_W2_ID unlocked"));
		Engine.Run(3.5f);
		Assert.True(Canvas.goRemoveAds.activeSelf && gm.IsPaused && Time.timeScale == 0);
		Program.Click("btnRemoveAdsClose");
		Assert.False(Canvas.goRemoveAds.activeSelf);
		Program.Click("btnUnpause");
		// W2Level2 is not a Level1, so the ad count must stay at 1.
		Until(() => Scene() == "W2Level2");
		Engine.Run(4);
		Assert.Equal(1, Ads());
		Assert.False(gm.IsPaused);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayWithASavedLevelContinuesTherePaused()
	{
		GameManager gm = Game.Launch();
		// The statics are set after the launch and before Play, so Play resumes at W1Level3,
		// paused, with score 7.
		GameManager.LastActiveLevel = "W1Level3";
		GameManager.PlayerScore = 7;
		Program.Click("btnPlay");
		Engine.Run(2);
		Assert.Equal("W1Level3", Scene());
		Assert.True(gm.IsGameStarted && gm.IsPaused && Canvas.goPause.activeSelf && Canvas.UIScore.gameObject.activeSelf);
		Assert.Equal(("7", "7", 0f), (Canvas.UIScore.text, Canvas.txtPauseScore.text, Time.timeScale));
		Assert.False(Canvas.mainMenuController.content.activeSelf);
		Program.Click("btnMenuPause");
		Program.Click("btnPauseConfirmYes");
		Engine.Run(6);
		// After Yes on the confirm panel, Play starts W1Level1 running, which shows that the reset
		// cleared the saved level.
		Program.Click("btnPlay");
		Engine.Run(8);
		Assert.True(Scene() == "W1Level1" && gm.IsGameStarted && !gm.IsPaused);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnemyKillsMikaAndAfterTheDelaySheIsBackAtTheStart()
	{
		MikaController mika = Playing().mika;
		int restarts = 0;
		// Game.Reset nulls writable static fields, including this event's backing field, so the
		// handler does not carry into later tests.
		GameManager.OnLevelRestart += () => restarts++;
		Thing("Enemy", mika.transform.position.x + 3, true, "Enemy");
		Until(() => !mika.gameObject.activeSelf);
		Assert.True(Game.Printed("[sound] mika-death-drums") && GameObject.Find("RebornEffect(Clone)"));
		Assert.Contains(Engine.Printed, l => l.StartsWith("[sound] mika-death-voice"));
		// Still inactive 1.2 seconds after the death, so the respawn delay is longer than that.
		Engine.Run(1.2f);
		Assert.False(mika.gameObject.activeSelf);
		Until(() => mika.gameObject.activeSelf);
		// One more frame after reactivation lets her and the camera settle at x 0 before the
		// check, which is to 0 decimal places.
		Engine.Step();
		Assert.Equal(0, mika.transform.position.x, 0);
		Assert.Equal(0, Camera.main.transform.position.x, 0);
		Assert.Equal((1, 1), (GameManager.PlayerDeaths, restarts));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADamageSurfaceOrLavaKillsMikaUnlessSheIsUnkillable()
	{
		MikaController mika = Playing().mika;
		// A solid, non-trigger wall; the DamageSurface tag alone makes touching it deadly.
		GameObject wall = Thing("Wall", mika.transform.position.x + 3, false, "DamageSurface");
		Until(() => GameManager.PlayerDeaths == 1);
		Assert.Equal(1, GameManager.PlayerDeaths);
		// The wall is removed so that the second life meets only the lava trigger at x 3.
		Object.Destroy(wall);
		Thing("Lava", 3, true).AddComponent<Lava>();
		Until(() => GameManager.PlayerDeaths == 2);
		Engine.Step();
		// Made unkillable one frame after the second death, so three more seconds of running back
		// across the lava add no deaths.
		mika.IsKillable = false;
		Engine.Run(3);
		Assert.True(GameManager.PlayerDeaths == 2 && mika.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NoAdsIsDeclinedHereAndAProcessedPurchaseRemovesTheAds()
	{
		GameManager gm = Game.Launch();
		Track("W1Level2", "W2Level1");
		// Here the purchase request is declined, and ads stay enabled.
		Program.Click("btnNoAds");
		Assert.True(Game.Printed("[store] purchase of noads declined"));
		Assert.False(Store.IsAdsDisabled);
		// Processing the purchase directly disables ads, so entering W2Level1 shows neither an ad
		// nor the remove-ads panel.
		gm.store.ProcessPurchase(new PurchaseEventArgs(gm.store.products.all[0]));
		Program.Click("btnPlay");
		Until(() => Scene() == "W2Level1");
		Engine.Run(4);
		Assert.Equal(0, Ads());
		Assert.False(gm.IsPaused || Canvas.goRemoveAds.activeSelf);
		Assert.Empty(Engine.Errors);

		// A launch that already knows the purchase has no No-Ads button.
		Game.Reset();
		Store.IsAdsDisabled = true;
		Program.Start();
		Engine.Step();
		Assert.False(Canvas.mainMenuController.btnNoAds);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RestoreReportsNothingToRestore()
	{
		Game.Launch().store.RestorePurchases();
		Assert.True(Game.Printed("[log] Nothing to restore"));
		Assert.False(Store.IsAdsDisabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHamburgerSlidesItsButtonsOutAndBackAndTheLeaderboardShows()
	{
		Game.Launch();
		MainMenuController menu = Canvas.mainMenuController;
		Program.Click("btnHam");
		Engine.Run(1);
		Assert.True(menu.togSound.gameObject.activeSelf && menu.btnLeaderboard.anchoredPosition.x > 200);
		Assert.True(menu.togSound.anchoredPosition.x > menu.btnLeaderboard.anchoredPosition.x);
		Program.Click("btnLeaderboard");
		Assert.True(Game.Printed("[games] leaderboards: none yet"));
		Program.Click("btnHam");
		Engine.Run(1);
		// Once closed again, the sound toggle lies back between x 100 and 105.
		Assert.InRange(menu.togSound.anchoredPosition.x, 100, 105);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OtaktaysDeathEndsTheGameWithTheWinPanel()
	{
		GameManager gm = Playing();
		// A test-made final level in which a camera follows the runner, Otaktay has 10 HP and a
		// Chains-Loop object is present; the tap throws the weapon at her.
		Game.Level("W5Level8", () =>
		{
			W1Level1.BuildCamera(Runner().transform);
			W1Level1.BuildOtaktay(new Vector3(6, 0.5f, 0), true).HP = 10;
			W1Level1.Make("Chains-Loop", null);
		});
		Engine.Run(1);
		Program.Tap(Centre);
		Until(() => gm.IsGameover);
		Engine.Step();
		Assert.True(Game.Printed("[games] achievement ACHIEVEMENT_SAVE_ID unlocked"));
		Assert.True(Game.Printed("[games] score 1 on LEADERBOARD_SCORE_ID") && Game.Printed("[games] score 0 on LEADERBOARD_DEATHS_ID"));
		Assert.Equal(MikaController.ControlTypes.Idle, gm.mika.controlType);
		// At game over, Chains-Loop is already gone but the win panel appears only after a further
		// delay; 2.1 seconds is enough.
		Assert.False(GameObject.Find("Chains-Loop") || Canvas.goWin.activeSelf);
		Engine.Run(2.1f);
		Assert.True(Canvas.goWin.activeSelf);
		Assert.Equal(("1", "0"), (Canvas.txtWinScore.text, Canvas.txtWinDeaths.text));
		Program.Click("btnWinShare");
		Program.Click("btnWinRate");
		const string store = "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
		Assert.True(Game.Printed("[url] https://www.facebook.com/sharer/sharer.php?u=" + store) && Game.Printed("[url] " + store));
		// Restart resets score and deaths to 0 and reloads W1Level1 with the menu shown.
		Program.Click("btnWinRestart");
		Engine.Run(3);
		Assert.Equal("W1Level1", Scene());
		Assert.False(gm.IsGameover || Canvas.goWin.activeSelf);
		Assert.True(Canvas.mainMenuController.content.activeSelf);
		Assert.Equal((0, 0), (GameManager.PlayerScore, GameManager.PlayerDeaths));
		Assert.Empty(Engine.Errors);
	}

	// A LevelSelector and its skip button, added to the running W1Level1.
	static LevelSelector Selector()
	{
		Button button = W1Level1.Button("btnSkipLevel", Canvas.transform, 1700, 200);
		W1Level1.Text("label", button.transform, 1700, 200);
		GameObject go = W1Level1.Make("LevelSelector", null, new Vector3(0, 2.3f, 0), typeof(BoxCollider2D));
		// The object stays inactive while the fields are assigned. Awake and OnEnable of a
		// component added to an inactive object wait until activation, so they see both fields
		// set.
		go.SetActive(false);
		LevelSelector selector = go.AddComponent<LevelSelector>();
		selector.btnSkipLevel = button;
		selector.mainMenu = Canvas.mainMenuController.gameObject;
		go.SetActive(true);
		return selector;
	}

	[Fact]
	public void TheSkipButtonHidesOnTheFirstTapAndLoadsThePortalsLevel()
	{
		Game.Launch();
		LevelSelector selector = Selector();
		// A tap away from the button makes it invisible (alpha 0, label off). Clicking it still
		// loads W1Level2 and hides the main menu.
		Program.Tap(new Vector2(300, 540));
		Assert.Equal(0, selector.btnSkipLevel.image.color.a);
		Assert.False(selector.btnSkipLevel.GetComponentInChildren<Text>().enabled);
		Program.Click("btnSkipLevel");
		Engine.Step();
		Assert.False(Canvas.mainMenuController.gameObject.activeSelf);
		Assert.Equal("W1Level2", Scene());
		Assert.Empty(Engine.Errors);

		Game.Launch();
		selector = Selector();
		// A tap at this other spot leaves the selector destroyed instead.
		Program.Tap(new Vector2(960, 900));
		Assert.False(selector);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheTitleLogoFillsInPulsesAndFadesToBlack()
	{
		// Zero seconds of run time, so the logo is observed from its first frame.
		Game.Launch(2, 0);
		Image logo = GameObject.Find("TitleScreen").GetComponent<Image>();
		float fill = logo.fillAmount, first = -1;
		bool pulsed = false;
		for (int i = 0; i < 100; i++)
		{
			Engine.Step();
			Assert.True(logo.fillAmount >= fill);
			fill = logo.fillAmount;
			// -1 marks that nothing has been recorded yet, so first keeps the fill after the first
			// step only.
			first = first < 0 ? fill : first;
			pulsed |= logo.transform.localScale.x > 1.05f;
		}
		Assert.InRange(first, 0.001f, 0.1f);
		// Over 100 frames the fill never decreased, reached 1, and rose from a first value between
		// 0.001 and 0.1; the scale passed 1.05 at some frame and ended back at exactly 1.
		Assert.True(fill == 1 && pulsed && logo.transform.localScale.x == 1);
		Assert.Equal((0f, 0f, 1f), (logo.color.r, logo.color.b, logo.color.a));
		Assert.Empty(Engine.Errors);
	}
}
