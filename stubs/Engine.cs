// Plain stand-in for the Unity engine: objects, components, transforms, box physics, scenes and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
	public string name;
	
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
		GameObject copy = Copy(original, null);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}
	
	/// <summary>
	/// Components are copied field by field with MemberwiseClone, so a field that points at an
	/// object or an array still points at the original's. Unity's Instantiate points references
	/// inside the copied hierarchy at the copies.
	/// </summary>
	static GameObject Copy(GameObject original, Transform parent) {
		GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
		copy.tag = original.tag;
		copy.SetActive(original.activeSelf);
		copy.transform.parent = parent;
		copy.transform.localPosition = original.transform.localPosition;
		copy.transform.localRotation = original.transform.localRotation;
		copy.transform.localScale = original.transform.localScale;
		foreach (Component c in original.components) {
			Component clone = (Component)c.MemberwiseClone();
			clone.gameObject = copy;
			copy.components.Add(clone);
		}
		foreach (Transform child in original.transform.children)
			Copy(child.gameObject, copy.transform);
		return copy;
	}
	
	public static void Destroy(GameObject obj) {
		PlayerLoop.destroyed.Add(obj);
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform { get; private set; }
	internal List<Component> components = new List<Component>();
	private bool active = true;
	
	public GameObject(string name) {
		this.name = name;
		transform = new Transform { gameObject = this };
		PlayerLoop.objects.Add(this);
	}
	
	public bool activeSelf { get { return active; } }
	
	public bool activeInHierarchy {
		get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
	}
	
	public void SetActive(bool value) {
		active = value;
	}
	
	public T GetComponent<T>() {
		return components.OfType<T>().FirstOrDefault();
	}
	
	public T[] GetComponents<T>() {
		return components.OfType<T>().ToArray();
	}
	
	public T AddComponent<T>() where T : Component, new() {
		T c = new T { gameObject = this };
		if (c is Transform t) transform = t;
		else components.Add(c);
		return c;
	}
	
	public static GameObject Find(string name) {
		return PlayerLoop.objects.Find(g => g.name == name && g.activeInHierarchy);
	}
	
	public static GameObject[] FindGameObjectsWithTag(string tag) {
		return PlayerLoop.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public string tag { get { return gameObject.tag; } }
	
	public T GetComponent<T>() {
		return gameObject.GetComponent<T>();
	}
}

public class Behaviour : Component {
}

public class MonoBehaviour : Behaviour {
	public void StartCoroutine(string methodName) {
		PlayerLoop.Routine r = new PlayerLoop.Routine { owner = this };
		r.routine = (IEnumerator)PlayerLoop.Method(GetType(), methodName).Invoke(this, null);
		PlayerLoop.coroutines.Add(r);
		PlayerLoop.Resume(r);
	}
}

public class WaitForSeconds {
	internal float seconds;
	
	public WaitForSeconds(float seconds) {
		this.seconds = seconds;
	}
}

public class Transform : Component {
	private Transform parentTransform;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1, 1, 1);
	
	public Transform parent {
		get { return parentTransform; }
		set {
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			position = p;
			rotation = r;
		}
	}
	
	public Vector3 position {
		get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
		set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
	}
	
	public Quaternion rotation {
		get { return parent == null ? localRotation : parent.rotation * localRotation; }
		set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
	}
	
	public Vector3 forward { get { return rotation * Vector3.forward; } }
	
	public Transform FindChild(string name) {
		return children.Find(c => c.gameObject.name == name);
	}
}

public class RectTransform : Transform {
}

public class Rigidbody : Component {
	public Vector3 velocity;
	private Vector3 spin;
	
	public Vector3 position {
		get { return transform.position; }
		set { transform.position = value; }
	}
	
	public void AddTorque(Vector3 torque) {
		spin += torque;
	}
	
	/// <summary>
	/// There is no gravity, drag or push between solid bodies. In Unity a Rigidbody falls under
	/// gravity by default and is pushed apart from colliders it hits.
	/// </summary>
	internal void Step() {
		position += velocity * Time.deltaTime;
		Vector3 turn = spin * Time.deltaTime;
		transform.rotation = Quaternion.Euler(turn.x, turn.y, turn.z) * transform.rotation;
	}
}

public class Collider : Component {
	public bool isTrigger;
	public Vector3 size = new Vector3(1, 1, 1);
	
	/// <summary>
	/// Boxes are axis-aligned at world positions, ignoring rotation and scale. Unity's box collider
	/// turns and scales with its transform.
	/// </summary>
	internal bool Overlaps(Collider other) {
		Vector3 d = transform.position - other.transform.position;
		return Mathf.Abs(d.x) * 2 < size.x + other.size.x && Mathf.Abs(d.y) * 2 < size.y + other.size.y && Mathf.Abs(d.z) * 2 < size.z + other.size.z;
	}
}

public class Collision {
	public GameObject gameObject;
}

