// The host's part, which Unity does for the real game: sets up the objects that the "loader" and
// "MainMenu" scenes hold, with blank placeholder art, runs frames, feeds taps and keys, and prints
// what the screen shows. Other levels (2_Help, SelectMenu, the tracks) are not written: the level
// loaded is reported by name and the run ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host {
	public static readonly List<string> events = new List<string>();
	public static bool ended, noAds;
	static int scale, cell;

	/// <summary>Starts the app on an HD or LD screen with the saved keys ("key=value") of a device that has played before.</summary>
	public static void Boot(bool hd, params string[] seeds) {
		Engine.Clear();
		Screen.width = hd ? 1600 : 800;
		Screen.height = hd ? 960 : 480;
		scale = hd ? 2 : 1;
		PlayerPrefs.saved.Clear();
		foreach(string seed in seeds) {
			string[] pair = seed.Split('=');
			int value;
			if(int.TryParse(pair[1], out value)) PlayerPrefs.SetInt(pair[0], value);
			else PlayerPrefs.SetFloat(pair[0], float.Parse(pair[1], CultureInfo.InvariantCulture));
		}
		events.Clear();
		ended = false;
		Loader(true);
	}

	/// <summary>Runs one frame, takes what the game asked of the device, and goes on into the level loaded.</summary>
	public static void Frame() {
		Engine.Step();
		if(Application.openedURL != null) {
			events.Add("url opened: " + Application.openedURL);
			Application.openedURL = null;
		}
		if(Application.quit) {
			events.Add("quit");
			Application.quit = false;
			ended = true;
		}
		string level = Application.loadedLevelName;
		if(level == null) return;
		Application.loadedLevelName = null;
		events.Add("level loaded: " + level);
		Engine.Clear();
		if(level.StartsWith("MainMenu")) Menu();
		else if(level == "loader") Loader(false);
		else ended = true;
	}

	public static void Wait(int frames) {
		for(int i = 0; i < frames && !ended; i++) Frame();
	}

	public static void Escape() {
		Input.keyUp = KeyCode.Escape;
		Frame();
	}

	/// <summary>The centre of a named texture, or a screen point given as "x,y".</summary>
	public static Vector2 Point(string target) {
		string[] xy = target.Split(',');
		if(xy.Length == 2) return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
		Rect r = GameObject.Find(target).GetComponent<GUITexture>().pixelInset;
		return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
	}

	public static void Touch(Vector2 at, TouchPhase phase) {
		Input.touches = new[] { new Touch { phase = phase, position = at } };
		Frame();
	}

	/// <summary>A touch that begins in one frame and ends in the next.</summary>
	public static void Tap(Vector2 at) {
		Touch(at, TouchPhase.Began);
		if(!ended) Touch(at, TouchPhase.Ended);
	}

	static void Loader(bool isAmLoader) {
		LoadingController loader = new GameObject("Loader").AddComponent<LoadingController>();
		loader.isAmLoader = isAmLoader;
		loader.enableHouseAds = !noAds;
		loader.houseAds = new LoadingController.HouseAd[noAds ? 0 : 3];
		for(int i = 0; i < loader.houseAds.Length; i++) {
			loader.houseAds[i] = new LoadingController.HouseAd { name = "ad" + i, LD = Art("ad" + i + " LD", 400, 160), HD = Art("ad" + i + " HD", 800, 320) };
		}
		loader.visuals = new LoadingController.Visual {
			BarOverlayLD = Art("bar overlay LD", 497, 40), BarOverlayHD = Art("bar overlay HD", 994, 80),
			statusLD = Art("status LD", 477, 20), statusHD = Art("status HD", 954, 40),
			BarRelativePos = new Vector2(0, 20), tip = new GameObject("tip").AddComponent<GUIText>()
		};
	}

	static void Menu() {
		cell = 0;
		GameObject cam = new GameObject("Main Camera");
		cam.transform.position = new Vector3(0, 1, -15);
		CamMenuFX camFX = cam.AddComponent<CamMenuFX>();
		camFX.To = new GameObject("camera target").transform;
		camFX.To.position = new Vector3(0, 1, -10);
		MainMenuController menu = cam.AddComponent<MainMenuController>();
		menu.version = 1.2f;
		menu.MusicNode = new GameObject("MusicNode");
		menu.MusicNode.AddComponent<AudioSource>();
		menu.MusicNode.AddComponent<ContinuousMusicController>();
		new GameObject("version").AddComponent<GUIText>();
		string[] captioned = { "StartButton", "OptionsButton", "CreditsButton" };
		foreach(FieldInfo field in typeof(MainMenuController).GetFields().Where(f => f.FieldType == typeof(MainMenuController.BaseButton))) {
			MainMenuController.BaseButton button = new MainMenuController.BaseButton { texture = Texture(field.Name) };
			if(captioned.Contains(field.Name)) {
				button.caption = new GameObject(field.Name + " caption").AddComponent<GUIText>();
				button.caption.text = field.Name.Replace("Button", "");
			}
			field.SetValue(menu, button);
		}
		menu.OptionsDialog = new MainMenuController.Options();
		foreach(FieldInfo field in typeof(MainMenuController.Options).GetFields()) field.SetValue(menu.OptionsDialog, Texture(field.Name));
	}

	/// <summary>A button or dialog texture in its own cell of a grid.</summary>
	static GUITexture Texture(string name) {
		GUITexture texture = new GameObject(name).AddComponent<GUITexture>();
		texture.texture = Art("blank", 100 * scale, 40 * scale);
		texture.pixelInset = new Rect((10 + cell % 6 * 130) * scale, (10 + cell / 6 * 60) * scale, 100 * scale, 40 * scale);
		cell++;
		return texture;
	}

	static Texture2D Art(string name, int width, int height) {
		Texture2D art = new Texture2D(width, height);
		art.name = name;
		return art;
	}

	/// <summary>hd|ld, noads for a loader with house ads off and no ad art, saved keys as key=value, then inputs: a number of frames to wait, esc, tap:NAME or tap:X,Y.</summary>
	public static void Main(string[] args) {
		noAds = args.Contains("noads");
		Boot(args[0] == "hd", args.Where(a => a.Contains("=")).ToArray());
		Dictionary<string, object> before = new Dictionary<string, object>();
		Frame();
		Show("start", before);
		foreach(string input in args.Skip(1).Where(a => !a.Contains("=") && a != "noads")) {
			if(ended) break;
			before = new Dictionary<string, object>(PlayerPrefs.saved);
			int frames;
			if(int.TryParse(input, out frames)) Wait(frames);
			else if(input == "esc") Escape();
			else Tap(Point(input.Substring("tap:".Length)));
			Show(input, before);
		}
	}

	static void Show(string input, Dictionary<string, object> before) {
		Console.WriteLine("> " + input);
		foreach(string e in events) Console.WriteLine("  " + e);
		events.Clear();
		foreach(KeyValuePair<string, object> pref in PlayerPrefs.saved) {
			object old;
			if(!before.TryGetValue(pref.Key, out old) || !old.Equals(pref.Value)) Console.WriteLine("  pref " + pref.Key + " = " + pref.Value);
		}
		if(ended) return;
		foreach(GameObject g in Engine.objects) {
			GUITexture t = g.GetComponent<GUITexture>();
			if(t != null && t.enabled) {
				Rect r = t.pixelInset;
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} [{1}] at {2},{3} size {4}x{5}", g.name, t.texture.name, r.x, r.y, r.width, r.height));
			}
			GUIText text = g.GetComponent<GUIText>();
			if(text != null && text.enabled) Console.WriteLine("  " + g.name + ": \"" + text.text + "\"");
		}
		GameObject cam = GameObject.Find("Main Camera");
		if(cam != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  camera at z {0} of {1}", cam.transform.position.z, cam.GetComponent<CamMenuFX>().To.position.z));
		GameObject music = GameObject.Find("MusicNode");
		if(music != null) Console.WriteLine("  menu music " + (music.GetComponent<AudioSource>().isPlaying ? "plays" : "is stopped"));
	}
}
