/*
 * Builds the Game scene's maze at fixed seeds and checks its layout. The grid side comes from the
 * block count. A breadth-first walk from the player's cell must reach every walkable cell, every
 * block centre and the exit. The map pieces, key and door must agree with the cell flags, and each
 * trapped cell must be walkable and hold a trap prefab. A second test keeps the seed and size and
 * shows that each higher difficulty strictly grows the set of trapped cells without losing any.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MazeTests
{
	/// <summary>
	/// These are the prefab names of the traps; the built copies carry a "(Clone)" suffix, which
	/// the trap check appends before comparing.
	/// </summary>
	static readonly string[] trapNames = { "DoorTrap", "FlameTrap_floor", "BladeTrap_Floor", "WallTrap", "Catapult", "Trap_Grinder", "Trap_Gate", "Oil" };

	static LevelCreateScript Level()
	{
		return (LevelCreateScript)GameObject.FindGameObjectWithTag("LevelGenerator").GetComponent("LevelCreateScript");
	}

	/// <summary>
	/// Shifts by 1.5 and truncates to get a grid index from a world position; for example, x = 3.0
	/// gives (int)4.5 = 4, and x = -1.5 gives 0.
	/// </summary>
	static (int, int) Cell(Vector3 p) { return ((int)(p.x + 1.5f), (int)(p.z + 1.5f)); }

	[Theory]
	[InlineData(0, 0, 0)]
	[InlineData(1, 2, 1)]
	[InlineData(2, 1, 0)]
	public void EverySizeBuildsAConnectedMazeWithItsPiecesOnWalkableCells(int size, int difficulty, int key)
	{
		Host.Start("Game", seed: 11 + size, size: size, difficulty: difficulty, key: key);
		LevelCreateScript level = Level();
		int nobs = GlobalVariable.getMazeNumberOfBlock();
		MazeCellInfo[,] cells = level.mazeLogicalInfo;
		// Each block spans three cells, plus a border of one cell on each side, so 5 blocks give a
		// side of 5 * 3 + 2 = 17.
		Assert.Equal(nobs * 3 + 2, cells.GetLength(0));
		Assert.Equal(nobs * 3 + 2, cells.GetLength(1));
		// This is the block count divided by four and rounded up, so 5 blocks give (5 + 3) / 4 = 2
		// groups, all of which start inactive.
		int groups = (nobs + 3) / 4;
		Assert.Equal(groups, level.mazeGroups.GetLength(0));
		Assert.All(level.mazeGroups.Cast<GameObject>(), g => Assert.False(g.active));

		// every walkable cell, the exit among them, is reached from the start
		(int, int) start = Cell(GameObject.FindGameObjectWithTag("Player").transform.position);
		HashSet<(int, int)> seen = new HashSet<(int, int)> { start };
		Queue<(int x, int y)> queue = new Queue<(int, int)>(seen);
		while (queue.Count > 0) {
			(int x, int y) c = queue.Dequeue();
			foreach ((int x, int y) n in new[] { (c.x + 1, c.y), (c.x - 1, c.y), (c.x, c.y + 1), (c.x, c.y - 1) }) {
				// The bounds are checked before indexing. seen.Add returns false for a cell
				// already visited, so each cell is queued at most once.
				if (n.x >= 0 && n.y >= 0 && n.x < cells.GetLength(0) && n.y < cells.GetLength(1) && cells[n.x, n.y].isCamminable && seen.Add(n)) queue.Enqueue(n);
			}
		}
		// Block centres sit at 3 * b + 1 on both axes, so block (1, 2) is cell (4, 7).
		for (int bx = 0; bx < nobs; bx++) for (int by = 0; by < nobs; by++) Assert.Contains((bx * 3 + 1, by * 3 + 1), seen);
		// When the counts are equal, no walkable cell is cut off from the start.
		Assert.Equal(cells.Cast<MazeCellInfo>().Count(c => c.isCamminable), seen.Count);
		Assert.False(cells[start.Item1, start.Item2].hasTrap);

		// The groups are switched on first because tag searches in Unity skip inactive objects,
		// and the exit and map pieces live inside these groups.
		foreach (GameObject g in level.mazeGroups) g.SetActiveRecursively(true);
		GameObject finish = GameObject.FindGameObjectWithTag("FinishArea");
		Assert.Contains(Cell(finish.transform.position), seen);
		// Indices run from 0 to nobs * 3 + 1, so the exit lies on the last row inside the border.
		Assert.Equal(nobs * 3, Cell(finish.transform.position).Item2);

		GameObject[] maps = GameObject.FindGameObjectsWithTag("map");
		Assert.Equal(GlobalVariable.mapPartNumberOfPieces, maps.Length);
		Assert.Equal(maps.Length, cells.Cast<MazeCellInfo>().Count(c => c.collectableObject == CollectableObject.Map));
		Assert.All(maps, m => Assert.Equal(CollectableObject.Map, cells[Cell(m.transform.position).Item1, Cell(m.transform.position).Item2].collectableObject));
		// Key mode places exactly one key cell, a key object and a closed door; with mode 0 the
		// maze has none of the three.
		Assert.Equal(key == 1, GameObject.FindGameObjectWithTag("key") != null);
		Assert.Equal(key == 1, GameObject.FindGameObjectWithTag("CloseDoor") != null);
		Assert.Equal(key, cells.Cast<MazeCellInfo>().Count(c => c.collectableObject == CollectableObject.Key));

		// each trap cell is walkable and holds one of the trap prefabs
		List<Transform> built = level.mazeGroups.Cast<GameObject>().SelectMany(g => Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i))).ToList();
		int traps = 0;
		for (int x = 0; x < cells.GetLength(0); x++) for (int y = 0; y < cells.GetLength(1); y++) {
			if (!cells[x, y].hasTrap) continue;
			traps++;
			Assert.True(cells[x, y].isCamminable);
			Assert.Contains(built, t => Cell(t.position) == (x, y) && trapNames.Any(n => t.name == n + "(Clone)"));
		}
		Assert.True(traps > 0);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void HarderDifficultyAddsTrapsToTheSameMaze()
	{
		List<HashSet<(int, int)>> trapped = new List<HashSet<(int, int)>>();
		for (int difficulty = 0; difficulty < 3; difficulty++) {
			Host.Start("Game", seed: 5, size: 1, difficulty: difficulty);
			MazeCellInfo[,] cells = Level().mazeLogicalInfo;
			HashSet<(int, int)> set = new HashSet<(int, int)>();
			for (int x = 0; x < cells.GetLength(0); x++) for (int y = 0; y < cells.GetLength(1); y++) if (cells[x, y].hasTrap) set.Add((x, y));
			trapped.Add(set);
		}
		// The seed and size stay fixed across all three builds. A proper subset means a higher
		// difficulty keeps every earlier trap and adds at least one more.
		Assert.True(trapped[0].IsProperSubsetOf(trapped[1]));
		Assert.True(trapped[1].IsProperSubsetOf(trapped[2]));
	}
}
