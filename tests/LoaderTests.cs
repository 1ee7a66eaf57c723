/*
 * Drives the loading scene through Host: each test calls Boot, which clears the static engine
 * state, the saved settings and Host.events. It then runs frames or taps and checks textures found
 * by name, the saved settings, and the level loads and opened links recorded in Host.events. Boot
 * only builds the Loader object; the textures read here exist once a frame has run. Tests that
 * change the loader's fields do so between Boot and the first frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The loading screen, from the app's start as the example sets it up.</summary>
public class LoaderTests {
	/// <summary>
	/// Shared with MenuTests; Find returns null for an unknown name, so a missing texture throws
	/// here instead of failing an assert.
	/// </summary>
	internal static GUITexture Texture(string name) { return GameObject.Find(name).GetComponent<GUITexture>(); }
	static LoadingController Loader() { return GameObject.Find("Loader").GetComponent<LoadingController>(); }

	/// <summary>The bottom-right quarter of the ad, where its link is.</summary>
	static Vector2 AdLink() {
		// Rect is measured from the bottom-left, so the point lies right and low. For LD the
		// 400x160 ad sits at 200,320, which gives 500,360.
		Rect ad = Texture("houseAd").pixelInset;
		return new Vector2(ad.x + ad.width * 0.75f, ad.y + ad.height * 0.25f);
	}

	/// <summary>
	/// The rules checked are these: the ad is centred and flush with the top, the overlay sits 20
	/// below it (scaled 2.15 on HD), and the bar starts 10 in at width 1. For HD the ad is at
	/// 400,640, and the overlay is at 640-80-43 = 517.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LayoutPutsAdAtTopBarUnderItAndATip(bool hd) {
		Host.Boot(hd);
		Host.Frame();
		LoadingController loader = Loader();
		Texture art = Texture("houseAd").texture;
		Rect ad = Texture("houseAd").pixelInset, overlay = Texture("status_bar_overlay").pixelInset, bar = Texture("status_bar").pixelInset;
		// This uses Contains because the test does not pin which of the three ads is shown; the
		// same goes for the tip.
		Assert.Contains(art, loader.houseAds.Select(a => hd ? a.HD : a.LD));
		Assert.Same(hd ? loader.visuals.BarOverlayHD : loader.visuals.BarOverlayLD, Texture("status_bar_overlay").texture);
		Assert.Equal(new Rect((Screen.width - art.width) / 2f, Screen.height - art.height, art.width, art.height), ad);
		Assert.Equal(ad.y - overlay.height - 20 * (hd ? 2.15f : 1), overlay.y);
		Assert.Equal(new Rect(overlay.x + 10, overlay.y + 10, 1, bar.height), bar);
		Assert.Contains(loader.visuals.tip.text, LevelProps.LoadingTips.Select(t => t.hint));
	}

	[Theory]
	[InlineData(false, false, "2_Help", -1)]
	[InlineData(true, false, "2_Help_HD", -1)]
	[InlineData(false, true, "MainMenu", 3)]
	[InlineData(true, true, "MainMenu_HD", 3)]
	public void StartLoaderSendsFirstStartToHelpThenToMenu(bool hd, bool helpSeen, string level, int callHelpState) {
		// "2.5" fails int parsing, so Boot saves AudioTimeStamp as a float.
		Host.Boot(hd, "comes_from=1", "AudioTimeStamp=2.5");
		if(helpSeen) PlayerPrefs.SetInt("LoadHelpFirstStart", 1);
		// Wait stops early once a level Host has no scene for ends the run; a MainMenu load keeps
		// running, hence First below.
		Host.Wait(30);
		Assert.Equal("level loaded: " + level, Host.events.First());
		// The indexer throws on a missing key, so this also proves the loader wrote the key when
		// it is 0.
		Assert.Equal(helpSeen ? 1 : 0, PlayerPrefs.saved["LoadHelpFirstStart"]);
		Assert.Equal(callHelpState, PlayerPrefs.GetInt("CallHelpState"));
		Assert.Equal(0, PlayerPrefs.GetInt("comes_from"));
		// 0f, not 0, because a boxed float only equals a float.
		Assert.Equal(0f, PlayerPrefs.saved["AudioTimeStamp"]);
	}

	[Fact]
	public void BarWidensWithTheLoadAfterHalfASecond() {
		Host.Boot(false);
		List<float> widths = new List<float>();
		// The loop stops at the first event, the level load, which also clears the scene.
		for(int i = 0; i < 40 && Host.events.Count == 0; i++) {
			Host.Frame();
			// The bar is read only while the loader scene still exists.
			if(Host.events.Count == 0) widths.Add(Texture("status_bar").pixelInset.width);
		}
		Assert.Equal("level loaded: 2_Help", Host.events.Single());
		int still = widths.Count(w => w == 1);
		// Each frame is 0.05 s, so at least ten frames stay at width 1.
		Assert.True(still * Engine.frameTime >= 0.5f);
		// The first wider frame is 10% of the LD status art: 477 * 0.1 = 47.7.
		Assert.Equal(477 * 0.1f, widths[still], 3);
		for(int i = still + 1; i < widths.Count; i++) Assert.InRange(widths[i], widths[i - 1] + 1, 477);
	}

	[Theory]
	[InlineData(LoadingController.BackLink.GooglePlay, "https://play.google.com/store/apps/developer?id=Sample+Games")]
	[InlineData(LoadingController.BackLink.SlideMe, "http://slideme.org/user/samplegames")]
	[InlineData(LoadingController.BackLink.QuasavioWebsite, "http://www.sample-games.example")]
	public void AdTapOpensTheBackLinkOnce(LoadingController.BackLink link, string url) {
		Host.Boot(false);
		Loader().useBackLink = link;
		Loader().WaitBeforeLoad = 1;
		// Twelve frames are 0.6 s, past the half second before the ad answers taps.
		Host.Wait(12);
		Host.Tap(AdLink());
		// The second tap must add no event.
		Host.Tap(AdLink());
		Assert.Equal(new[] { "url opened: " + url }, Host.events);
	}

	[Fact]
	public void AdTapBeforeHalfASecondOrOutsideItsAreaOpensNothing() {
		Host.Boot(false);
		Loader().WaitBeforeLoad = 1;
		Host.Frame();
		// This tap begins at 0.1 s and ends at 0.15 s, too early to count.
		Host.Tap(AdLink());
		Host.Wait(12);
		Rect ad = Texture("houseAd").pixelInset;
		// This point is left and high, outside the link quarter; for LD it is 300,440.
		Host.Tap(new Vector2(ad.x + ad.width * 0.25f, ad.y + ad.height * 0.75f));
		Assert.Empty(Host.events);
	}

	[Fact]
	public void HouseAdsOffRemovesTheAdAndKeepsTheBar() {
		Host.Boot(false);
		Host.Frame();
		Rect withAds = Texture("status_bar_overlay").pixelInset;
		// Each Boot clears the scene, so Loader() finds the new one.
		Host.Boot(false);
		Loader().enableHouseAds = false;
		Host.Frame();
		Assert.Null(GameObject.Find("houseAd"));
		Assert.Equal(withAds, Texture("status_bar_overlay").pixelInset);
		Host.Boot(false);
		Loader().enableHouseAds = false;
		Loader().houseAds = new LoadingController.HouseAd[0];
		Host.Wait(30);
		Assert.Equal("level loaded: 2_Help", Host.events.Single());
	}
}
