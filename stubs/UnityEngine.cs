// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): not the
// engine, only the members the game's scripts call, each doing the plain thing, plus what the host
// in example/ needs to play the engine's part (the scene's objects, input, the level to load).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
	}

	public class GameObject : Object {
		/// <summary>Every object of the loaded scene, in the order it was made.</summary>
		public static List<GameObject> all = new List<GameObject>();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf = true;
		List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component component in components) {
				if (component is T found) { return found; }
			}
			return default;
		}

		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
		public void SetActive(bool value) => activeSelf = value;

		/// <summary>An active object by name, or by a path from it such as "HUD/Canvas/PickaxeImage".</summary>
		public static GameObject Find(string name) {
			string[] path = name.Split('/', 2);
			GameObject found = all.Find(o => o.activeSelf && o.name == path[0]);
			return path.Length == 1 || found == null ? found : found.transform.Find(path[1])?.gameObject;
		}

		public static GameObject FindGameObjectWithTag(string tag) => all.Find(o => o.activeSelf && o.tag == tag);

		/// <summary>Calls the method, public or not, on each script of the object that has it.</summary>
		public void SendMessage(string methodName, object value = null) {
			for (int i = 0; i < components.Count; i++) {
				if (!(components[i] is MonoBehaviour script)) { continue; }
				MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
					method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component {
		public Vector3 position, eulerAngles;
		List<Transform> children = new List<Transform>();

		public void SetParent(Transform parent) => parent.children.Add(this);

		/// <summary>A child by name, or by a path of names.</summary>
		public Transform Find(string name) {
			Transform found = this;
			foreach (string part in name.Split('/')) {
				found = found.children.Find(c => c.gameObject.name == part);
				if (found == null) { return null; }
			}
			return found;
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0, 0, 0);
		public static Color clear => new Color(0, 0, 0, 0);

		public static Color Lerp(Color from, Color to, float t) {
			t = Math.Clamp(t, 0, 1);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		/// <summary>Halves round to the even number, as in the engine.</summary>
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
	}

	public static class Random {
		static System.Random random = new System.Random();
		/// <summary>min included, max excluded.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>min and max included.</summary>
		public static float Range(float min, float max) => min + (max - min) * random.Next(int.MaxValue) / (int.MaxValue - 1f);
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => ints[key] = value;
		public static bool HasKey(string key) => ints.ContainsKey(key);
	}

	public static class Application {
		/// <summary>A folder on this machine; tests point it at a temporary one.</summary>
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BlockGame")).FullName;
		/// <summary>The scene asked for, which the host loads once the script's call has returned.</summary>
		public static string levelToLoad;
		public static void LoadLevel(string name) => levelToLoad = name;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	/// <summary>Set by the host: the pointer in screen pixels and the left button.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool buttonHeld, buttonDown, buttonUp;
		public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	public class Camera : Component {
		public float orthographicSize = 5;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		/// <summary>An orthographic view centred on the camera, looking along +z; z is the distance in front of it.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 point) {
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (point.x - Screen.width / 2f) * unitsPerPixel, centre.y + (point.y - Screen.height / 2f) * unitsPerPixel, centre.z + point.z);
		}
	}

	public class Sprite : Object { }

	public static class Resources {
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The game's art is missing: one blank placeholder a path, named after it.</summary>
		public static T Load<T>(string path) where T : Object, new() {
			if (!loaded.ContainsKey(path)) { loaded[path] = new T { name = path }; }
			return (T)loaded[path];
		}
	}

	public class Animator : Component {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	public class Collider2D : Component { }
	public class BoxCollider2D : Collider2D { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class ParticleSystem : Component {
		public Color startColor;
		/// <summary>How many particles were emitted.</summary>
		public int particleCount;
		public void Emit(int count) => particleCount += count;
	}
}

namespace UnityEngine.UI {
	public class Image : Component {
		public Sprite sprite;
	}

	public class Text : Component {
		public string text;
		public Color color;
	}
}

namespace UnityEngine.SceneManagement {
	public class SceneManager { }
}