public static class Application {
	public static int loadedLevel { get; internal set; }
	
	/// <summary>
	/// An unknown name gives -1, which cancels any load already set this frame. Unity logs an error
	/// instead.
	/// </summary>
	public static void LoadLevel(string name) {
		LoadLevel(Array.FindIndex(PlayerLoop.scenes, s => s.name == name));
	}
	
	public static void LoadLevel(int index) {
		PlayerLoop.load = index;
	}
	
	/// <summary>
	/// Only logs the address, while Unity opens it.
	/// </summary>
	public static void OpenURL(string url) {
		Debug.Log("Open URL " + url);
	}
}

// The host's side: the scenes in build order, the live objects, and one frame of 0.02 s of game time.
public static class PlayerLoop {
	internal class Routine {
		public MonoBehaviour owner;
		public IEnumerator routine;
		public double until;
	}
	
	public static (string name, Action create)[] scenes;
	public static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<GameObject> destroyed = new List<GameObject>();
	internal static readonly List<Routine> coroutines = new List<Routine>();
	internal static int load = -1;
	private static double time;
	private static readonly HashSet<Component> awoken = new HashSet<Component>();
	private static readonly HashSet<Component> started = new HashSet<Component>();
	private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
	private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	
	// Returns true when the frame ended with a scene load.
	public static bool Frame() {
		Time.frameCount++;
		Time.deltaTime = 0.02f * Time.timeScale;
		time += Time.deltaTime;
		// A copy made by Instantiate gets its Awake here, on the next frame. Unity calls Awake
		// inside Instantiate.
		foreach (MonoBehaviour b in Live<MonoBehaviour>())
			if (b.gameObject.activeInHierarchy && awoken.Add(b)) Send(b, "Awake");
		List<MonoBehaviour> scripts = Live<MonoBehaviour>();
		foreach (MonoBehaviour b in scripts)
			if (b.gameObject.activeInHierarchy && started.Add(b)) Send(b, "Start");
		// Update and coroutines run before FixedUpdate and physics, and FixedUpdate runs once per
		// 0.02 s frame. Unity runs FixedUpdate and physics first, on their own fixed step.
		foreach (MonoBehaviour b in scripts) Send(b, "Update");
		foreach (Routine r in coroutines.ToArray()) {
			if (!objects.Contains(r.owner.gameObject)) coroutines.Remove(r);
			else if (r.owner.gameObject.activeInHierarchy && time >= r.until) Resume(r);
		}
		foreach (MonoBehaviour b in scripts) Send(b, "OnGUI");
		if (Time.timeScale > 0) {
			foreach (MonoBehaviour b in scripts) Send(b, "FixedUpdate");
			Physics();
		}
		destroyed.ForEach(Remove);
		destroyed.Clear();
		if (load < 0) return false;
		objects.Clear();
		awoken.Clear();
		started.Clear();
		coroutines.Clear();
		touching.Clear();
		Application.loadedLevel = load;
		load = -1;
		scenes[Application.loadedLevel].create();
		return true;
	}
	
	static void Physics() {
		foreach (Rigidbody body in Live<Rigidbody>()) body.Step();
		List<Collider> colliders = Live<Collider>();
		HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < colliders.Count; i++) {
			for (int j = i + 1; j < colliders.Count; j++) {
				Collider a = colliders[i], b = colliders[j];
				if (Root(a.transform) == Root(b.transform) || !a.Overlaps(b)) continue;
				now.Add((a, b));
				bool enter = !touching.Contains((a, b));
				if (a.isTrigger || b.isTrigger) {
					if (enter) {
						SendAll(a, "OnTriggerEnter", b);
						SendAll(b, "OnTriggerEnter", a);
					}
					SendAll(a, "OnTriggerStay", b);
					SendAll(b, "OnTriggerStay", a);
				} else if (enter) {
					SendAll(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
					SendAll(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
				}
			}
		}
		touching = now;
	}
	
	static Transform Root(Transform t) {
		return t.parent == null ? t : Root(t.parent);
	}
	
	static List<T> Live<T>() {
		return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();
	}
	
	static void Remove(GameObject g) {
		objects.Remove(g);
		foreach (Transform child in g.transform.children) Remove(child.gameObject);
	}
	
	internal static void Resume(Routine r) {
		if (!r.routine.MoveNext()) coroutines.Remove(r);
		else r.until = time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
	}
	
	static void SendAll(Collider to, string message, object arg) {
		foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) Send(b, message, arg);
	}
	
	static void Send(MonoBehaviour b, string message, object arg = null) {
		MethodInfo m = Method(b.GetType(), message);
		if (m == null || !b.gameObject.activeInHierarchy) return;
		try {
			m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
		} catch (TargetInvocationException e) {
			Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
	}
	
	internal static MethodInfo Method(Type type, string name) {
		if (!methods.TryGetValue((type, name), out MethodInfo m))
			methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return m;
	}
}

}
