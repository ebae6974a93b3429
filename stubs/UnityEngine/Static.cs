// Plain stand-in for the Unity engine (UnityEngine): Time, Random, Input, Debug, Application and PlayerPrefs,
// backed by the host loop in Engine.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random(Engine.DefaultSeed);
		public static int seed { set { generator = new System.Random(value); } }

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : min + generator.Next(max - min); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message + "");
			Console.Error.WriteLine("Error: " + message);
		}
		public static void LogException(Exception e) { LogError(e); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void LoadLevel(string name) { Engine.pendingLevel = Engine.scenes.FindIndex(s => s.Key == name); }

		/// <summary>Records and prints the address; opens nothing.</summary>
		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
			Console.WriteLine("OpenURL " + url);
		}

		/// <summary>Records and prints the request.</summary>
		public static void Quit()
		{
			Engine.QuitCalled = true;
			Console.WriteLine("Quit");
		}
	}

	/// <summary>Keeps values in memory for the run.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void Save() { }
	}
}
