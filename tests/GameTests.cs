/*
 * Plays the Game scene frame by frame through Engine and Host and checks movement, camera, traps,
 * collectables, timing, menus, mini-map, occlusion and winning. Each test starts the scene with
 * Start or Host.Start, then steers it either by setting transforms directly with Put or by feeding
 * touches that Engine.Frame consumes. Maze cell (i, j) sits at world (i - 1, 0, j - 1); Cell maps
 * a position back, and At, Safe, Spot and Way read the level's logical grid to choose where to
 * stand and walk. Time, PlayerPrefs and Engine are static and shared across frames, and each test
 * checks that Host.Errors stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Where the camera sits relative to the player; Put uses it so the camera starts with no lag
	/// to follow.
	/// </summary>
	static readonly Vector3 camOffset = new Vector3(0, 3, -1);
	/// <summary>
	/// Screen points in pixels from the bottom left. The three pads equal Pad's centre (72, 72)
	/// moved 58 pixels left, right or up, and middle is the centre of the 480 by 320 screen.
	/// </summary>
	static readonly Vector2 padLeft = new Vector2(14, 72), padRight = new Vector2(130, 72), padUp = new Vector2(72, 130), middle = new Vector2(240, 160);

	static LevelCreateScript Level() { return (LevelCreateScript)GameObject.FindGameObjectWithTag("LevelGenerator").GetComponent("LevelCreateScript"); }
	static Transform Player() { return GameObject.FindGameObjectWithTag("Player").transform; }
	static Transform Cam() { return GameObject.FindGameObjectWithTag("CameraControl").transform; }
	static ColliderChecker Checker() { return Player().GetComponent<ColliderChecker>(); }
	static DotardPersonController Controller() { return Player().GetComponent<DotardPersonController>(); }
	static GameGUI Gui() { return Camera.main.GetComponent<GameGUI>(); }
	/// <summary>
	/// Inverse of Put's placement: cell i sits at x = i - 1, so x + 1.5 = i + 0.5 truncates back to
	/// i, and any position within half a cell of that point still maps to i.
	/// </summary>
	static (int, int) Cell(Vector3 p) { return ((int)(p.x + 1.5f), (int)(p.z + 1.5f)); }
	static MazeCellInfo At((int i, int j) c) { return Level().mazeLogicalInfo[c.i, c.j]; }

	// Puts the player on cell (i, j), the camera above it, and runs a frame.
	static void Put((int i, int j) c)
	{
		// Moving the camera with the player keeps the camera follow from lagging, and the frame
		// lets triggers and scripts react to the new cell.
		Player().position = new Vector3(c.i - 1, 0, c.j - 1);
		Cam().position = Player().position + camOffset;
		Engine.Frame();
	}

	// What the maze placed: sections, traps, variants and collectables.
	static IEnumerable<Transform> Placed()
	{
		// Each maze group holds its placed objects as direct children, so one level of children is
		// enough.
		return Level().mazeGroups.Cast<GameObject>().SelectMany(g => Enumerable.Range(0, g.transform.childCount).Select(k => g.transform.GetChild(k)));
	}

	// The instances of a prefab in the maze, with their cells.
	static List<Transform> Built(string prefab) { return Placed().Where(t => t.name == prefab + "(Clone)").ToList(); }

	/// <summary>
	/// Order matters to Spot: it tries +i, -i, +j, then -j, and takes the first safe neighbour.
	/// </summary>
	static (int, int)[] Beside((int i, int j) c) { return new[] { (c.i + 1, c.j), (c.i - 1, c.j), (c.i, c.j + 1), (c.i, c.j - 1) }; }

	// A shortest way over walkable cells.
	static List<(int, int)> Way((int, int) from, (int, int) to)
	{
		// Breadth-first search from from; back maps each reached cell to the cell it was reached
		// from, and from maps to itself so the walk back stops there.
		Dictionary<(int, int), (int, int)> back = new Dictionary<(int, int), (int, int)> { [from] = from };
		Queue<(int, int)> queue = new Queue<(int, int)>(new[] { from });
		while (queue.Count > 0) {
			(int, int) c = queue.Dequeue();
			// No bounds check is made here, so the search relies on At staying inside the grid for
			// every neighbour of a walkable cell; the search runs over the whole reachable region
			// without stopping at to.
			foreach ((int, int) n in Beside(c).Where(n => At(n).isCamminable && !back.ContainsKey(n))) {
				back[n] = c;
				queue.Enqueue(n);
			}
		}
		// Rebuilt from the end by following back; if to was never reached, the lookup throws
		// KeyNotFoundException. Example: back (2,4)→(3,4), (3,4)→(3,4) gives [(3,4), (2,4)].
		List<(int, int)> way = new List<(int, int)> { to };
		while (way[0] != from) way.Insert(0, back[way[0]]);
		return way;
	}

	/// <summary>
	/// A cell Put can stand on without dying or picking something up.
	/// </summary>
	static bool Safe((int i, int j) c) { return At(c).isCamminable && !At(c).hasTrap && At(c).collectableObject == CollectableObject.None; }

	// The first instance of one of the prefabs that has a safe cell beside it: its transform, cell and that neighbour.
	static (Transform t, (int, int) at, (int, int) from) Spot(params string[] prefabs)
	{
		// Prefabs are tried in the order given, then instances in maze order; the first instance
		// with any safe neighbour wins.
		foreach (Transform t in prefabs.SelectMany(Built)) {
			(int i, int j) c = Cell(t.position);
			foreach ((int, int) n in Beside(c)) if (Safe(n)) return (t, c, n);
		}
		// Reached when no instance of any listed prefab has a safe neighbour; the message names
		// only the first prefab.
		throw new InvalidOperationException("no " + prefabs[0]);
	}

	/// <summary>
	/// Depth-first, parent before children, so names and lookups cover the whole hierarchy.
	/// </summary>
	static IEnumerable<Transform> Tree(Transform t) { return new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(k => Tree(t.GetChild(k)))); }
	static int Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

	// Starts the Game with the violence option read by the scene's Awake.
	static void Start(bool violence = false, int size = 0, int difficulty = 2, int key = 0)
	{
		// The first start writes the preference file; the second, with keepPrefs, makes the
		// scene's Awake read violenceMode set to 0.
		Host.Start("Game", size: size, difficulty: difficulty, key: key);
		if (violence) {
			PlayerPrefs.SetInt("violenceMode", 0);
			PlayerPrefs.Save();
			Host.Start("Game", size: size, difficulty: difficulty, key: key, keepPrefs: true);
		}
		// A tenth of a second lets the scene's startup scripts run before the test acts.
		Engine.Run(0.1f);
	}

	// A finger down at from, then held at to; each runs after every frame.
	static void Touch(Vector2 from, Vector2 to, float seconds, Action each = null)
	{
		// Expects no touch to be held already, since the next step overwrites index 0.
		Engine.touches.Add(new Touch { position = from, phase = TouchPhase.Began });
		Engine.Frame();
		// Even when from equals to, the held frames report Moved. At 30 frames per second, 0.5
		// seconds is 15 frames.
		Engine.touches[0] = new Touch { position = to, phase = TouchPhase.Moved };
		for (int f = 0; f < seconds * 30; f++) {
			Engine.Frame();
			if (each != null) each();
		}
		Engine.touches.Clear();
	}

	// The D-pad point that walks from cell a toward its neighbour b.
	static Vector2 Pad((int i, int j) a, (int i, int j) b) { return new Vector2(72 + 58 * (b.i - a.i), 72 + 58 * (b.j - a.j)); }

	/// <summary>
	/// Minutes, seconds and hundredths. Example: 83.456 gives 01:23:45, since 8345 % 100 is 45.
	/// </summary>
	static string Clock(float t) { return string.Format("{0:00}:{1:00}:{2:00}", (int)t / 60, (int)t % 60, (int)(t * 100) % 100); }

	static void RunUntil(Func<bool> done, float seconds)
	{
		// Checks before each frame and stops early once done; on timeout it returns quietly, so
		// callers assert the condition afterwards.
		for (int f = 0; f < seconds * 30 && !done(); f++) Engine.Frame();
	}

	[Fact]
	public void DPadMovesThePlayerOverWalkableCellsAndTheCameraFollows()
	{
		Start();
		// Set after the start so the D-pad input mode is read from the next frame on.
		PlayerPrefs.SetInt("inputTypeMode", 1);
		Transform p = Player(), cam = Cam();
		Vector3 start = p.position;
		float gap = (cam.position - start - camOffset).magnitude;
		float top = 0;
		// Holding left for 2 seconds walks at least two cells, and every frame must stay on a
		// walkable cell.
		Touch(padLeft, padLeft, 2, () => {
			Assert.True(At(Cell(p.position)).isCamminable);
			top = Mathf.Max(top, Controller().GetSpeed());
		});
		(int i, int j) = Cell(p.position);
		Assert.True(p.position.x < start.x - 2);
		Assert.Equal(start.z, p.position.z);
		// The walk must end against a wall, with the cell to the left unwalkable.
		Assert.False(At((i - 1, j)).isCamminable);
		Assert.True(top > Checker().MinimumSpeedFotStepSound);
		Assert.Equal(0, Controller().GetSpeed());
		float x = p.position.x;
		Touch(padRight, padRight, 0.5f);
		Assert.True(p.position.x > x + 0.5f);
		// The camera gap after the walk must be under half the gap measured before it.
		Assert.True((cam.position - p.position - camOffset).magnitude < gap / 2);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void FreeStickDragMovesThePlayerUntilStoppedOrDisabled()
	{
		Start();
		Transform p = Player();
		Vector3 start = p.position;
		// A 5-pixel drag is too short to move the player, while 100 pixels is enough.
		Touch(middle, middle + new Vector2(-5, 0), 0.5f);
		Assert.Equal(start, p.position);
		Controller().enabled = false;
		Touch(middle, middle + new Vector2(-100, 0), 0.5f);
		Assert.Equal(start, p.position);
		Controller().enabled = true;
		Touch(middle, middle + new Vector2(-100, 0), 0.5f);
		Assert.True(p.position.x < start.x - 0.5f);
		Assert.True(Controller().GetSpeed() > 1);
		// stop halts the player within one frame, with speed back to 0.
		Controller().stop();
		Vector3 here = p.position;
		Engine.Frame();
		Assert.Equal(here, p.position);
		Assert.Equal(0, Controller().GetSpeed());
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void CameraIsHeldWithinItsLimits()
	{
		Start();
		Cam().position = new Vector3(-50, 3, 100);
		Engine.Frame();
		// Positions far past either edge are clamped back to the same two bounds on each axis.
		Assert.Equal((-6f, 42f), (Cam().position.x, Cam().position.z));
		Cam().position = new Vector3(100, 3, -50);
		Engine.Frame();
		Assert.Equal((42f, -6f), (Cam().position.x, Cam().position.z));
		// the translate mode follows in world space while the camera looks down at the player
		CameraControllerScript follow = Player().GetComponent<CameraControllerScript>();
		follow.cameraMode = CameraControllerScript.CameraMode.MoveTranslate;
		follow.lookAtPlayer = true;
		// Two units behind its resting spot; within 3 seconds the follow must close this to under
		// 0.2.
		Cam().position = Player().position + camOffset - Vector3.forward * 2;
		Engine.Run(3);
		Assert.True((Cam().position - Player().position - camOffset).magnitude < 0.2f);
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData("DoorTrap", false)]
	[InlineData("FlameTrap_floor", false)]
	[InlineData("BladeTrap_Floor", true)]
	[InlineData("WallTrap", true)]
	[InlineData("Catapult", false)]
	[InlineData("Trap_Grinder", true)]
	public void EachTrapKillsCostsTimeAndRespawnsOnTheLastSafeCell(string trap, bool violence)
	{
		Start(violence);
		var s = Spot(trap);
		// the triggers come and go with the trap's cycle
		Func<string> look = () => string.Join(",", Tree(s.t).Select(t => t.name + (t.gameObject.active || t.GetComponent<BoxCollider>()?.isTrigger == true) + (t.GetComponent<Renderer>() != null && t.GetComponent<Renderer>().enabled)));
		Put(s.from);
		string before = look();
		float timeStart = Gui().timeStart;
		Put(s.at);
		// The player is put directly on the trap cell, so the trap has up to 3 seconds of its
		// cycle to kill.
		RunUntil(() => Checker().status != ColliderChecker.GameStatus.Playing, 3);
		Assert.NotEqual(ColliderChecker.GameStatus.Playing, Checker().status);
		Assert.False(Controller().enabled);
		// Dying moves timeStart 10 seconds back, which the GUI shows as -10.
		Assert.Equal(timeStart - 10, Gui().timeStart);
		Assert.True(Host.Shows("-10") && Host.Shows("face_panic"));
		Engine.Run(1.5f);
		Assert.Equal(violence, Tagged("blood") + Tagged("Meat") > 0);
		RunUntil(() => Checker().status == ColliderChecker.GameStatus.Playing, 8);
		Assert.Equal(ColliderChecker.GameStatus.Playing, Checker().status);
		Assert.True(Controller().enabled);
		// Respawn is on the neighbour Put stood on last, the last safe cell.
		Assert.Equal(new Vector3(s.from.Item1 - 1, 0, s.from.Item2 - 1), Player().position);
		Assert.All(Player().animation.Cast<AnimationState>(), a => Assert.Equal(1f, a.speed));
		Assert.Equal(0, Tagged("blood") + Tagged("Meat"));
		Assert.Equal(before, look());
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData("Gate_Dead")]
	[InlineData("Gate_Dead_Back")]
	public void GateTrapKillsAndIsResetWithoutTheKeyPlan(string trigger)
	{
		Start(true);
		var s = Spot("Trap_Gate");
		Put(s.from);
		// the example's two triggers share the cell: the other one is lifted out of reach
		Tree(s.t).Single(t => t.gameObject.tag.StartsWith("Gate_Dead") && t.gameObject.tag != trigger).position += Vector3.up * 5;
		Func<int> keyPlans = () => Tree(s.t).Count(t => t.name == "GatePlayerKeyPlan(Clone)");
		Put(s.at);
		RunUntil(() => Checker().status != ColliderChecker.GameStatus.Playing, 3);
		Assert.NotEqual(ColliderChecker.GameStatus.Playing, Checker().status);
		Assert.True(s.t.GetComponent<Animation>().IsPlaying("Gate_Close"));
		Assert.Equal(1, keyPlans());
		RunUntil(() => Checker().status == ColliderChecker.GameStatus.Playing, 8);
		Assert.Equal(ColliderChecker.GameStatus.Playing, Checker().status);
		Assert.Equal(0, keyPlans());
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void MapPieceAddsTimeCountsAndRevealsAZoneOfTheMiniMap()
	{
		Start();
		var s = Spot("MapPiece");
		Put(s.from);
		Texture2D mini = Checker().miniMapTexture;
		// Counts mini-map pixels with any alpha, that is, revealed ones.
		Func<int> shown = () => Enumerable.Range(0, mini.width * mini.height).Count(k => mini.GetPixel(k % mini.width, k / mini.width).a > 0);
		int before = shown();
		float timeStart = Gui().timeStart;
		Put(s.at);
		Assert.Equal(timeStart + 15, Gui().timeStart);
		Assert.True(Host.Shows("+15") && Host.Shows("face_calm"));
		Assert.Equal("1 map pieces of 16", Gui().MapInfoMini.guiText.text);
		// More than 9 new pixels must appear, more than the single cell a 3 by 3 room centre
		// covers.
		Assert.True(shown() > before + 9);
		Assert.Equal(CollectableObject.None, At(s.at).collectableObject);
		Assert.True(s.t != null);
		Engine.Run(0.6f);
		// The piece stays briefly and is gone after 0.6 seconds.
		Assert.True(s.t == null);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void ExitDoorHoldsThePlayerBackUntilTheKeyIsFound()
	{
		// key: 1 places a Key that must be found before the FinishDoor opens.
		Start(key: 1);
		PlayerPrefs.SetInt("inputTypeMode", 1);
		Transform door = Built("FinishDoor")[0];
		(int i, int j) d = Cell(door.position);
		GameObject cloud = Checker().cloudGUI;
		Put((d.i, d.j - 1));
		Put(d);
		Assert.True(cloud.active);
		// Without the key, pushing up into the door for a second keeps the player on the door cell
		// and the game playing.
		Touch(padUp, padUp, 1, () => Assert.Equal(ColliderChecker.GameStatus.Playing, Checker().status));
		Assert.Equal(d, Cell(Player().position));
		Put((d.i, d.j - 1));
		Assert.False(cloud.active);
		var k = Spot("Key");
		Put(k.from);
		Put(k.at);
		Assert.True(Checker().hasFindKey && Checker().keyIcon.gameObject.active);
		Put((d.i, d.j - 1));
		Put(d);
		Assert.False(cloud.active);
		Assert.True(door.GetComponent<Animation>().IsPlaying("finish_open"));
		Touch(padUp, padUp, 1);
		Assert.Equal(ColliderChecker.GameStatus.Winning, Checker().status);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void OilLeavesFootprintsUntilSandAndStepsSound()
	{
		Start();
		PlayerPrefs.SetInt("inputTypeMode", 1);
		var o = Spot("Oil");
		Put(o.from);
		Put(o.at);
		Assert.Equal(ColliderChecker.GameStatus.Playing, Checker().status);
		// less grip on oil: still short of full speed after 0.7 s
		Touch(Pad(o.at, o.from), Pad(o.at, o.from), 0.7f);
		// Oil slows acceleration; after 0.7 seconds the speed lies between 1 and 2.
		Assert.InRange(Controller().GetSpeed(), 1, 2);
		// Footprints come in two distinct names, presumably left and right.
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("OilTrail").Select(g => g.name).Distinct().Count());
		Assert.Contains("Player: AudioStep2", Engine.played);
		var s = Spot("Var_CollapsedCorridor", "Var_CollapsedCorridorMini", "Var_CollapsedDeadEnd");
		Put(s.from);
		Put(s.at);
		int prints = Tagged("OilTrail");
		Engine.played.Clear();
		Touch(Pad(s.at, s.from), Pad(s.at, s.from), 0.4f);
		Assert.Contains("Player: AudioStep1_sand", Engine.played);
		Assert.True(Controller().GetSpeed() > 2.3f);
		// The sand of a collapsed variant wipes the oil: no new prints, the sand step sound plays,
		// and the speed passes 2.3.
		Assert.Equal(prints, Tagged("OilTrail"));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void CountdownFacesFollowTheTimeAndTimeOutLeadsToTheLoseScene()
	{
		Start();
		GameGUI gui = Gui();
		// After 0.1 seconds the countdown shows 04:59, so moving timeStart back pushes the elapsed
		// time forward.
		Assert.True(Host.Shows("face_calm") && Engine.drawn.Any(d => d.text.StartsWith("04:59:")));
		gui.timeStart -= 200;
		Engine.Frame();
		// 200 seconds gone shows the worried face, 260 the panic face and 320 the time-out at
		// 00:00:00.
		Assert.True(Host.Shows("face_worried"));
		gui.timeStart -= 60;
		Engine.Frame();
		Assert.True(Host.Shows("face_panic"));
		gui.timeStart -= 60;
		Engine.Frame();
		Assert.True(Host.Shows("00:00:00"));
		Assert.NotEqual(ColliderChecker.GameStatus.Playing, Checker().status);
		Assert.Contains("Player: AudioTimeOut", Engine.played);
		RunUntil(() => Application.loadedLevelName == "LoseScene", 15);
		Assert.Equal("LoseScene", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData(0, 0, 0)]
	[InlineData(2, 0, 200)]
	[InlineData(1, 1, 450)]
	public void TimeModeSetsTheLimitAndNoTimeDrawsNoCountdown(int time, int key, float limit)
	{
		Host.Start("Game", time: time, key: key);
		Engine.Run(0.1f);
		// Taking 1000 seconds passes any of the limits here, so a limited game times out while a
		// game with no limit keeps playing and shows no countdown face.
		Gui().timeStart -= 1000;
		Engine.Frame();
		Assert.Equal(limit, GlobalVariable.timeLimit);
		Assert.Equal(limit > 0, Host.Shows("face_panic"));
		Assert.Equal(limit > 0, Checker().status != ColliderChecker.GameStatus.Playing);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void PauseMenuFreezesTimeAndTheMiniMapOpensTheFullMap()
	{
		Start();
		GameGUI gui = Gui();
		// The mini-map is the only button without text.
		Rect mini = Engine.drawn.Single(d => d.kind == "Button" && d.text == "").rect;
		Host.Click("PAUSE");
		Assert.Equal(0, Time.timeScale);
		Engine.Frame();
		string audio = Engine.drawn.Single(d => d.text.StartsWith("Audio:")).text;
		Assert.True(Host.Shows("Continue") && Host.Shows("Exit") && !Host.Shows("PAUSE"));
		// The audio toggle changes its own label, so the old label disappears.
		Host.Click(audio);
		Engine.Frame();
		Assert.False(Host.Shows(audio));
		float t = Time.time;
		Engine.Run(0.5f);
		// With timeScale at 0, half a second of frames leaves Time.time unchanged.
		Assert.Equal(t, Time.time);
		Host.Click("Continue");
		Assert.Equal(1, Time.timeScale);
		Engine.TapAt(mini.x + mini.width / 2, mini.y + mini.height / 2);
		Engine.Frame();
		Assert.True(gui.MapInfoFull.active && !gui.MapInfoMini.active);
		// A tap away from the full map, at (1, 1), closes it back to the mini-map.
		Engine.TapAt(1, 1);
		Engine.Frame();
		Assert.True(gui.MapInfoMini.active && !gui.MapInfoFull.active);
		Host.Click("PAUSE");
		Host.Click("Exit");
		// Exit must give back a running timeScale, or the next scene would stay frozen.
		Assert.Equal(1, Time.timeScale);
		RunUntil(() => Application.loadedLevelName == "MainMenu", 4);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void MiniMapDrawsExploredRoomsWithIconsAndOcclusionFollowsTheCamera()
	{
		Start(size: 2);
		Texture2D mini = Checker().miniMapTexture;
		GameObject[,] groups = Level().mazeGroups;
		(int i, int j) m = Cell(Built("MapPiece")[0].position);
		(int, int) room = (m.i / 3 * 3, m.j / 3 * 3);
		(int, int) safe = Enumerable.Range(0, 9).Select(k => (room.Item1 + k % 3, room.Item2 + k / 3)).First(Safe);
		GameObject Icon() { return GameObject.Find("/MapView/Icon_Map" + m.i + "_" + m.j); }
		// Each cell has one pixel, unrevealed until the player enters a cell of that room.
		Assert.Equal(0, mini.GetPixel(room.Item1 + 1, room.Item2 + 1).a);
		Assert.Null(Icon());
		Put(safe);
		Assert.True(mini.GetPixel(room.Item1 + 1, room.Item2 + 1).a > 0);
		Assert.NotNull(Icon());

		// groups of 12 x 12 cells: the camera's and those beside it toward the nearer edge are on
		Cam().position = new Vector3(21, 3, 21);
		// By Cell's mapping, x = 21 lies in cell 22, group 1 at 10 of 12, nearer its upper edge,
		// so groups 1 and 2 are on in each axis; x = 37 lies in cell 38, group 3 at 2 of 12, so
		// groups 2 and 3 are on.
		Engine.Frame();
		Assert.True(groups[1, 1].active && groups[1, 2].active && groups[2, 1].active && groups[2, 2].active);
		Assert.False(groups[0, 0].active || groups[3, 3].active);
		Cam().position = new Vector3(37, 3, 37);
		Engine.Frame();
		Assert.True(groups[2, 2].active && groups[2, 3].active && groups[3, 2].active && groups[3, 3].active);
		Assert.False(groups[1, 1].active || groups[1, 2].active || groups[2, 1].active);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void DPadWalkReachesTheExitPassingEachTrapWhileItRests()
	{
		// Difficulty 0 keeps the run short enough for the per-step timeouts.
		Start(difficulty: 0);
		PlayerPrefs.SetInt("inputTypeMode", 1);
		List<(int, int)> way = Way(Cell(Player().position), Cell(Built("Finish")[0].position));
		int traps = 0;
		// Every step but the last, which enters the finish and ends the level.
		for (int k = 1; k < way.Count - 1; k++) {
			(int i, int j) from = way[k - 1], to = way[k];
			TrapCycle trap = Placed().Where(t => Cell(t.position) == to).Select(t => t.GetComponent<TrapCycle>()).FirstOrDefault(c => c != null);
			if (trap != null) {
				traps++;
				// Waits for the trap to fire and then to rest, so the player crosses right after
				// it stops.
				RunUntil(() => trap.triggers[0].active, 3);
				RunUntil(() => !trap.triggers[0].active, 3);
			}
			// held until the player passes the middle of the next cell
			Engine.touches.Add(new Touch { position = Pad(from, to), phase = TouchPhase.Began });
			// The dot product of (cell centre minus player) with the step direction. Example:
			// stepping from (3,4) to (2,4), (1 - x) * -1 <= 0 once x has come down to 1, the
			// centre of cell 2.
			RunUntil(() => (to.i - 1 - Player().position.x) * (to.i - from.i) + (to.j - 1 - Player().position.z) * (to.j - from.j) <= 0, 2);
			Engine.touches.Clear();
			RunUntil(() => Controller().GetSpeed() == 0, 1);
			Assert.Equal(to, Cell(Player().position));
			Assert.Equal(ColliderChecker.GameStatus.Playing, Checker().status);
		}
		// The shortest path must have passed more than two resting traps.
		Assert.True(traps > 2);
		Engine.touches.Add(new Touch { position = Pad(way[way.Count - 2], way[way.Count - 1]), phase = TouchPhase.Began });
		RunUntil(() => Application.loadedLevelName == "WinScene", 6);
		Assert.Equal("WinScene", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void ReachingTheExitShowsTheWinSceneAndKeepsTheBestTime()
	{
		float best = float.MaxValue;
		// Three runs with different waits; later runs keep the preferences, so the stored best
		// must be the smallest elapsed time so far.
		foreach (float wait in new[] { 2f, 3f, 1f }) {
			Host.Start("Game", keepPrefs: best < float.MaxValue);
			Engine.Run(wait);
			(int i, int j) f = Cell(Built("Finish")[0].position);
			Put((f.i, f.j - 1));
			Put(f);
			Assert.Equal(ColliderChecker.GameStatus.Winning, Checker().status);
			RunUntil(() => Application.loadedLevelName == "WinScene", 6);
			// One frame after the load lets the WinScene draw its labels.
			Engine.Frame();
			float elapsed = GlobalVariable.justCompletedLevelTime - GlobalVariable.levelTimeStart;
			best = Mathf.Min(best, elapsed);
			// The best time is stored under the key 0_0.
			Assert.Equal(best, PlayerPrefs.GetFloat("0_0"));
			Assert.True(Host.Shows("small - easy") && Host.Shows("time elapsed") && Host.Shows(Clock(elapsed)) && Host.Shows(Clock(best)));
			Assert.Empty(Host.Errors());
		}
	}
}
