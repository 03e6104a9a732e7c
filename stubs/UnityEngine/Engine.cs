// Stand-in for the Unity engine (not Unity itself): the frame loop, time, coroutines and input.
// Engine is the host's part: the start calls Frame once a frame and Reset for a new scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroys = new List<GameObject>();
		private static List<(IEnumerator routine, int frame, float time)> coroutines = new List<(IEnumerator, int, float)>();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		private static int frame;

		public static bool isBusy
		{
			get { return coroutines.Count > 0; }
		}

		public static void Reset()
		{
			foreach (GameObject obj in objects)
				obj.destroyed = true;
			objects.Clear();
			destroys.Clear();
			coroutines.Clear();
			frame = 0;
			Time.time = 0;
			Input.mousePosition = Vector3.zero;
			Input.mouseHeld = Input.mouseWasHeld = false;
			Application.isQuitting = false;
		}

		// One frame: time, Start and Update, due coroutines, then the frame's destroys.
		public static void Frame()
		{
			frame++;
			Time.time = frame * Time.deltaTime;
			List<MonoBehaviour> behaviours = objects.SelectMany(obj => obj.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
					continue;
				if (!behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
				Send(behaviour, "Update");
			}
			List<(IEnumerator routine, int frame, float time)> waiting = coroutines;
			coroutines = new List<(IEnumerator, int, float)>();
			foreach (var coroutine in waiting)
			{
				if (frame >= coroutine.frame && Time.time >= coroutine.time)
					Resume(coroutine.routine);
				else
					coroutines.Add(coroutine);
			}
			foreach (GameObject obj in destroys)
			{
				obj.transform.parent = null;
				Kill(obj.transform);
			}
			destroys.Clear();
			objects.RemoveAll(obj => obj.destroyed);
			Input.mouseWasHeld = Input.mouseHeld;
			Input.keysDown.Clear();
		}

		// Runs a coroutine up to its next yield and schedules it: null is next frame, WaitForSeconds game time.
		internal static void Resume(IEnumerator routine)
		{
			if (!routine.MoveNext())
				return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			coroutines.Add((routine, frame + 1, wait == null ? 0 : Time.time + wait.seconds));
		}

		private static void Kill(Transform transform)
		{
			transform.gameObject.destroyed = true;
			foreach (Transform child in transform.children)
				Kill(child);
		}

		private static void Send(MonoBehaviour behaviour, string message)
		{
			(Type, string) key = (behaviour.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
			{
				method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[key] = method;
			}
			method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 60f;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("log: " + message);
		}
	}

	public enum KeyCode
	{
		Escape
	}

	// The host sets the mouse position and whether button 0 is held, and presses keys for one frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		internal static bool mouseWasHeld;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseHeld && !mouseWasHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !mouseHeld && mouseWasHeld;
		}
	}
}
