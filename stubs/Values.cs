// Plain stand-in for the Unity engine: vectors, rotations, time, input, log, random numbers, saved values, sound, sprites and UI.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;
	
	public Vector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}
	
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	
	public static float Distance(Vector3 a, Vector3 b) {
		Vector3 d = a - b;
		return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
	}
}

public struct Quaternion {
	private N.Quaternion q;
	private const double Rad = Math.PI / 180;
	internal static readonly Quaternion identity = new Quaternion { q = N.Quaternion.Identity };
	
	// z first, then x, then y, as the engine turns.
	public static Quaternion Euler(float x, float y, float z) {
		return new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll((float)(y * Rad), (float)(x * Rad), (float)(z * Rad)) };
	}
	
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		return new Quaternion { q = N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)) };
	}
	
	internal static Quaternion Inverse(Quaternion r) {
		return new Quaternion { q = N.Quaternion.Inverse(r.q) };
	}
	
	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion { q = a.q * b.q };
	}
	
	public static Vector3 operator *(Quaternion r, Vector3 v) {
		N.Vector3 p = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
		return new Vector3(p.X, p.Y, p.Z);
	}
	
	public Vector3 eulerAngles {
		get {
			double x = q.X, y = q.Y, z = q.Z, w = q.W;
			return new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
				Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
				Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		}
	}
	
	static float Degrees(double radians) {
		return (float)((radians / Rad + 360) % 360);
	}
}

public static class Time {
	public static float deltaTime;
	public static float timeScale = 1;
	public static int frameCount;
}

public static class Input {
	public static Vector3 acceleration;
}

public static class Debug {
	public static void Log(object message) {
		Console.WriteLine(message);
	}
	
	public static void LogError(object message) {
		Console.WriteLine(message);
	}
}

public static class Random {
	private static System.Random random = new System.Random();
	
	public static void InitState(int seed) {
		random = new System.Random(seed);
	}
	
	public static int Range(int min, int max) {
		return random.Next(min, max);
	}
	
	/// <summary>
	/// NextDouble never returns 1, so max is never returned, unlike Unity, whose float Range can
	/// return max.
	/// </summary>
	public static float Range(float min, float max) {
		return min + (float)random.NextDouble() * (max - min);
	}
}

public static class Mathf {
	public static float Abs(float f) { return Math.Abs(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
}

// Held in memory for the run.
public static class PlayerPrefs {
	private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
	
	public static int GetInt(string key, int defaultValue = 0) {
		return values.TryGetValue(key, out int value) ? value : defaultValue;
	}
	
	public static void SetInt(string key, int value) {
		values[key] = value;
	}
	
	public static bool HasKey(string key) {
		return values.ContainsKey(key);
	}
	
	public static void DeleteAll() {
		values.Clear();
	}
}

public class AudioSource : Behaviour {
	public float pitch = 1;
	public string state { get; private set; } = "stopped";
	
	public void Play() { state = "playing"; }
	public void Pause() { if (state == "playing") state = "paused"; }
	public void UnPause() { if (state == "paused") state = "playing"; }
	public void Stop() { state = "stopped"; }
}

public class Sprite : Object {
}

}

namespace UnityEngine.UI {

public class Text : Behaviour {
	public string text = "";
}

public class Image : Behaviour {
	public Sprite sprite;
}

}
