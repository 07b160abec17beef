using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine and the game keep their state in statics, as in one run of the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new run of the game through the example: Intro loaded, nothing owned,
/// nothing saved.</summary>
public abstract class GameTest
{
	static readonly (FieldInfo field, object value)[] initialState = new[] { typeof(GlobalVariables), typeof(ZenvirixAndroidInApps), typeof(StartInterstitialIntro), typeof(FakeLoading) }
		.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(field => !field.IsLiteral && !field.IsInitOnly)
		.Select(field => (field, field.GetValue(null))).ToArray();

	protected GameTest()
	{
		foreach ((FieldInfo field, object value) in initialState)
			field.SetValue(null, value is Array array ? array.Clone() : value);
		ZenvirixCMS.Instance.adLoaded = false;
		PlayerPrefs.DeleteAll();
		Capture(Program.Start);
	}

	/// <summary>The example's commands, a line each; returns what was printed.</summary>
	protected static string Run(params string[] lines)
	{
		return Capture(() => Array.ForEach(lines, Program.Command));
	}

	static string Capture(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>An object by its path from an active root, e.g. "Canvas/DialogPopup/Title".</summary>
	protected static GameObject At(string path)
	{
		string[] names = path.Split('/');
		Transform node = GameObject.Find(names[0]).transform;
		foreach (string name in names.Skip(1))
			node = node.Find(name);
		return node.gameObject;
	}

	protected static string TextAt(string path)
	{
		return At(path).GetComponent<Text>().text;
	}

	protected static bool Played(string sound)
	{
		return At("SoundManager/" + sound).GetComponent<AudioSource>().isPlaying;
	}

	protected static bool Locked(int character)
	{
		return At("LevelSelect/ScrollHolder/Character" + character + "/LockImage").GetComponent<Image>().enabled;
	}
}
