using UnityEngine;

/// <summary>
/// Sits on the menu's MusicNode beside the AudioSource with the menu music, and plays or stops it to
/// match the "settings_sound_music_menu" setting whenever initCheck is set.
/// </summary>
public class ContinuousMusicController : MonoBehaviour {
	public bool initCheck = true;
	
	void Update() {
		if(initCheck) {
			AudioSource music = GetComponent<AudioSource>();
			if(PlayerPrefs.GetInt("settings_sound_music_menu") == 1) {
				if(!music.isPlaying) music.Play();
			} else {
				music.Stop();
			}
			initCheck = false;
		}
	}
}
