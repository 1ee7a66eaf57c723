/*
 * Runs the main menu. Start resets time scale and volume, writes default settings to PlayerPrefs
 * where they are missing, hides the credits and options panels, shows the main buttons, writes a
 * version tag and copies the stored settings into int fields. Update hit-tests each touch against
 * every button, and a button reacts only while its texture is enabled, so HideBaseGUI and
 * HideOptionsGUI decide which buttons respond. Option buttons flip their field and PlayerPrefs key
 * through Toggle, then RefreshStats shows the matching on indicators.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {
	#region simple class structs
	[System.Serializable]
	public class BaseButton {
		public GUITexture texture;
		public GUIText caption;
		
	}
	[System.Serializable]
	public class Options {
		public GUITexture background;
		public GUITexture close;
		
		public GUITexture soundFx, soundFxActive;
		public GUITexture soundMusicTrack, soundMusicTrackActive;
		public GUITexture soundMusicMenu, soundMusicMenuActive;
		public GUITexture steerSize, steerSizeActive;
		public GUITexture steerTyp, steerTypActive;
		public GUITexture extra, ghost, ghostActive, trail, trailActive;
	}
	#endregion
	public float version;
	
	public BackLink useBackLink;
	
	public BaseButton QuitButton;
	public BaseButton StartButton;
	public BaseButton OptionsButton;
	public BaseButton HelpButton;
	public BaseButton CreditsButton;
	public BaseButton CreditsDialog;
	public BaseButton CreditsDialogQuit;
	
	public BaseButton DonationButton;
	
	public Options OptionsDialog;
	
	public enum BackLink {
		GooglePlay,
		SlideMe,
		QuasavioWebsite
	}
	
	// internal
	private int soundFxState, soundMusicTrackState, soundMusicMenuState,
				steerSizeState, steerTypState, ghostState, trailState;
	
	public GameObject MusicNode;
	/// <summary>
	/// Fetched from MusicNode in Start; the menu-music toggle sets its initCheck.
	/// </summary>
	private ContinuousMusicController menuMusicController;
	
	/// <summary>
	/// Copied from LevelProps.IsHD; picks between the HD and LD scene names.
	/// </summary>
	private bool loadHD;
	
	#region Unity Main Cycle	
	void Start() {
		// Time.timeScale persists across scene loads, so any other value left by an earlier scene
		// is reset here.
		if(Time.timeScale != 1) {
			Time.timeScale = 1;
		}
		
		loadHD = LevelProps.IsHD;
		menuMusicController = MusicNode.GetComponent<ContinuousMusicController>();
		
		AudioListener.volume = 1;
		// initial game setup for PlayerPrefs -number stuff
		if(!PlayerPrefs.HasKey("settings_sound_effects")) PlayerPrefs.SetInt("settings_sound_effects", 1);
		if(!PlayerPrefs.HasKey("settings_sound_music_menu")) PlayerPrefs.SetInt("settings_sound_music_menu", 1);
		if(!PlayerPrefs.HasKey("settings_sound_music")) PlayerPrefs.SetInt("settings_sound_music", 1);
		
		// Steering options default to 0, while sound, ghost and trail default to 1; RefreshStats
		// treats only 1 as on.
		if(!PlayerPrefs.HasKey("settings_steer_size")) PlayerPrefs.SetInt("settings_steer_size", 0);
		if(!PlayerPrefs.HasKey("settings_steer_typ")) PlayerPrefs.SetInt("settings_steer_typ", 0);
		
		if(!PlayerPrefs.HasKey("settings_gameplay_ghost")) PlayerPrefs.SetInt("settings_gameplay_ghost", 1);
		if(!PlayerPrefs.HasKey("settings_gameplay_trail")) PlayerPrefs.SetInt("settings_gameplay_trail", 1);
		
		// Init call help -> loud speaker in help level is turned off at init (state=0)
		if(!PlayerPrefs.HasKey("CallHelpState")) PlayerPrefs.SetInt("CallHelpState", 0);
		
 		// turn off credit dialog box
		if(CreditsDialog.texture != null) CreditsDialog.texture.enabled = false;
		
		if(CreditsDialogQuit.texture != null) CreditsDialogQuit.texture.enabled = false;
		
		// hide base and options gui
		HideOptionsGUI(true, true);
		// Options parts, indicators included, are hidden before the base buttons are shown, so
		// only the main buttons respond at first.
		HideBaseGUI(false);
		
		// version tag
		string backLinkLetter;
		switch(useBackLink) {
		case BackLink.GooglePlay: backLinkLetter = "G"; break;
		case BackLink.SlideMe: backLinkLetter = "S"; break;
		case BackLink.QuasavioWebsite: backLinkLetter = "HL"; break;
		default: backLinkLetter = "HL"; break;
		}
		string hdld = loadHD ? "HD" : "LD";
		
		// Needs a scene object named version with a GUIText; e.g. version 1.2 with GooglePlay on
		// HD shows "v. 1.2G HD".
		GameObject.Find("version").guiText.text = "v. " + version + backLinkLetter + " " + hdld;
		
		// get current settings
		soundFxState = PlayerPrefs.GetInt("settings_sound_effects");
		// From here on these fields mirror their PlayerPrefs keys; Toggle updates both and
		// RefreshStats reads only the fields.
		soundMusicTrackState = PlayerPrefs.GetInt("settings_sound_music");
		soundMusicMenuState = PlayerPrefs.GetInt("settings_sound_music_menu");

		steerSizeState = PlayerPrefs.GetInt("settings_steer_size");
		steerTypState = PlayerPrefs.GetInt("settings_steer_typ");
		
		ghostState = PlayerPrefs.GetInt("settings_gameplay_ghost");
		trailState = PlayerPrefs.GetInt("settings_gameplay_trail");
		
	}

	void Update () {
		// Every button check runs for each touch, and all of them need TouchPhase.Began except
		// closing the credits.
		int touchCount = Input.touchCount;
		// check button pressed
		for(int i=0; i<touchCount; i++) {
			Touch fing = Input.GetTouch(i);
			
			// QUIT GAME
			if(fing.phase == TouchPhase.Began
			   && QuitButton != null && QuitButton.texture != null && QuitButton.texture.HitTest(fing.position) && QuitButton.texture.enabled
			   && transform.position == GetComponent<CamMenuFX>().To.position) {
				
				// The guard also requires this object to sit at the To position of its CamMenuFX
				// component; comes_from and AudioTimeStamp are reset as on escape.
				PlayerPrefs.SetInt("comes_from", 0);
				PlayerPrefs.SetFloat("AudioTimeStamp", 0);
				Application.Quit();
			}
			
			// LOAD SELECT MENU
			if(fing.phase == TouchPhase.Began
			   && StartButton != null && StartButton.texture != null && StartButton.texture.HitTest(fing.position) && StartButton.texture.enabled) {
				// Only this path sets comes_from to 1; quit, help and escape set it to 0.
				PlayerPrefs.SetInt("comes_from", 1);
				if(loadHD) {
					Application.LoadLevel("SelectMenu_HD");	
				} else { Application.LoadLevel("SelectMenu"); }
				
			}

			// HELP
			if(fing.phase == TouchPhase.Began
			   && HelpButton != null && HelpButton.texture != null && HelpButton.texture.HitTest(fing.position) && HelpButton.texture.enabled) {
				PlayerPrefs.SetInt("CallHelpState", 0); // force call help
				PlayerPrefs.SetInt("comes_from", 0);
				if(loadHD) {
					// The help scene is reached through the loader scene; LoadingController with
					// isAmLoader off loads the name stored here through LevelProps.getLoadString.
					LevelProps.setLoadString("2_Help_HD");
					Application.LoadLevel("loader");
				}
				else {
					LevelProps.setLoadString("2_Help");
					Application.LoadLevel("loader");
				}
			}
			
			// DONATIONS
			if(fing.phase == TouchPhase.Began
			   && DonationButton != null && DonationButton.texture != null && DonationButton.texture.HitTest(fing.position) && DonationButton.texture.enabled) {
				// Same link choice as the loader's ad; any enum value without its own case takes
				// the default.
				switch(useBackLink) {
				case BackLink.GooglePlay: {
						Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Games");
						break;
					}
				case BackLink.SlideMe: {
						Application.OpenURL("http://slideme.org/user/samplegames");
						break;
					}
				case BackLink.QuasavioWebsite:
				default: {
						Application.OpenURL("http://www.sample-games.example");
						break;
					}
				}
				
			}
			
			// OPTIONS
			if(fing.phase == TouchPhase.Began
			   && OptionsButton != null && OptionsButton.texture != null && OptionsButton.texture.HitTest(fing.position) && OptionsButton.texture.enabled) {
				// Every options part is shown, indicators included, then RefreshStats turns off
				// those whose setting is not 1; without that call all indicators would appear on.
				HideBaseGUI(true);
				HideOptionsGUI(false, false);
				RefreshStats();
			}
			
			// OPTIONS MENU - SOUND FX
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.soundFx != null && OptionsDialog.soundFx.texture != null && OptionsDialog.soundFx.HitTest(fing.position) && OptionsDialog.soundFx.enabled) {
				Toggle(ref soundFxState, "settings_sound_effects");

				RefreshStats();
			} 
			
			// OPTIONS MENU - SOUND MUSIC
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.soundMusicTrack != null && OptionsDialog.soundMusicTrack.texture != null && OptionsDialog.soundMusicTrack.HitTest(fing.position) && OptionsDialog.soundMusicTrack.enabled) {
				Toggle(ref soundMusicTrackState, "settings_sound_music");

				RefreshStats();
			}
			
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.soundMusicMenu != null && OptionsDialog.soundMusicMenu.texture != null && OptionsDialog.soundMusicMenu.HitTest(fing.position) && OptionsDialog.soundMusicMenu.enabled) {
				Toggle(ref soundMusicMenuState, "settings_sound_music_menu");
				// Set after the new value has been stored in PlayerPrefs.
				menuMusicController.initCheck = true;
				RefreshStats();
			}
			
			// OPTIONS MENU - STEER
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.steerSize != null && OptionsDialog.steerSize.texture != null && OptionsDialog.steerSize.HitTest(fing.position) && OptionsDialog.steerSize.enabled) {
				Toggle(ref steerSizeState, "settings_steer_size");

				RefreshStats();
			} 
			
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.steerTyp != null && OptionsDialog.steerTyp.texture != null && OptionsDialog.steerTyp.HitTest(fing.position) && OptionsDialog.steerTyp.enabled) {
				Toggle(ref steerTypState, "settings_steer_typ");

				RefreshStats();
			}
			
			// OPTIONS MENU - GHOST
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.ghost != null && OptionsDialog.ghost.texture != null && OptionsDialog.ghost.HitTest(fing.position) && OptionsDialog.ghost.enabled) {
				Toggle(ref ghostState, "settings_gameplay_ghost");

				RefreshStats();
			}
			
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.trail != null && OptionsDialog.trail.texture != null && OptionsDialog.trail.HitTest(fing.position) && OptionsDialog.trail.enabled) {
				Toggle(ref trailState, "settings_gameplay_trail");

				RefreshStats();
			}
			
			// OPTIONS MENU - CLOSE
			if(fing.phase == TouchPhase.Began
			   && OptionsDialog.close != null && OptionsDialog.close.texture != null && OptionsDialog.close.HitTest(fing.position) && OptionsDialog.close.enabled) {
				// Hiding both static and indicator textures also stops the option buttons from
				// responding, since their checks need enabled.
				HideBaseGUI(false);
				HideOptionsGUI(true, true);
			}
			
			// MENU CREDITS -> Open Credit Dialog
			if(!CreditsDialog.texture.enabled && fing.phase == TouchPhase.Began
			   && CreditsButton != null && CreditsButton.texture != null && CreditsButton.texture.HitTest(fing.position) && CreditsButton.texture.enabled) {
				HideBaseGUI(true);
				CreditsDialog.texture.enabled = true;
				CreditsDialogQuit.texture.enabled = true;
			}
			// MENU CREDITS -> Close Credit Dialog
			if(CreditsDialog.texture.enabled && fing.phase == TouchPhase.Ended // use ENDED in gui to avoid accidential trigger
			   && CreditsDialogQuit != null && CreditsDialogQuit.texture != null && CreditsDialogQuit.texture.HitTest(fing.position) && CreditsDialogQuit.texture.enabled) {
				CreditsDialog.texture.enabled = false;
				CreditsDialogQuit.texture.enabled = false;
				HideBaseGUI(false);
			}
		} // END " TOUCH INTERACTION "	
		
		// on escape key
		if(Input.GetKeyUp(KeyCode.Escape)) {
			PlayerPrefs.SetInt("comes_from", 0);
			PlayerPrefs.SetFloat("AudioTimeStamp", 0);
			Application.Quit();
		}
		
	} // END " Update "
	#endregion
	
	#region GUI focused
	/// <summary>
	/// 1 becomes 0 and any other value becomes 1, e.g. 0 becomes 1; the field and the key are
	/// written together so they stay equal.
	/// </summary>
	private void Toggle(ref int keyValue, string keyString) {
		keyValue = (keyValue==1)?0:1;
		PlayerPrefs.SetInt(keyString, keyValue);
	}
	/// <summary>
	/// Called in Update only while the options panel is shown; each indicator is enabled just when
	/// its state is 1.
	/// </summary>
	private void RefreshStats() {
		OptionsDialog.soundFxActive.enabled = (soundFxState == 1);
		
		OptionsDialog.soundMusicTrackActive.enabled = (soundMusicTrackState == 1);
		OptionsDialog.soundMusicMenuActive.enabled = (soundMusicMenuState == 1);
		
		OptionsDialog.steerSizeActive.enabled = (steerSizeState == 1);
		OptionsDialog.steerTypActive.enabled = (steerTypState == 1);
		
		OptionsDialog.ghostActive.enabled = (ghostState == 1);
		OptionsDialog.trailActive.enabled = (trailState == 1);
	}
	/// <summary>
	/// hideAll ^ true equals !hideAll, so true hides and false shows; Help and Quit have only their
	/// textures switched.
	/// </summary>
	private void HideBaseGUI(bool hideAll) {
		StartButton.texture.enabled = hideAll ^ true;
		StartButton.caption.enabled = hideAll ^ true;
		HelpButton.texture.enabled = hideAll ^ true;
		OptionsButton.texture.enabled = hideAll ^ true;
		OptionsButton.caption.enabled = hideAll ^ true;
		CreditsButton.texture.enabled = hideAll ^ true;
		CreditsButton.caption.enabled = hideAll ^ true;
		
		QuitButton.texture.enabled = hideAll ^ true;
	}
	/// <summary>
	/// Statics are the background, close button and option buttons, including extra, which has no
	/// handler in Update; dynamics are the on indicators that RefreshStats also drives.
	/// </summary>
	private void HideOptionsGUI(bool hideStatics, bool hideDynamics) {
		OptionsDialog.background.enabled = hideStatics ^ true;
		OptionsDialog.close.enabled = hideStatics ^ true;
		OptionsDialog.soundFx.enabled = hideStatics ^ true;
		OptionsDialog.soundMusicTrack.enabled = hideStatics ^ true;
		OptionsDialog.soundMusicMenu.enabled = hideStatics ^ true;
		OptionsDialog.steerSize.enabled = hideStatics ^ true;
		OptionsDialog.steerTyp.enabled = hideStatics ^ true;
		OptionsDialog.extra.enabled = hideStatics ^ true;
		OptionsDialog.ghost.enabled = hideStatics ^ true;
		OptionsDialog.trail.enabled = hideStatics ^ true;
		
		//dyn
		OptionsDialog.soundFxActive.enabled = hideDynamics ^ true;
		OptionsDialog.soundMusicTrackActive.enabled = hideDynamics ^ true;
		OptionsDialog.soundMusicMenuActive.enabled = hideDynamics ^ true;
		OptionsDialog.steerSizeActive.enabled = hideDynamics ^ true;
		OptionsDialog.steerTypActive.enabled = hideDynamics ^ true;
		OptionsDialog.ghostActive.enabled = hideDynamics ^ true;
		OptionsDialog.trailActive.enabled = hideDynamics ^ true;
	}
	#endregion
}
