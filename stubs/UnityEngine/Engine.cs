// Stand-in for the Unity engine, which cannot run here: time, input, saved settings, level loading and
// the one frame step that the host's part runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>The host's part of the engine: the running scene, one frame step and the end of a scene.</summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static float frameTime = 0.05f;
		static List<Routine> routines = new List<Routine>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float wakeAt;
		}

		/// <summary>Advances time, calls Start on new behaviours, Update and OnGUI on the others, then
		/// resumes the coroutines whose wait is over; the input given for this frame is then spent.</summary>
		public static void Step() {
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach(MonoBehaviour b in Live(false)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach(MonoBehaviour b in Live(true)) Call(b, "Update");
			foreach(MonoBehaviour b in Live(true)) Call(b, "OnGUI");
			routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
			foreach(Routine r in routines.ToArray()) {
				if(Time.time >= r.wakeAt) Run(r);
			}
			AsyncOperation load = Application.loading;
			if(load != null && (load.progress = Mathf.Clamp01(load.progress + 0.25f)) == 1) {
				load.isDone = true;
				Application.loading = null;
				Application.loadedLevelName = load.level;
			}
			Input.touches = new Touch[0];
			Input.keyUp = null;
		}

		/// <summary>Ends the running scene, as a level load does.</summary>
		public static void Clear() {
			objects.Clear();
			routines.Clear();
			Application.loading = null;
		}

		internal static void Run(Routine r) {
			routines.Remove(r);
			if(!r.body.MoveNext()) return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.wakeAt = Time.time + (wait != null ? wait.seconds : 0);
			routines.Add(r);
		}

		static IEnumerable<MonoBehaviour> Live(bool started) {
			foreach(GameObject g in objects.ToArray()) {
				foreach(Component c in g.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if(b != null && b.enabled && b.started == started && objects.Contains(g)) yield return b;
				}
			}
		}

		static void Call(MonoBehaviour b, string method) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame {}

	public class AsyncOperation {
		public float progress;
		public bool isDone;
		internal string level;
	}

	/// <summary>Nothing is really opened, loaded or quit: the host's part takes what was asked.</summary>
	public static class Application {
		public static string loadedLevelName, openedURL;
		public static bool quit;
		internal static AsyncOperation loading;

		public static void LoadLevel(string name) { loadedLevelName = name; }
		public static AsyncOperation LoadLevelAsync(string name) {
			return loading = new AsyncOperation { level = name };
		}
		public static void OpenURL(string url) { openedURL = url; }
		public static void Quit() { quit = true; }
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Time {
		public static float timeScale = 1, deltaTime, time;
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	/// <summary>Kept in memory; the host's part seeds and reads it.</summary>
	public static class PlayerPrefs {
		public static readonly Dictionary<string, object> saved = new Dictionary<string, object>();

		public static bool HasKey(string key) { return saved.ContainsKey(key); }
		public static int GetInt(string key) {
			object value;
			return saved.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}
		public static void SetInt(string key, int value) { saved[key] = value; }
		public static void SetFloat(string key, float value) { saved[key] = value; }
	}

	public enum TouchPhase { Began, Ended }
	public enum KeyCode { Escape }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Set by the host's part for one frame; the mouse follows the first touch, as on a device.</summary>
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static KeyCode? keyUp;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButtonDown(int button) {
			return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
		}
		public static Vector3 mousePosition {
			get { return touches.Length > 0 ? new Vector3(touches[0].position.x, touches[0].position.y, 0) : new Vector3(); }
		}
		public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
	}
}
