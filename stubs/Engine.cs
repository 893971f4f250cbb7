// Stand-in for the Unity player's loop, which a host (the example, the tests) drives: it keeps the
// scene's objects, runs frames in simulated time, calls the scripts' messages by name, steps their
// coroutines, loads levels through the host's scene builder, and holds the input, the GUI and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Makes the objects of the named scene.</summary>
		public static Action<string> buildScene;
		public static readonly List<Control> controls = new List<Control>();
		public static readonly List<string> log = new List<string>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static string nextLevel, click, keyDown, keyHeld;
		internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		static int frame;

		internal class Routine
		{
			readonly IEnumerator routine;
			int frameYielded;
			float wakeTime;

			public Routine(IEnumerator routine) => this.routine = routine;

			public bool Due => frame > frameYielded && Time.time >= wakeTime;

			/// <summary>Runs the coroutine to its next yield; false once it has ended or thrown.</summary>
			public bool Step()
			{
				try
				{
					if (!routine.MoveNext()) return false;
				}
				catch (Exception e)
				{
					LogException(e);
					return false;
				}
				frameYielded = frame;
				wakeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				return true;
			}
		}

		public static void Log(string line) => log.Add(line);

		static void LogException(Exception e)
		{
			e = e is TargetInvocationException ? e.InnerException : e;
			Log("exception: " + e.GetType().Name + ": " + e.Message);
		}

		/// <summary>Starts afresh at time 0 with the named scene.</summary>
		public static void Start(string scene)
		{
			Time.time = 0;
			frame = 0;
			click = keyDown = keyHeld = null;
			typed.Clear();
			log.Clear();
			controls.Clear();
			Load(scene);
		}

		static void Load(string scene)
		{
			objects.Clear();
			Application.loadedLevelName = scene;
			Log("load: " + scene);
			buildScene(scene);
		}

		public static void Click(string text) => click = text;

		public static void Type(string control, string text) => typed[control] = text;

		public static void Key(string key, string held = null)
		{
			keyDown = key;
			keyHeld = held;
		}

		static List<MonoBehaviour> Behaviours() =>
			objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		static object Call(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return method?.Invoke(behaviour, args);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		/// <summary>One frame: Start for new scripts, Update, due coroutines, OnGUI, then a level load.</summary>
		public static void Frame()
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "OnApplicationFocus", true);
				if (Call(behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
			}
			foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "Update");
			foreach (MonoBehaviour behaviour in Behaviours())
				foreach (Routine routine in behaviour.routines.Where(r => r.Due).ToList())
					if (!routine.Step()) behaviour.routines.Remove(routine);
			controls.Clear();
			foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "OnGUI");
			if (click != null) Log("no button: " + click);
			foreach (string name in typed.Keys) Log("no field: " + name);
			click = keyDown = keyHeld = null;
			typed.Clear();
			frame++;
			Time.time += Time.deltaTime;
			string level = nextLevel;
			nextLevel = null;
			if (level != null) Load(level);
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds; Time.time < end;) Frame();
		}
	}
}
