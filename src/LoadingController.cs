/*
 * Shows a loading screen while a scene loads asynchronously. Start lays out three textures: a
 * random house ad pinned to the top centre, a bar overlay below it and a status bar inside the
 * overlay. It then picks a random tip, chooses the scene to load and starts the Load coroutine.
 * Load widens the status bar each frame from the load progress, using origRect and
 * MaxExpansionInPx as Start computed them. OnGUI opens a link when part of the ad is clicked, but
 * only after Load has cleared clickOnce, and only once.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class LoadingController : MonoBehaviour {
	#region simple class structs
	[System.Serializable]
	public class HouseAd {
		public string name;
		public Texture2D LD;
		public Texture2D HD;
	}
	[System.Serializable]
	public class Visual {
	 	// reference elements ---------------------
		public Texture2D BarOverlayLD;
		public Texture2D BarOverlayHD;
		public Vector2 BarRelativePos;

		// status bar elements -------------------
		public Texture2D statusLD;
		public Texture2D statusHD;
		/// <summary>
		/// Overwritten in Start with the overlay texture width minus the inset on both sides, e.g.
		/// 497 - 2 * 10 = 477.
		/// </summary>
		[HideInInspector]
		public int MaxExpansionInPx = 477; // of art asset [477px]
		public int BarWidthInsetInPx = 10;
		
		// text --------------------------------
		public GUIText tip;
	}
	#endregion
	public BackLink useBackLink;
	public bool isAmLoader;
	public string LevelToLoad = string.Empty;
	public float WaitBeforeLoad = 0.1f;
	
	public bool enableHouseAds = true;
	public enum BackLink {
		GooglePlay,
		SlideMe,
		QuasavioWebsite
	}
	private AsyncOperation async;
	
	public HouseAd[] houseAds;
	public Visual visuals;
	
	/// <summary>
	/// Added to the reported progress so the bar shows some fill from the start; progress 0.5 fills
	/// 0.6 of MaxExpansionInPx.
	/// </summary>
	private float addProgress = 0.1f;
	
	// interna
	private GUITexture bar, barRef, hAd;
	private GUIText progessText;
	
	/// <summary>
	/// Left edge, bottom and height of the status bar as placed in Start; Load keeps these and
	/// changes only the width.
	/// </summary>
	private Rect origRect;
	
	private bool hd;
	private Rect clickRect;
	
	/// <summary>
	/// Starts true so ad clicks do nothing until Load has waited 0.5 seconds, and is set true again
	/// by the first click.
	/// </summary>
	private bool clickOnce = true;
	
	#region Unity Main Cycle
	void Start() {
		hd = LevelProps.IsHD;
		
		// create house ad
		GameObject tmp = new GameObject("houseAd");
		hAd = tmp.AddComponent<GUITexture>();
		// A zero scale makes the GUITexture draw at the pixel size of its pixelInset, measured
		// from the bottom left of the screen; the z values order the three textures.
		hAd.transform.localScale = new Vector3(0,0,1);
		hAd.transform.position = new Vector3(0,0,10);
		// Random.Range with int arguments excludes the max, so any index is valid; an empty
		// houseAds array leaves the ad without a texture and size, so the bar goes to the top.
		int rndAd = Random.Range(0, houseAds.Length);
		if(houseAds.Length > 0) {
			hAd.texture = (hd ? houseAds[rndAd].HD : houseAds[rndAd].LD);
		}
		Texture ref_texture = hAd.texture;
		int adWidth = (ref_texture != null ? ref_texture.width : 0);
		int adHeight = (ref_texture != null ? ref_texture.height : 0);
		// Centred and touching the top edge, e.g. a 400x100 ad on an 800x480 screen gets x 200 and
		// y 380.
		hAd.pixelInset = new Rect(Screen.width * 0.5f - adWidth * 0.5f,
			Screen.height - adHeight,
			adWidth,
			adHeight);
		
		// create load bar reference
		tmp = new GameObject("status_bar_overlay");
		barRef = tmp.AddComponent<GUITexture>();
		barRef.transform.localScale = new Vector3(0,0,1);
		barRef.transform.position = new Vector3(0,0,9);
		barRef.texture = (hd ? visuals.BarOverlayHD : visuals.BarOverlayLD);
		if(hd) {
			visuals.BarRelativePos.y *= 2.15f;
		}
		// Centred, shifted left by BarRelativePos.x, with its top BarRelativePos.y below the
		// bottom edge of the ad.
		barRef.pixelInset = new Rect(-barRef.texture.width*0.5f + Screen.width * 0.5f - visuals.BarRelativePos.x,
		                             hAd.pixelInset.y - barRef.texture.height - visuals.BarRelativePos.y,
		                             barRef.texture.width,
		                             barRef.texture.height);
		
		
		// create load bar expand
		tmp = new GameObject("status_bar");
		bar = tmp.AddComponent<GUITexture>();
		bar.transform.localScale = new Vector3(0,0,1);
		bar.transform.position = new Vector3(0,0,8);
		bar.texture = (hd ? visuals.statusHD : visuals.statusLD);
		visuals.MaxExpansionInPx = barRef.texture.width - visuals.BarWidthInsetInPx * 2;
		// Starts 1 pixel wide, raised by the inset and centred in the overlay, e.g. overlay x 150
		// and width 497 with a 477 maximum give x 150 + 248.5 - 238.5 = 160.
		origRect = bar.pixelInset = new Rect(barRef.pixelInset.x + barRef.pixelInset.width*0.5f - visuals.MaxExpansionInPx*0.5f,
		                                     barRef.pixelInset.y + visuals.BarWidthInsetInPx,
		                                     1,
		                                     bar.texture.height);
		// click area
		clickRect = new Rect(hAd.pixelInset.x + hAd.pixelInset.width*0.5f,
		                     hAd.pixelInset.y,
		                     hAd.pixelInset.width*0.5f,
		                     hAd.pixelInset.height*0.5f);
		
		// load tip
		int rndTip = Random.Range(0, LevelProps.LoadingTips.Length);
		visuals.tip.enabled = true;
		visuals.tip.text = LevelProps.LoadingTips[rndTip].hint;
		
		// read String to load
		if(isAmLoader) {
			if(!PlayerPrefs.HasKey("LoadHelpFirstStart")) {
				PlayerPrefs.SetInt("LoadHelpFirstStart", 0);
			}
			
			if(!PlayerPrefs.HasKey("CallHelpState")) {
				PlayerPrefs.SetInt("CallHelpState", 3);
			}
			
			PlayerPrefs.SetInt("comes_from", 0);
			PlayerPrefs.SetFloat("AudioTimeStamp", 0);
			
			// If Help Level Not yet loaded -> step 1
			if(PlayerPrefs.GetInt("LoadHelpFirstStart") != 1) { 
				PlayerPrefs.SetInt("CallHelpState", -1);

				// force call help
				if(hd) { LevelToLoad = "2_Help_HD"; }
				else { LevelToLoad = "2_Help"; }
			} // else step 2
			else {
				if(hd) { LevelToLoad = "MainMenu_HD"; }
				else { LevelToLoad = "MainMenu"; }
			}
		} else {
			LevelToLoad = LevelProps.getLoadString();
		}
		
		// The inset of the ad has already placed the bar, so the bar stays where it is; an empty
		// rect contains no point, so clicks never match.
		if(!enableHouseAds) {
			Destroy(GameObject.Find("houseAd"));
			clickRect = new Rect();
		}
		
		StartCoroutine(Load());
	}
	
	void OnGUI() {
		// OnGUI can run several times per frame, so clickOnce is set before the link opens.
		if(Input.GetMouseButtonDown(0) && clickRect.Contains(Input.mousePosition) && !clickOnce) {
			clickOnce = true;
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
	}
	#endregion

	IEnumerator Load() {
		yield return new WaitForSeconds(0.5f);
		clickOnce = false;
		if(WaitBeforeLoad > 0) {
			yield return new WaitForSeconds(WaitBeforeLoad);
		}
		// Each frame the bar is rebuilt from origRect with a width lerped by the clamped progress;
		// the loop ends when loading is done.
		async = Application.LoadLevelAsync(LevelToLoad);
		while(!async.isDone) {
			bar.pixelInset = new Rect(origRect.x, origRect.y,
										Mathf.Lerp(0, visuals.MaxExpansionInPx, Mathf.Clamp01(async.progress + addProgress)),
										origRect.height);
			yield return new WaitForEndOfFrame();
		}
	}
}
