using UnityEngine;

/// <summary>
/// Game-wide properties: whether the HD art is used, the loading screen's tips and the level that the
/// "loader" scene loads next.
/// </summary>
public static class LevelProps {
	#region simple class structs
	[System.Serializable]
	public class LoadingTip {
		public string hint;
		public LoadingTip(string hint) { this.hint = hint; }
	}
	#endregion
	public static LoadingTip[] LoadingTips = {
		new LoadingTip("Race against your best lap: turn on the ghost in the options."),
		new LoadingTip("The trail shows the line you drove; switch it off in the options."),
		new LoadingTip("Too small to steer? Pick the big steering size in the options."),
		new LoadingTip("Try the other steering type in the options."),
		new LoadingTip("Menu music and track music can be switched off on their own.")
	};
	
	// static so that it lasts across the scene change to the loader
	private static string loadString = string.Empty;
	
	/// <summary>
	/// The HD art is about twice the LD size, so it needs a screen whose larger side has 1280px.
	/// </summary>
	public static bool IsHD {
		get { return Mathf.Max(Screen.width, Screen.height) >= 1280; }
	}
	
	public static void setLoadString(string level) {
		loadString = level;
	}
	
	public static string getLoadString() {
		return loadString;
	}
}
