// The host: registers the scenes and prefabs, runs the frame loop, turns typed lines into taps and
// touches and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Counts of Engine.log and Engine.played entries already printed, so each Report prints only
	/// what arrived since the previous command.
	/// </summary>
	static int logSeen, playSeen;

	public static void Register() {
		Scenes.Register();
	}

	public static void Main() {
		Register();
		Engine.LoadScene("MainMenu");
		string line;
		// The loop stops when the engine asks to quit, when input ends and ReadLine gives null, or
		// on the word quit, which is not echoed.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			Console.WriteLine("> " + line.Trim());
			try {
				// A false from Run means an unknown command or a wrong word count, and
				// FormatException means F could not parse a number; either way a message is
				// printed and Report is skipped.
				if (!Run(w)) { Console.WriteLine("commands: click LABEL [N], tap X Y, touch X Y SECONDS, wait SECONDS, quit"); continue; }
			} catch (FormatException) { Console.WriteLine("bad number"); continue; }
			Report();
		}
	}

	/// <summary>
	/// Uses the invariant culture, so a decimal point works in any locale; a comma or a word throws
	/// FormatException.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(string[] w) {
		int n;
		if (w[0] == "click" && w.Length > 1) {
			int end = w.Length;
			// The last word is a repeat count only when at least two words follow click and it
			// parses, so "click New Game 2" taps "New Game" twice, while "click 2" taps the label
			// "2" once.
			if (w.Length > 2 && int.TryParse(w[end - 1], out n)) end--; else n = 1;
			Engine.Tap(string.Join(" ", w, 1, end - 1), n);
			Engine.Run(0.1f);
		} else if (w[0] == "tap" && w.Length == 3) {
			Engine.TapAt(F(w[1]), F(w[2]));
			Engine.Run(0.1f);
		} else if (w[0] == "touch" && w.Length == 4) {
			// A drag from the screen centre: finger 0 begins there, moves to the given point one
			// frame later, stays Stationary for the given seconds, ends, and a last frame runs
			// with no touches; the free stick measures from the Began position.
			Touch t = new Touch { fingerId = 0, position = new Vector2(Screen.width / 2f, Screen.height / 2f), phase = TouchPhase.Began };
			Engine.touches.Add(t);
			Engine.Frame();
			// Y is given from the top, like the printed rects, and flipped to the bottom-left
			// touch origin: on a 480-pixel-high screen "touch 100 40 1" lands at (100, 440).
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
		// The engine draws each active GUITexture and GUIText itself, and the full map's TextMesh, active only
		// with the map; in these scenes they stand on untagged objects. Rects are turned to the top left origin.
		List<Drawn> shown = new List<Drawn>(Engine.drawn);
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Untagged")) {
			GUITexture tex = go.GetComponent<GUITexture>();
			GUIText label = go.GetComponent<GUIText>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (tex != null && tex.enabled) {
				Rect r = tex.GetScreenRect();
				// On a screen 480 high, a rect at y 0 and 216 high prints its top at 480 - 0 - 216
				// = 264.
				shown.Add(new Drawn { kind = "GUITexture", text = tex.texture.name, rect = new Rect(r.x, Screen.height - r.y - r.height, r.width, r.height), hasRect = true });
			}
			if (label != null && label.enabled) shown.Add(new Drawn { kind = "GUIText", text = label.text });
			if (mesh != null) shown.Add(new Drawn { kind = "TextMesh", text = mesh.text });
		}
		foreach (Drawn d in shown) {
			string s = "  " + d.kind;
			// An entry with items prints them joined by bars and then its selected value;
			// otherwise its text, quoted, unless empty.
			if (d.items != null) s += " [" + string.Join("|", d.items) + "] " + d.selected;
			else if (!string.IsNullOrEmpty(d.text)) s += " \"" + d.text + "\"";
			if (d.hasRect) s += string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0} {2:0}x{3:0}", d.rect.x, d.rect.y, d.rect.width, d.rect.height);
			Console.WriteLine(s);
		}
		GameObject p = Application.loadedLevelName == "Game" ? GameObject.FindGameObjectWithTag("Player") : null;
		if (p != null) {
			Vector3 v = p.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player {0:0.00} {1:0.00} {2:0.00}", v.x, v.y, v.z));
			View(p);
		}
	}

	/// <summary>
	/// Same cell mapping as isWalkable: cell i sits at world i - 1, and the extra 0.5 rounds to
	/// nearest, so x 2.4 gives (int)3.9 = 3 and x 2.6 gives 4.
	/// </summary>
	static int Cell(float v) { return (int)(v + 1.5f); }

	static readonly Dictionary<string, char> marks = new Dictionary<string, char> {
		{ "Oil", 'o' }, { "Sand", 's' }, { "map", 'm' }, { "key", 'k' }, { "CloseDoor", 'D' }, { "FinishArea", 'E' } };

	// What the game camera looks at, a character a cell, north up: 4 rows ahead of the player, 2 behind and
	// 5 columns each side. While the full map is shown, the map texture that ColliderChecker fills instead.
	static void View(GameObject player) {
		LevelCreateScript level = (LevelCreateScript)GameObject.FindGameObjectWithTag("LevelGenerator").GetComponent("LevelCreateScript");
		MazeCellInfo[,] maze = level.mazeLogicalInfo;
		ColliderChecker checker = player.GetComponent<ColliderChecker>();
		int size = maze.GetLength(0), px = Cell(player.transform.position.x), py = Cell(player.transform.position.z);
		Dictionary<(int, int), char> at = new Dictionary<(int, int), char>();
		bool full = GameObject.Find("/MapView/DynamicMap/MapInfoFull") != null;
		if (full) {
			Transform map = GameObject.Find("/MapView").transform;
			for (int k = 0; k < map.childCount; k++) {
				// the icons are named Icon_Map<x>_<y> and Icon_Key<x>_<y>
				string[] name = map.GetChild(k).name.Split('_');
				// "Icon_Map3_5" splits into three parts; Substring(3) drops "Map" or "Key", both
				// three letters, giving cell (3, 5); Icon_Player has two parts and is skipped.
				if (name.Length == 3) at[(int.Parse(name[1].Substring(3)), int.Parse(name[2]))] = name[1].StartsWith("Map") ? 'm' : 'k';
			}
		} else {
			foreach (GameObject group in level.mazeGroups) {
				if (!group.active) continue;
				for (int k = 0; k < group.transform.childCount; k++) {
					Transform t = group.transform.GetChild(k);
					TrapCycle cycle = t.GetComponent<TrapCycle>();
					// Trap roots are untagged with their tagged trigger as first child, so that
					// child's tag stands for the root; pickups carry the tag themselves.
					string tag = t.gameObject.tag == "Untagged" && t.childCount > 0 ? t.GetChild(0).gameObject.tag : t.gameObject.tag;
					// A cycling trap shows X while armed and x while resting, ahead of any tag
					// mark.
					if (cycle != null) at[(Cell(t.position.x), Cell(t.position.z))] = cycle.armed ? 'X' : 'x';
					else if (marks.ContainsKey(tag) && !(tag == "CloseDoor" && checker.hasFindKey)) at[(Cell(t.position.x), Cell(t.position.z))] = marks[tag];
				}
			}
		}
		at[(px, py)] = '@';
		Console.WriteLine(full ? "map" : "view");
		// The view spans 7 rows, py + 4 down to py - 2, and 11 columns, px - 5 to px + 5; the full
		// map spans every cell. Rows run from high y down, so north is on top.
		for (int y = full ? size - 1 : py + 4; y >= (full ? 0 : py - 2); y--) {
			string row = full ? "  |" : "  ";
			for (int x = full ? 0 : px - 5; x <= (full ? size - 1 : px + 5); x++) {
				// art set into a wall, such as a collapsed dead end, stays a wall
				char c;
				if (!full && (x < 0 || y < 0 || x >= size || y >= size || !maze[x, y].isCamminable)) row += '#';
				else if (at.TryGetValue((x, y), out c)) row += c;
				else if (full) row += checker.miniMapTexture.GetPixel(x + 1, y + 1).a > 0 ? '#' : ' ';
				else row += '.';
			}
			Console.WriteLine(full ? row + "|" : row);
		}
	}
}
