// The stand-in engine's frame loop (not Unity itself): it holds the live objects and scripts,
// runs Start for scripts not yet started and Update for every live script on an active object,
// then applies the scene loads asked for during the frame. The host builds each scene and feeds
// the input of each frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static readonly List<(string name, bool additive)> loads = new List<(string, bool)>();
		internal static int spriteCount;

		/// <summary>Builds the named scene from its scripts; set by the host.</summary>
		public static Action<string> BuildScene;
		/// <summary>The scene last loaded with LoadLevel.</summary>
		public static string Scene { get; private set; }
		public static bool Quit { get; internal set; }
		public static int FrameCount { get; private set; }
		/// <summary>The touch of the current frame, or none.</summary>
		public static Touch? touch;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		/// <summary>Names of the clips played, in order; the host may clear it.</summary>
		public static readonly List<string> Played = new List<string>();

		/// <summary>Empties the scene, as at program start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
			scripts.Clear();
			loads.Clear();
			Played.Clear();
			keys.Clear();
			touch = null;
			spriteCount = 0;
			Quit = false;
			Scene = null;
		}

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static void RunFrame()
		{
			scripts.RemoveAll(s => !s.Alive);
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (!script.started && script.Alive && script.gameObject.activeInHierarchy)
				{
					script.started = true;
					Call(script, "Start");
				}
			}
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (script.started && script.Alive && script.gameObject.activeInHierarchy) Call(script, "Update");
			}
			FrameCount++;
			ApplyLoads();
		}

		/// <summary>LoadLevel destroys every object not kept by DontDestroyOnLoad, then builds the scene; an additive load only builds it.</summary>
		internal static void ApplyLoads()
		{
			var pending = loads.ToArray();
			loads.Clear();
			foreach (var load in pending)
			{
				if (!load.additive)
				{
					foreach (GameObject go in objects.ToArray())
					{
						if (!go.kept && go.transform.parent == null) Object.Destroy(go);
					}
					spriteCount = 0;
					Scene = load.name;
				}
				BuildScene(load.name);
			}
		}

		/// <summary>An exception thrown by a script is written to standard error, as Unity logs it, and the frame goes on.</summary>
		internal static void Call(MonoBehaviour script, string method)
		{
			MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (info == null) return;
			try
			{
				info.Invoke(script, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
