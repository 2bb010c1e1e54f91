// The host's part, as Unity's player on a phone: it lists the build's scenes, loads the first one,
// runs the frames and feeds the touch screen from typed commands, one a line. After each command it
// prints one line of what the screen shows. Player prefs are kept in a file in the working folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	const string Help = "commands: tap, hold SECONDS, click NAME, wait SECONDS, quit";

	public static void Main(string[] args)
	{
		Engine.UsePrefsFile("player.prefs");
		Start();
		Console.WriteLine(Help);
		Console.WriteLine(Describe());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;

			float seconds;
			float.TryParse(words.Length > 1 ? words[1] : "0", NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
			switch (words[0])
			{
			case "tap":
				Tap(new Vector2(W1Level1.Width / 2, W1Level1.Height / 2));
				break;
			case "hold":
				Engine.Press(new Vector2(W1Level1.Width / 2, W1Level1.Height / 2));
				Engine.Run(seconds);
				Engine.Release();
				Engine.Step();
				break;
			case "click":
				if (!Click(words.Length > 1 ? words[1] : ""))
					Console.WriteLine("nothing named " + (words.Length > 1 ? words[1] : "") + " on the screen");
				break;
			case "wait":
				Engine.Run(seconds);
				break;
			case "quit":
				// Android pauses the application when it is left; the device then keeps the prefs.
				Engine.Pause(true);
				PlayerPrefs.Save();
				return;
			default:
				Console.WriteLine(Help);
				continue;
			}
			Console.WriteLine(Describe());
		}
	}

	/// <summary>Starts as the phone does: the build's scenes, then the first one.</summary>
	public static void Start()
	{
		Screen.width = (int)W1Level1.Width;
		Screen.height = (int)W1Level1.Height;
		Engine.Scenes.Add(new KeyValuePair<string, Action>("W1Level1", W1Level1.Build));
		SceneManager.LoadSceneAsync("W1Level1");
		Engine.Step();
	}

	/// <summary>A finger goes down at the point for one frame and lifts.</summary>
	public static void Tap(Vector2 point)
	{
		Engine.Press(point);
		Engine.Step();
		Engine.Release();
		Engine.Step();
	}

	/// <summary>Taps the active Button or Toggle whose object has the name.</summary>
	public static bool Click(string name)
	{
		foreach (Selectable s in Object.FindObjectsOfType<Selectable>())
		{
			if (s.name == name)
			{
				Tap(((RectTransform)s.transform).anchoredPosition);
				return true;
			}
		}
		return false;
	}

	/// <summary>The scene, each active Text and each active Button and Toggle.</summary>
	public static string Describe()
	{
		var line = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]");
		foreach (Text text in Object.FindObjectsOfType<Text>())
			if (text.enabled)
				line.Append(" " + text.name + "=" + text.text);
		line.Append(" |");
		foreach (Selectable s in Object.FindObjectsOfType<Selectable>())
		{
			if (s is Button)
				line.Append(" " + s.name);
			else if (s is Toggle t)
				line.Append(" " + s.name + (t.isOn ? ":on" : ":off"));
		}
		return line.ToString();
	}
}
