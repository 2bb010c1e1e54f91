using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and game for each test: the example's W1Level1 as the phone starts it, and small
/// scenes of a test's own.
/// </summary>
static class Game
{
	/// <summary>Clears the engine and the game's static state, as a new process would have it.</summary>
	public static void Reset()
	{
		Engine.Reset();
		Engine.Quiet = true;
		Screen.width = 1920;
		Screen.height = 1080;
		UnityEngine.Random.InitState(1);
		foreach (Type t in typeof(GameManager).Assembly.GetTypes())
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, null);
	}

	/// <summary>Starts the example as the phone's launch number `launch`, and runs it a while.</summary>
	public static GameManager Launch(int launch = 2, float seconds = 2)
	{
		Reset();
		PlayerPrefs.SetInt("GameLaunches", launch - 1);
		Program.Start();
		Engine.Run(seconds);
		return GameManager.Instance;
	}

	/// <summary>Loads a scene of the test's own; the GameManager root stays, as in any level.</summary>
	public static void Level(string name, Action build)
	{
		Engine.Scenes.Add(new KeyValuePair<string, Action>(name, build));
		SceneManager.LoadSceneAsync(name);
		Engine.Step();
	}

	public static bool Printed(string line)
	{
		return Engine.Printed.Contains(line);
	}
}
