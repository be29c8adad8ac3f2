// Stand-ins for Unity's Application, Screen, Input, Debug, GUI, Random and Mathf (not Unity
// itself). The platform is Android, the phone the game targets; the screen is 480x800; input is
// what the host feeds for the current frame.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>The save folder, set by the host.</summary>
		public static string persistentDataPath { get; set; } = "save";
		/// <summary>The program's own folder, which holds Resources/.</summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static void LoadLevel(string name) { Engine.loads.Add((name, false)); }
		public static void LoadLevelAdditive(string name) { Engine.loads.Add((name, true)); }
		public static void Quit() { Engine.Quit = true; }
	}

	public static class Screen
	{
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape, Menu }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touch.HasValue ? 1 : 0; } }
		public static Touch GetTouch(int index) { return Engine.touch.Value; }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return new Vector3(0, 0, 0); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		/// <summary>max is exclusive; max at or below min gives min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	public static class Mathf
	{
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float value) { return Math.Abs(value); }
	}
}
