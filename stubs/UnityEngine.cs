// Stand-in for the Unity engine's scripting API (UnityEngine), not a game engine: only the members that
// the scripts and the example use, each doing the plain thing. Nothing is rendered, no physics or sound
// runs; time is simulated by Engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public class Object { }

	public class GameObject : Object
	{
		public string name;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value) => active = value;
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 forward = new Vector3(0, 0, 1);
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		/// <summary>
		/// LookAt only sets forward, unlike Unity, which rotates the transform toward the target.
		/// </summary>
		public void LookAt(Transform target) => forward = (target.position - position).normalized;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Routine running = new Engine.Routine(routine);
			if (running.Step()) routines.Add(running);
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// A new Rigidbody starts kinematic here, unlike Unity, where a new Rigidbody is not
		/// kinematic.
		/// </summary>
		public bool isKinematic = true;
		public bool sleeping = true;

		public void WakeUp() => sleeping = false;
	}

	public class AudioClip : Object
	{
		public string name;
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Plays nothing: Play logs the clip and isPlaying stays true for the clip's length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float playingUntil = -1;

		public bool isPlaying => Time.time < playingUntil;

		public void Play()
		{
			Engine.Log("play: " + clip?.name);
			playingUntil = Time.time + (clip?.length ?? 0);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Each read makes a new Camera with no game object, unlike Unity, which returns the
		/// scene's camera tagged MainCamera.
		/// </summary>
		public static Camera main => new Camera();
		public float aspect => (float)Screen.width / Screen.height;
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text) => this.text = text;
	}

	public static class Resources
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string file = Path.Combine(folder, path + ".txt");
			// Load only reads text files named path plus ".txt" and returns them as TextAssets,
			// unlike Unity, which loads any asset type stored under Resources.
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
			: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) => Engine.nextLevel = name;

		public static void OpenURL(string url) => Engine.Log("open: " + url);
	}

	public static class SystemInfo
	{
		public static readonly string deviceUniqueIdentifier = File.Exists("/etc/machine-id")
			? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log("log: " + message);

		public static void LogError(object message) => Engine.Log("error: " + message);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// The result never reaches max, unlike Unity's float Range, which can return max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Input
	{
		public static bool GetKeyDown(string key) => Engine.keyDown == key;

		public static bool GetKey(string key) => Engine.keyDown == key || Engine.keyHeld == key;
	}

	/// <summary>Kept in a plain file of key=value lines, written on every Set and on Save.</summary>
	public static class PlayerPrefs
	{
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		public static string path
		{
			get => file;
			set { file = value; prefs = null; }
		}

		static Dictionary<string, string> Prefs()
		{
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('=')))
					prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			return prefs;
		}

		public static string GetString(string key, string defaultValue = "") =>
			Prefs().TryGetValue(key, out string value) ? value : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) =>
			int.TryParse(GetString(key, null), out int value) ? value : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0) =>
			float.TryParse(GetString(key, null), System.Globalization.CultureInfo.InvariantCulture, out float value) ? value : defaultValue;

		public static void SetString(string key, string value)
		{
			Prefs()[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void Save() => File.WriteAllLines(file, Prefs().Select(p => p.Key + "=" + p.Value));
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
	}

	/// <summary>A real HTTP GET, or a POST of the form's fields, done at once when it is made.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public readonly string text = "";
		public readonly string error;

		public WWW(string url, WWWForm form = null)
		{
			try
			{
				HttpResponseMessage response = form == null ? client.GetAsync(url).Result
					: client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * MathF.PI / 360;
			Vector3 v = axis.normalized * MathF.Sin(half);
			return new Quaternion { x = v.x, y = v.y, z = v.z, w = MathF.Cos(half) };
		}
	}

	public struct Matrix4x4
	{
		public Vector3 position, scale;
		public Quaternion rotation;

		/// <summary>
		/// TRS only stores its three arguments, unlike Unity, which builds the 4x4 transform
		/// matrix.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) =>
			new Matrix4x4 { position = position, rotation = rotation, scale = scale };
	}
}
