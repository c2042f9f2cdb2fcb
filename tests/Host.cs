// Starts the example's scenes on a clean engine for each test and reads back what they drew.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time because they share the engine's static state, the globals and one prefs
/// file.
/// </summary>
static class Host
{
	public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "maze-tests-playerprefs.txt");

	/// <summary>
	/// key is written to quizMode. Every start resets the engine and the globals, so no state
	/// carries over from an earlier test unless keepPrefs is set.
	/// </summary>
	public static void Start(string scene, int seed = 7, int size = 0, int difficulty = 0, int time = 1, int key = 0, bool keepPrefs = false)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsFile);
		// File.Delete does not throw when the file is missing. keepPrefs lets a test restart and
		// read back what the previous run stored.
		if (!keepPrefs) File.Delete(PrefsFile);
		Engine.Reset();
		UnityEngine.Random.seed = seed;
		GlobalVariable.mazeSizeIndex = size;
		GlobalVariable.mazeDifficultyIndex = difficulty;
		GlobalVariable.mazeTime = time;
		GlobalVariable.quizMode = key;
		// A test can turn on the lite build, so it is switched off again here.
		GlobalVariable.isLiteVersion = false;
		Program.Register();
		// The globals are set before the scene loads, so its scripts see them from the first
		// frame.
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// occurrence picks the nth control with that label, as with the two "normal" entries in the
	/// setup menu.
	/// </summary>
	public static void Click(string label, int occurrence = 1)
	{
		Engine.Tap(label, occurrence);
		Engine.Frame();
	}

	public static bool Shows(string text)
	{
		// Toolbar entries are kept in items rather than text.
		return Engine.drawn.Any(d => d.text == text || (d.items != null && d.items.Contains(text)));
	}

	public static string[] Errors()
	{
		return Engine.log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
	}
}
