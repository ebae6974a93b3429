/*
 * Drives the game's UI screens through xunit facts. Each fact starts from Play or from the local
 * Menu, Stage or Almanac helper. It then acts by clicking buttons, pressing Escape or calling
 * screen methods directly. Engine.Run advances simulated time between steps. The asserts cover
 * screen visibility, labels, sounds, the loaded level and opened URLs, and most facts end by
 * checking that the engine logged no errors. Click builds a fresh child button on each call. Wire
 * hooks into a screen's own UIButton, so its isEnabled can be read afterwards. Popup answers
 * whatever ScreenPopup is asking.
 */
using System;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	static ScreenManager Screens { get { return ScreenManager.Instance; } }

	// A button for the method on its own new child of the screen, clicked.
	static void Click(MonoBehaviour screen, string method)
	{
		// A new child is made on every call, so repeated clicks on the same method leave several
		// children behind. The screen's own button field is not involved.
		Scenes.Click(Scenes.Button(Scenes.Add<Transform>(method, screen.transform), screen, method));
	}

	// The screen's own button, wired to the method (NGUI's inspector wiring).
	static UIButton Wire(UIButton button, MonoBehaviour screen, string method)
	{
		// Add appends rather than replaces, so wiring one button twice would fire the method twice
		// per click. Each fact wires a given button once and keeps it to read isEnabled.
		button.onClick.Add(new EventDelegate(screen, method));
		return button;
	}

	static void Key()
	{
		// The single Step gives the screens one frame to see the key press.
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
	}

	static bool Popup(bool yes)
	{
		ScreenPopup popup = ScreenPopup.Instance;
		// Reading activeSelf before the click separates a popup that was open and then closed from
		// one that was never shown, which would also end up inactive.
		bool shown = popup.content.activeSelf;
		Click(popup, yes ? "ButtonYes" : "ButtonNo");
		return shown && !popup.content.activeSelf;
	}

	// Boots and skips the logo once it can be skipped; the menu's buttons are in.
	static ScreenMainMenu Menu(Action setup = null)
	{
		// setup runs before any time passes, so it can change menu objects before the menu first
		// reads them.
		Scenes.Start();
		if (setup != null) setup();
		// 6.3 s matches the first fact: Boot's 1 s plus 1.1 + 1 + 2 + 1.2 brings it to 6.3 s,
		// where its second skip takes effect. Its first skip, at 3.1 s, does nothing.
		Engine.Run(6.3f);
		ScreenMainMenu menu = Screens.screenMainMenu;
		Scenes.Click(Wire(menu.buttonSkipLogo, menu, "ButtonSkipLogo"));
		Engine.Run(2);
		return menu;
	}

	static GameManager Stage(string name, int stage = 1)
	{
		// The scene's build puts a GameManager with the given stage number under All Objects. Once
		// Play.Stage's 2.5 s have run, GameManager.Instance is that new manager.
		Play.Stage(name, () => Scenes.Add<GameManager>("Game Manager", new GameObject("All Objects").transform).stage = stage);
		return GameManager.Instance;
	}

	/// <summary>
	/// This is the screen's own object only; the HUD's content child is checked separately because
	/// it can hide while the screen stays shown.
	/// </summary>
	static bool Shown(MonoBehaviour screen) { return screen.gameObject.activeSelf; }

	[Fact]
	public void MainMenuPlaysLogoThenSkipBringsButtonsInAndContinueOpensMissionSelect()
	{
		Play.Boot();
		ScreenMainMenu menu = Screens.screenMainMenu;
		UIButton skip = Wire(menu.buttonSkipLogo, menu, "ButtonSkipLogo");
		Assert.Equal(MusicFiles.Instance.musicMenu, SoundManager.music);
		Assert.False(menu.logo.activeSelf);
		// Right after boot, the continue button waits off-screen at y -400.
		Assert.Equal(-400, menu.buttonContinueTransform.localPosition.y);
		Engine.Run(1.1f);
		Assert.True(menu.logo.activeSelf);
		// Clicks before the skip are ignored and the menu stays shown.
		Click(menu, "ButtonContinue");
		Click(menu, "ButtonOptions");
		Assert.True(Shown(menu));
		Engine.Run(1);
		Assert.True(menu.particleWingLeft.isPlaying && menu.particleWingRight.isPlaying);

		Scenes.Click(skip);
		Engine.Run(2);
		// A skip at 3.1 s from start does nothing: two seconds later the button is still at -400.
		Assert.Equal(-400, menu.buttonContinueTransform.localPosition.y);
		Engine.Run(1.2f);
		// At 6.3 s the skip takes effect: the animation jumps to LogoAnimation2 and the skip
		// button is disabled.
		Scenes.Click(skip);
		Assert.Equal("LogoAnimation2", menu.anim.currentState);
		Assert.False(skip.isEnabled);
		Engine.Run(2);
		Assert.Equal(Vector3.zero, menu.buttonContinueTransform.localPosition);
		Assert.Equal(Vector3.one, menu.buttonOptionsTransform.localScale);
		Assert.False(menu.anim.enabled);

		Click(menu, "ButtonContinue");
		Engine.Run(0.7f);
		Assert.True(Shown(Screens.screenMissionSelect));
		Assert.False(Shown(menu));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MainMenuMoreFansButtonsOutAndBackIgnoringClicksWhileMoving()
	{
		ScreenMainMenu menu = Menu(() =>
		{
			Transform[] more = Screens.screenMainMenu.buttonsMore;
			// These fan-out targets are set before the menu reads them. The menu then parks each
			// button at zero position and scale.
			for (int i = 0; i < more.Length; i++) more[i].localPosition = new Vector3(i + 1, 1, 0);
		});
		Transform last = menu.buttonsMore[2];
		Assert.Equal(Vector3.zero, last.localPosition);
		Assert.Equal(Vector3.zero, last.localScale);

		Click(menu, "ButtonMore");
		Engine.Run(0.2f);
		// This second click, 0.2 s in, lands while the fan is moving and is ignored, so openMore
		// stays true.
		Click(menu, "ButtonMore");
		Assert.True(menu.openMore);
		Engine.Run(1);
		Assert.Equal("more-2", menu.buttonMore.normalSprite);
		Assert.Equal(new Vector3(3, 1, 0), last.localPosition);
		Assert.Equal(new Vector3(1, 1, 0), menu.buttonsMore[0].localPosition);
		Assert.Equal(Vector3.one, last.localScale);

		Click(menu, "ButtonMore");
		Engine.Run(0.4f);
		Assert.Equal("more", menu.buttonMore.normalSprite);
		Assert.Equal(Vector3.zero, last.localPosition);
		Assert.Equal(Vector3.zero, last.localScale);
		Assert.False(menu.animating);
	}

	[Fact]
	public void MainMenuAsksBeforeOpeningPagesQuittingAndNewGame()
	{
		ScreenMainMenu menu = Menu();
		Click(menu, "ButtonFacebook");
		Assert.Equal("Open our Facebook page?", ScreenPopup.Instance.labelMessage.text);
		// No closes the popup without opening any URL.
		Assert.True(Popup(false));
		Assert.Empty(Engine.OpenedUrls);
		Click(menu, "ButtonFacebook");
		Assert.True(Popup(true));
		Click(menu, "ButtonMoreGames");
		Assert.True(Popup(true));
		Click(menu, "ButtonRate");
		Assert.True(Popup(true));
		// Three yes answers open three URLs. Facebook and more games differ, and rate opens the
		// Google Play URL.
		Assert.Equal(3, Engine.OpenedUrls.Count);
		Assert.NotEqual(Engine.OpenedUrls[0], Engine.OpenedUrls[1]);
		Assert.Equal(SaveManager.urlGooglePlay, Engine.OpenedUrls[2]);

		Click(menu, "ButtonQuit");
		Assert.True(Popup(false));
		// Escape on the menu reopens the quit question without quitting. Only the following yes
		// quits.
		Key();
		Assert.False(Engine.QuitCalled);
		Assert.True(Popup(true));
		Assert.True(Engine.QuitCalled);

		// Completing stage 1 makes currentStage 2. New Game asks first, and only the yes resets it
		// to 1 and saves it to PlayerPrefs.
		SaveManager.Instance.CompleteStage(1);
		Click(menu, "ButtonNewGame");
		Assert.Equal(2, SaveManager.Instance.currentStage);
		Assert.True(Popup(true));
		Assert.Equal(1, SaveManager.Instance.currentStage);
		Assert.Equal(1, PlayerPrefs.GetInt("currentStage"));
		Assert.True(Shown(Screens.screenMissionSelect));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MissionSelectLoadsStageBehindLoadingThenShowsHudAndBackGoesToMenu()
	{
		Play.Boot();
		Engine.AddScene("Stomach", () => new GameObject("All Objects"));
		ScreenMissionSelect select = Screens.screenMissionSelect;
		Screens.Show(select);
		// Escape on mission select returns to the main menu.
		Key();
		Assert.False(Shown(select));
		Assert.True(Shown(Screens.screenMainMenu));

		Screens.Show(select);
		// The player is switched off here so the fact can see loading switch it back on.
		Play.Player.SetActive(false);
		Scenes.ClickStage("Stomach");
		GameObject loading = ScreenLoading.Instance.content;
		Assert.True(loading.activeSelf);
		// Escape while loading is showing does not leave mission select.
		Key();
		Assert.True(Shown(select));
		// The level switches between 0.9 and 1.1 s after the stage click. The loading screen then
		// stays up over the HUD for up to one more second.
		Engine.Run(0.9f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Engine.Run(0.2f);
		Assert.Equal("Stomach", Application.loadedLevelName);
		Assert.True(Play.Player.activeSelf);
		Assert.True(Shown(Screens.screenIngame));
		Assert.False(Shown(select));
		Assert.True(loading.activeSelf);
		Engine.Run(1);
		Assert.False(loading.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IngameHeartsFollowHealthAndStageEndReturnsToMissionSelect()
	{
		GameManager manager = Stage("Stomach");
		ScreenIngame hud = Screens.screenIngame;
		// Six health is shown over three hearts. Damage of 3 leaves 3, which gives fills of 1, 0.5
		// and 0.
		Play.Player.GetComponent<Health2D>().Damage(3, null);
		Assert.Equal(new[] { 1f, .5f, 0f }, Array.ConvertAll(hud.heathSprites, s => s.fillAmount));
		Assert.False(hud.bossHealthBarObjects.activeSelf);
		// The bar is zeroed first to show that enabling it refills it to 1.
		hud.bossHealthBar.value = 0;
		hud.EnableBossHealthBar();
		Assert.True(hud.bossHealthBarObjects.activeSelf);
		Assert.Equal(1f, Play.BossBar);

		manager.DefeatBoss();
		// Progress is saved at once: currentStage moves from 1 to 2 before any time passes.
		Assert.Equal(2, SaveManager.Instance.currentStage);
		// By 2.1 s the HUD content is hidden, the completion sound has played and the music has
		// stopped. By 9.6 s the end banner has faded and loading shows. By 10.6 s the menu is back
		// with health reset to 6.
		Engine.Run(2.1f);
		Assert.False(hud.content.activeSelf);
		Assert.Contains(SoundManager.effects, e => e.name == "mission-complete");
		Assert.Null(SoundManager.music);
		Engine.Run(7.5f);
		Assert.Equal(0, hud.endStage.alpha);
		Assert.False(hud.endStageAnimator.activeSelf);
		Assert.True(ScreenLoading.Instance.content.activeSelf);
		Engine.Run(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown(Screens.screenMissionSelect));
		Assert.False(Shown(hud));
		Assert.False(Play.Player.activeSelf);
		Assert.Equal(6, Play.Health);
		Assert.False(ScreenLoading.Instance.content.activeSelf);
		Assert.False(ScreenPopup.Instance.content.activeSelf);

		// Starting the stage again shows the HUD content that the stage end had hidden.
		Scenes.ClickStage("Stomach");
		Engine.Run(2.5f);
		Assert.True(Shown(hud) && hud.content.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IngameLivesJoysticksAndUpDownButtonsFollowTheSetting()
	{
		Stage("Stomach");
		ScreenIngame hud = Screens.screenIngame;
		hud.UpdateLives(3);
		Assert.Equal("3", hud.labelLives.text);
		CharacterManager.Instance.isAnalogJoystick = true;
		hud.SetJoysticks();
		// With the analog joystick, up stays enabled even when false is passed. With the
		// directional one, false disables both up and down.
		hud.SetButtonsUpAndDown(false);
		Assert.True(hud.joystickAnalog.activeSelf);
		Assert.False(hud.joystickDirectional.activeSelf);
		Assert.True(hud.buttonUp.isEnabled);
		CharacterManager.Instance.isAnalogJoystick = false;
		hud.SetJoysticks();
		hud.SetButtonsUpAndDown(false);
		Assert.False(hud.joystickAnalog.activeSelf);
		Assert.True(hud.joystickDirectional.activeSelf);
		Assert.False(hud.buttonUp.isEnabled || hud.buttonDown.isEnabled);
		hud.SetButtonsUpAndDown(true);
		Assert.True(hud.buttonUp.isEnabled && hud.buttonDown.isEnabled);
	}

	[Fact]
	public void NoseStageEndAsksOnceToRate()
	{
		// The Nose stage ends at mission select after the same 10.6 s. There it asks to rate once:
		// showing mission select again raises no popup.
		Stage("Nose").DefeatBoss();
		Engine.Run(10.6f);
		ScreenMissionSelect select = Screens.screenMissionSelect;
		Assert.True(Shown(select));
		Assert.Equal("Would you rate this game?", ScreenPopup.Instance.labelMessage.text);
		Assert.True(Popup(true));
		Assert.Equal(new[] { SaveManager.urlGooglePlay }, Engine.OpenedUrls);
		Screens.Show(select);
		Assert.False(ScreenPopup.Instance.content.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseStopsTimeAndPendingInvokesUntilResume()
	{
		Stage("Stomach").DefeatBoss();
		ScreenIngame hud = Screens.screenIngame;
		Engine.Run(1);
		// The stage end's timed steps freeze while paused. Five paused seconds leave the content
		// up.
		Key();
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shown(Screens.screenPause));
		Assert.False(Shown(hud));
		Engine.Run(5);
		Assert.True(hud.content.activeSelf);

		Key();
		Assert.Equal(1, Time.timeScale);
		Assert.True(Shown(hud));
		Assert.False(Shown(Screens.screenPause));
		// After the resume the content hides between 0.9 and 1.1 s. Adding the 1 s before the
		// pause gives about 2.1 s of game time, as in the unpaused end.
		Engine.Run(0.9f);
		Assert.True(hud.content.activeSelf);
		Engine.Run(0.2f);
		Assert.False(hud.content.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OptionsBackReturnsToWhereItWasOpenedFrom()
	{
		ScreenMainMenu menu = Menu();
		ScreenOptions options = Screens.screenOptions;
		Click(menu, "ButtonOptions");
		Assert.True(Shown(options));
		// Options goes back to whichever screen opened it: the main menu here, and pause inside a
		// stage with time still stopped.
		Key();
		Assert.True(Shown(menu));
		Assert.False(Shown(options));

		Stage("Stomach");
		options = Screens.screenOptions;
		Key();
		Click(Screens.screenPause, "ButtonOptions");
		Assert.True(Shown(options));
		Assert.False(Shown(Screens.screenPause));
		Key();
		Assert.True(Shown(Screens.screenPause));
		Assert.False(Shown(options));
		Assert.Equal(0, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MissionFailAnimatesOnUnscaledTimeThenRestartsOrGoesToMenu()
	{
		GameManager manager = Stage("Stomach");
		ScreenMissionFail fail = Screens.screenMissionFail;
		// Six damage empties health, which shows mission fail and sets timeScale to 0.
		Play.Player.GetComponent<Health2D>().Damage(6, null);
		Assert.True(Shown(fail));
		Assert.Equal(0, Time.timeScale);
		float time = Time.time;
		// A Restart clicked during the fail intro does nothing; loading does not appear.
		Click(fail, "ButtonRestart");
		Assert.False(ScreenLoading.Instance.content.activeSelf);
		Engine.Run(0.82f);
		// The intro runs on unscaled time. After 0.82 s Time.time has not moved, yet the
		// background is at half alpha and the third button is in.
		Assert.Equal(time, Time.time);
		Assert.Equal(0.5f, fail.spriteBg.alpha);
		Assert.Equal(Vector3.one, fail.buttonsTransform[2].localScale);
		Assert.True(fail.buttonsUIButtonScale[2].enabled);

		Click(fail, "ButtonRestart");
		Engine.Run(1.05f);
		Assert.Equal("Stomach", Application.loadedLevelName);
		// Restart reloads Stomach: the old manager compares equal to null after being destroyed,
		// and a new one exists.
		Assert.True(manager == null && GameManager.Instance != null);
		Assert.Equal(6, Play.Health);
		Assert.True(Shown(Screens.screenIngame));
		// Escape just after the restart does not open pause.
		Key();
		Assert.False(Shown(Screens.screenPause));
		Engine.Run(1);
		Assert.False(Shown(fail));
		Assert.False(ScreenLoading.Instance.content.activeSelf);

		Play.Player.GetComponent<Health2D>().Damage(6, null);
		Engine.Run(0.82f);
		// Escape on the fail screen after its intro goes to the menu, restoring timeScale 1 and
		// switching the player off.
		Key();
		Engine.Run(1.05f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown(Screens.screenMainMenu));
		Assert.False(Play.Player.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	// The almanac opened from options.
	static ScreenAlmanac Almanac(int stage)
	{
		Play.Boot();
		ScreenAlmanac almanac = Screens.screenAlmanac;
		// currentStage, set before opening, decides the discovered count: stage 5 shows 3/9 and
		// stage 1 shows 0/9.
		SaveManager.Instance.currentStage = stage;
		Screens.Show(Screens.screenOptions);
		Click(Screens.screenOptions, "ButtonAlmanac");
		return almanac;
	}

	[Fact]
	public void AlmanacShowsDiscoveredDiseasesAndSearchPicksPageAndBackClosesListFirst()
	{
		ScreenAlmanac almanac = Almanac(5);
		DiseaseItem[] items = almanac.diseaseItems;
		Assert.True(Shown(almanac));
		Assert.Equal("3/9", almanac.labelDiscoveredDiseases.text);
		Assert.Equal("1/9", almanac.labelPage.text);
		Assert.Equal("Disease 1", almanac.labelDiseaseName.text);
		Engine.Run(1);

		Click(almanac, "ButtonSearch");
		Assert.True(almanac.diseasesList.activeSelf);
		Assert.True(Array.TrueForAll(items, i => i.button.isEnabled));
		Engine.Run(0.5f);
		// Picking the item at index 2 jumps to page 3 with that disease's causes, and the list
		// closes within 0.3 s.
		Scenes.Click(items[2].button);
		Assert.Equal("3/9", almanac.labelPage.text);
		Assert.Equal("Causes of disease 3", almanac.labelCauses.text);
		Engine.Run(0.3f);
		Assert.False(almanac.diseasesList.activeSelf);

		Click(almanac, "ButtonSearch");
		Engine.Run(0.5f);
		// Escape closes the open list first and leaves the almanac shown. A second Escape returns
		// to options after 0.6 s.
		Key();
		Engine.Run(0.3f);
		Assert.False(almanac.diseasesList.activeSelf);
		Assert.True(Shown(almanac));
		Key();
		Engine.Run(0.6f);
		Assert.False(Shown(almanac));
		Assert.True(Shown(Screens.screenOptions));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AlmanacPagesStayWithinOneToNineWithDisabledButtonsAtTheEnds()
	{
		ScreenAlmanac almanac = Almanac(1);
		Assert.Equal("0/9", almanac.labelDiscoveredDiseases.text);
		UIButton next = Wire(almanac.buttonNextPage, almanac, "ButtonNextPage");
		UIButton previous = Wire(almanac.buttonPreviousPage, almanac, "ButtonPreviousPage");
		// On page 1, previous is disabled and clicking it leaves the page at 1.
		Assert.False(previous.isEnabled);
		Scenes.Click(previous);
		Assert.Equal("1/9", almanac.labelPage.text);
		// Nine nexts from page 1 stop at 9/9, not beyond, and next is then disabled.
		for (int i = 0; i < 9; i++) Scenes.Click(next);
		Assert.Equal("9/9", almanac.labelPage.text);
		Assert.False(next.isEnabled);
		Scenes.Click(previous);
		Assert.Equal("8/9", almanac.labelPage.text);
		Assert.True(next.isEnabled && previous.isEnabled);
		Engine.Run(1);
		Key();
		Engine.Run(0.6f);
		Assert.False(Shown(almanac));
	}

	[Fact]
	public void CreditsPageThroughWithEndsDisabledOpenPartnerAndBackToOptions()
	{
		Play.Boot();
		ScreenCredits credits = Screens.screenCredits;
		UISprite[] pages = credits.pagesSprites;
		// Only the first page starts visible, so the alpha checks can see each page change.
		pages[1].alpha = pages[2].alpha = 0;
		Screens.Show(Screens.screenOptions);
		Click(Screens.screenOptions, "ButtonCredits");
		UIButton next = Wire(credits.buttonNextPage, credits, "ButtonNextPage");
		UIButton previous = Wire(credits.buttonPreviousPage, credits, "ButtonPreviousPage");
		Assert.True(Shown(credits));
		Assert.Equal(1, pages[0].alpha);
		// Previous on the first page does nothing. One next brings the second page up within 0.25
		// s.
		Scenes.Click(previous);
		Scenes.Click(next);
		Engine.Run(0.25f);
		Assert.Equal(new[] { 0f, 1f, 0f }, Array.ConvertAll(pages, p => p.alpha));
		Assert.True(previous.isEnabled);
		// Two quick nexts end on the third and last page.
		Scenes.Click(next);
		Scenes.Click(next);
		Engine.Run(0.25f);
		Assert.Equal(new[] { 0f, 0f, 1f }, Array.ConvertAll(pages, p => p.alpha));
		Assert.False(next.isEnabled);

		Click(credits, "ButtonMiderel");
		Assert.Single(Engine.OpenedUrls);
		Key();
		// Options shows at once, while the credits hide only after 0.6 s.
		Assert.True(Shown(Screens.screenOptions));
		Engine.Run(0.6f);
		Assert.False(Shown(credits));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LungEndGameDialogueLeadsToCreditsThatFadeThroughPagesToMenu()
	{
		// Stage 7 on Lung ends the game instead of returning to mission select.
		Stage("Lung", 7).DefeatBoss();
		ScreenCreditsGameOver credits = Screens.screenCreditsGameOver;
		// Every credits sprite starts invisible so each fade-in can be seen.
		foreach (UISprite s in credits.pagesSprites) s.alpha = 0;
		credits.backgroundSprites.alpha = 0;
		Engine.Run(9.6f);
		Assert.Contains(SoundManager.effects, e => e.name == "brain-communication");
		Assert.True(Shown(Screens.screenDialogue));
		Engine.Run(1.4f);
		Assert.False(Shown(credits));
		// The credits wait for a press on the dialogue. After the press the last line shows and
		// the credits appear.
		Screens.screenDialogue.SendMessage("OnPress", true);
		Engine.Run(0.5f);
		Assert.Equal("Time to go home.", Screens.screenDialogue.labelText.text);
		Assert.True(Shown(credits));

		// Within 6 s the background fades in, the stage objects and the player are gone, and the
		// credits music plays.
		Engine.Run(6);
		Assert.Equal(1, credits.backgroundSprites.alpha);
		Assert.Null(GameObject.Find("All Objects"));
		Assert.False(Play.Player.activeSelf);
		Assert.Equal(MusicFiles.Instance.musicCredits, SoundManager.music);
		Engine.Run(3.7f);
		Assert.Equal(1, credits.pagesSprites[0].alpha);
		// Each page holds for 10.6 s before the next one replaces it.
		Engine.Run(10.6f);
		Assert.Equal(new[] { 0f, 1f, 0f }, Array.ConvertAll(credits.pagesSprites, p => p.alpha));
		Engine.Run(10.6f);
		Assert.Equal(1, credits.pagesSprites[2].alpha);
		// About 7 s after the last page, loading appears. A second later the main menu is loaded.
		Engine.Run(7);
		Assert.True(ScreenLoading.Instance.content.activeSelf);
		Engine.Run(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown(Screens.screenMainMenu));
		Assert.False(Shown(credits));
		Assert.False(ScreenLoading.Instance.content.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
