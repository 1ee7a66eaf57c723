// Stand-in for the Unity engine, which cannot run here: the vectors, rects and maths that the game's
// scripts call.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

#pragma warning disable 660, 661
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		/// <summary>Moves at most maxDistanceDelta toward target and stops exactly on it.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
			float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
			if(distance <= maxDistanceDelta) return target;
			float t = maxDistanceDelta / distance;
			return new Vector3(current.x + dx * t, current.y + dy * t, current.z + dz * t);
		}
	}
#pragma warning restore 660, 661

	/// <summary>Measured from the bottom-left; contains its left and bottom edges, not its right and top.</summary>
	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		public bool Contains(Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public static class Mathf {
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int Max(int a, int b) { return a > b ? a : b; }
	}

	public static class Random {
		static System.Random generator = new System.Random();
		/// <summary>The max is left out.</summary>
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}
}
