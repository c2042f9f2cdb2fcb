// The host: registers the scenes and prefabs, runs the frame loop, turns typed lines into taps and
// touches and prints what the screen would show.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	static int logSeen, playSeen;

	public static void Register() {
		Scenes.Register();
	}

	public static void Main() {
		Register();
		Engine.LoadScene("MainMenu");
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			Console.WriteLine("> " + line.Trim());
			try {
				if (!Run(w)) { Console.WriteLine("commands: click LABEL [N], tap X Y, touch X Y SECONDS, wait SECONDS, quit"); continue; }
			} catch (FormatException) { Console.WriteLine("bad number"); continue; }
			Report();
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(string[] w) {
		int n;
		if (w[0] == "click" && w.Length > 1) {
			int end = w.Length;
			if (w.Length > 2 && int.TryParse(w[end - 1], out n)) end--; else n = 1;
			Engine.Tap(string.Join(" ", w, 1, end - 1), n);
			Engine.Run(0.1f);
		} else if (w[0] == "tap" && w.Length == 3) {
			Engine.TapAt(F(w[1]), F(w[2]));
			Engine.Run(0.1f);
		} else if (w[0] == "touch" && w.Length == 4) {
			Touch t = new Touch { fingerId = 0, position = new Vector2(Screen.width / 2f, Screen.height / 2f), phase = TouchPhase.Began };
			Engine.touches.Add(t);
			Engine.Frame();
			t.position = new Vector2(F(w[1]), Screen.height - F(w[2]));
			t.phase = TouchPhase.Moved;
			Engine.touches[0] = t;
			Engine.Frame();
			t.phase = TouchPhase.Stationary;
			Engine.touches[0] = t;
			Engine.Run(F(w[3]));
			t.phase = TouchPhase.Ended;
			Engine.touches[0] = t;
			Engine.Frame();
			Engine.touches.Clear();
			Engine.Frame();
		} else if (w[0] == "wait" && w.Length == 2) {
			Engine.Run(F(w[1]));
		} else return false;
		return true;
	}

	static void Report() {
		Console.WriteLine("scene " + Application.loadedLevelName);
		for (; logSeen < Engine.log.Count; logSeen++) Console.WriteLine("log " + Engine.log[logSeen]);
		if (playSeen < Engine.played.Count) {
			Console.WriteLine("sounds " + string.Join(", ", Engine.played.GetRange(playSeen, Engine.played.Count - playSeen)));
			playSeen = Engine.played.Count;
		}
		foreach (Drawn d in Engine.drawn) {
			string s = "  " + d.kind;
			if (d.items != null) s += " [" + string.Join("|", d.items) + "] " + d.selected;
			else if (!string.IsNullOrEmpty(d.text)) s += " \"" + d.text + "\"";
			if (d.hasRect) s += string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0} {2:0}x{3:0}", d.rect.x, d.rect.y, d.rect.width, d.rect.height);
			Console.WriteLine(s);
		}
		GameObject p = Application.loadedLevelName == "Game" ? GameObject.FindGameObjectWithTag("Player") : null;
		if (p != null) {
			Vector3 v = p.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player {0:0.00} {1:0.00} {2:0.00}", v.x, v.y, v.z));
		}
	}
}
