/*
 * Checks the main menu that Host.Menu builds. ToMenu plays the start loader with help marked as
 * seen, so it lands on MainMenu with the menu built but not yet stepped. Tests then tap textures
 * by name, and Host.Point aims at each texture's centre. Shown treats a texture's enabled flag as
 * its visibility, as Host.Show does when printing. Results are read from PlayerPrefs, Host.events,
 * the version text and the MusicNode's AudioSource.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu, reached from the app's start loader as the example sets it up.</summary>
public class MenuTests {
	static bool Shown(string name) { return LoaderTests.Texture(name).enabled; }
	/// <summary>
	/// A tap spends two frames: Began, then Ended.
	/// </summary>
	static void Tap(string name) { Host.Tap(Host.Point(name)); }
	static MainMenuController Menu() { return GameObject.Find("Main Camera").GetComponent<MainMenuController>(); }

	/// <summary>Plays the start loader into the menu; the menu's first frame is left to the test.</summary>
	static void ToMenu(bool hd, params string[] seeds) {
		// With LoadHelpFirstStart at 1, the start loader goes to MainMenu rather than 2_Help.
		Host.Boot(hd, seeds.Append("LoadHelpFirstStart=1").ToArray());
		// The loop stops in the frame whose level load made Frame clear the scene and call
		// Host.Menu.
		for(int i = 0; i < 40 && !Host.events.Any(); i++) Host.Frame();
		Assert.StartsWith("level loaded: MainMenu", Host.events.Single());
		Host.events.Clear();
	}

	[Theory]
	[InlineData(false, "v. 1.2G LD")]
	[InlineData(true, "v. 1.2G HD")]
	public void MenuStartShowsBaseButtonsAndWritesDefaults(bool hd, string version) {
		ToMenu(hd, "settings_steer_typ=1");
		// Set before the menu's first frame; that frame must bring it back to 1.
		Time.timeScale = 0.5f;
		Host.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(version, GameObject.Find("version").guiText.text);
		// The expected values follow the order of the key list; settings_steer_typ was seeded as
		// 1.
		Assert.Equal(new[] { 1, 1, 1, 0, 1, 1, 1 }, new[] { "settings_sound_effects", "settings_sound_music_menu", "settings_sound_music", "settings_steer_size",
			"settings_steer_typ", "settings_gameplay_ghost", "settings_gameplay_trail" }.Select(PlayerPrefs.GetInt));
		Assert.True(Shown("StartButton") && Shown("OptionsButton") && Shown("HelpButton") && Shown("CreditsButton") && Shown("QuitButton"));
		Assert.False(Shown("CreditsDialog") || Shown("CreditsDialogQuit") || Shown("background") || Shown("ghost") || Shown("ghostActive"));
	}

	[Theory]
	[InlineData(false, "SelectMenu")]
	[InlineData(true, "SelectMenu_HD")]
	public void StartLoadsSelectMenu(bool hd, string level) {
		ToMenu(hd);
		Tap("StartButton");
		Assert.Equal(1, PlayerPrefs.GetInt("comes_from"));
		Assert.Equal(new[] { "level loaded: " + level }, Host.events);
		// Host has no SelectMenu scene, so this load ends the run.
		Assert.True(Host.ended);
	}

	[Theory]
	[InlineData(false, "2_Help")]
	[InlineData(true, "2_Help_HD")]
	public void HelpLoadsHelpThroughTheLoader(bool hd, string help) {
		ToMenu(hd);
		// This extra frame starts the menu before the tap; in other tests the tap's own first
		// frame does that.
		Host.Frame();
		PlayerPrefs.SetInt("comes_from", 1);
		Tap("HelpButton");
		Assert.Equal(0, PlayerPrefs.GetInt("CallHelpState"));
		Assert.Equal(0, PlayerPrefs.GetInt("comes_from"));
		Assert.Equal(help, LevelProps.getLoadString());
		Host.Wait(40);
		// Help goes through the loader scene, which reads the load string set above.
		Assert.Equal(new[] { "level loaded: loader", "level loaded: " + help }, Host.events);
	}

	[Theory]
	[InlineData(MainMenuController.BackLink.GooglePlay, "G", "https://play.google.com/store/apps/developer?id=Sample+Games")]
	[InlineData(MainMenuController.BackLink.SlideMe, "S", "http://slideme.org/user/samplegames")]
	[InlineData(MainMenuController.BackLink.QuasavioWebsite, "HL", "http://www.sample-games.example")]
	public void DonationOpensTheBackLinkThatTheVersionNames(MainMenuController.BackLink link, string letter, string url) {
		ToMenu(false);
		Menu().useBackLink = link;
		Tap("DonationButton");
		// The letter in the version names the chosen link; the default link gives the G seen in
		// the first test.
		Assert.Equal("v. 1.2" + letter + " LD", GameObject.Find("version").guiText.text);
		Assert.Equal(new[] { "url opened: " + url }, Host.events);
	}

	[Fact]
	public void OptionsShowsDialogWithSavedSettingsAndCloseReturns() {
		ToMenu(false, "settings_gameplay_ghost=0");
		Tap("OptionsButton");
		Assert.False(Shown("StartButton") || Shown("QuitButton") || Shown("CreditsButton"));
		Assert.True(Shown("background") && Shown("close") && Shown("ghost") && Shown("extra") && Shown("soundFxActive"));
		// ghost was seeded 0, and steer size defaults to 0, so neither Active mark shows.
		Assert.False(Shown("ghostActive") || Shown("steerSizeActive"));
		Tap("close");
		Assert.True(Shown("StartButton") && Shown("QuitButton"));
		Assert.False(Shown("background") || Shown("ghost") || Shown("soundFxActive"));
	}

	[Theory]
	[InlineData("soundFx", "settings_sound_effects")]
	[InlineData("soundMusicTrack", "settings_sound_music")]
	[InlineData("soundMusicMenu", "settings_sound_music_menu")]
	[InlineData("steerSize", "settings_steer_size")]
	[InlineData("steerTyp", "settings_steer_typ")]
	[InlineData("ghost", "settings_gameplay_ghost")]
	[InlineData("trail", "settings_gameplay_trail")]
	public void ToggleFlipsSavesAndMarks(string toggle, string key) {
		ToMenu(false);
		Tap("OptionsButton");
		int saved = PlayerPrefs.GetInt(key);
		// Two taps flip the value and then restore it, leaving the saved settings as they started.
		foreach(int expected in new[] { 1 - saved, saved }) {
			Tap(toggle);
			Assert.Equal(expected, PlayerPrefs.GetInt(key));
			// An Active mark shows exactly when the value is 1.
			Assert.Equal(expected == 1, Shown(toggle + "Active"));
		}
	}

	[Fact]
	public void MenuMusicFollowsItsSetting() {
		ToMenu(false, "settings_sound_music_menu=1");
		// ContinuousMusicController acts only while initCheck is true, which it is on its first
		// Update, so one frame is needed before checking.
		Host.Frame();
		AudioSource music = GameObject.Find("MusicNode").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Tap("OptionsButton");
		Tap("soundMusicMenu");
		Assert.False(music.isPlaying);
		Tap("soundMusicMenu");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void CreditsOpenOnTapAndCloseOnlyWhenTheTouchEnds() {
		ToMenu(false);
		Tap("CreditsButton");
		Assert.True(Shown("CreditsDialog") && Shown("CreditsDialogQuit"));
		Assert.False(Shown("StartButton"));
		// Only the Ended phase closes the dialog; a Began alone leaves it open.
		Host.Touch(Host.Point("CreditsDialogQuit"), TouchPhase.Began);
		Assert.True(Shown("CreditsDialog"));
		Host.Touch(Host.Point("CreditsDialogQuit"), TouchPhase.Ended);
		Assert.False(Shown("CreditsDialog") || Shown("CreditsDialogQuit"));
		Assert.True(Shown("StartButton"));
	}

	[Fact]
	public void QuitWaitsForTheCameraToArrive() {
		// The camera starts at z -15 with its target at -10 and moves 5 * 0.05 = 0.25 per frame,
		// so it needs 20 frames.
		ToMenu(false);
		PlayerPrefs.SetInt("comes_from", 5);
		PlayerPrefs.SetFloat("AudioTimeStamp", 2.5f);
		// This first tap runs 2 frames (camera at -14.5), so nothing quits and comes_from stays 5.
		Tap("QuitButton");
		Assert.Empty(Host.events);
		Assert.Equal(5, PlayerPrefs.GetInt("comes_from"));
		// 22 frames in all, 5.5 units of travel, so the camera has arrived.
		Host.Wait(20);
		Tap("QuitButton");
		Assert.Equal(new[] { "quit" }, Host.events);
		Assert.Equal(0, PlayerPrefs.GetInt("comes_from"));
		Assert.Equal(0f, PlayerPrefs.saved["AudioTimeStamp"]);
	}

	[Fact]
	public void EscapeQuitsAtAnyTime() {
		ToMenu(false);
		Host.Frame();
		PlayerPrefs.SetInt("comes_from", 5);
		PlayerPrefs.SetFloat("AudioTimeStamp", 2.5f);
		// The key is set for one frame only; the camera is still one frame into its move, so
		// quitting does not wait for it.
		Host.Escape();
		Assert.Equal(new[] { "quit" }, Host.events);
		Assert.Equal(0, PlayerPrefs.GetInt("comes_from"));
		Assert.Equal(0f, PlayerPrefs.saved["AudioTimeStamp"]);
	}
}
