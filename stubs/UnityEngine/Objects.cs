// Stand-in for the Unity engine, which cannot run here: the scene objects and components that the
// game's scripts call, each doing its small real work.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>Takes a GameObject out of the running scene.</summary>
		public static void Destroy(Object obj) {
			Engine.objects.Remove(obj as GameObject);
		}
	}

	/// <summary>Joins the running scene when it is made.</summary>
	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component {
			return (T)components.Find(c => c is T);
		}
		public static GameObject Find(string name) {
			return Engine.objects.Find(g => g.name == name);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position, localScale;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>Runs the routine up to its first yield; the frame step resumes it.</summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.Run(new Engine.Routine { owner = this, body = routine });
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class GUIText : Behaviour {
		public string text;
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Rect pixelInset;

		/// <summary>The textures of these scenes are placed by their pixel inset alone (position and scale 0).</summary>
		public bool HitTest(Vector2 screenPosition) {
			return pixelInset.Contains(screenPosition);
		}
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class HideInInspector : Attribute {}
}
