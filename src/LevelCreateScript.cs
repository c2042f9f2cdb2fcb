/*
 * Builds a random maze in Awake. A recursive backtracker opens walls between nobs by nobs rooms,
 * each room becoming the centre of a 3 by 3 block of logic cells inside a one-cell border, with a
 * section prefab per room, chance traps and variants, an exit north of a top room and a start in a
 * bottom room. Key and map pieces then go on free cells, the player is moved to the start and all
 * groups are deactivated. Every instance is parented to a MazeGroup covering 4 by 4 rooms, and
 * mazeLogicalInfo is the grid the player controller and the host read.
 */
using UnityEngine;
using System.Collections.Generic;

public enum CollectableObject {None, Map, Key};

public class MazeCellInfo {
	public bool isCamminable;
	public bool hasTrap;
	public float trapRotation;
	public CollectableObject collectableObject;
}

public class LevelCreateScript : MonoBehaviour {
	public MazeCellInfo[,] mazeLogicalInfo;
	public GameObject[,] mazeGroups;
	// percent of rooms with a trap, by difficulty
	public int[] trapChance = {25,40,55};
	public int variantChance = 20;
	
	int nobs;
	Room[,] rooms;
	int startX;
	int exitX;
	
	void Awake () {
		nobs = GlobalVariable.getMazeNumberOfBlock();
		// nobs 5 gives 17 cells a side; room bx has its centre at cell bx * 3 + 1.
		int size = nobs*3+2;
		mazeLogicalInfo = new MazeCellInfo[size,size];
		for(int ix=0;ix<size;ix++) {	for(int iy=0;iy<size;iy++) {
				mazeLogicalInfo[ix,iy] = new MazeCellInfo();
			}}
		// nobs 5 gives ceil(1.25) = 2, so 2 by 2 groups, and room (4, 4) falls in group (1, 1).
		int groups = Mathf.CeilToInt(nobs/4.0f);
		mazeGroups = new GameObject[groups,groups];
		for(int gx=0;gx<groups;gx++) {	for(int gy=0;gy<groups;gy++) {
				mazeGroups[gx,gy] = new GameObject("MazeGroup"+gx+"_"+gy);
			}}
		
		createMaze();
		// exit on the north edge, start on the south edge
		exitX = Random.Range(0,nobs);
		startX = Random.Range(0,nobs);
		// Opened before createSections so the top room's north cell becomes walkable and reaches
		// the exit cell at y nobs * 3; with nobs 5 and exitX 2 that is column 7, rows 13, 14 and
		// 15.
		rooms[exitX,nobs-1].north = false;
		createSections();
		createExit();
		
		List<int> freeCells = new List<int>();
		for(int ix=0;ix<size;ix++) {	for(int iy=0;iy<size;iy++) {
				MazeCellInfo cell = mazeLogicalInfo[ix,iy];
				// The exit column's door cell and exit cell, and the start room's centre, are kept
				// free of collectables.
				bool isExit = ix==exitX*3+1 && iy>=nobs*3-1;
				bool isStart = ix==startX*3+1 && iy==1;
				if(cell.isCamminable && !cell.hasTrap && !isExit && !isStart) {
					// One int per cell, ix * size + iy: with size 17, (3, 5) is 56, and
					// placeCollectable gets back 56 / 17 = 3 and 56 % 17 = 5.
					freeCells.Add(ix*size+iy);
				}
			}}
		if(GlobalVariable.quizMode == 1) {
			// Each placement removes its cell from freeCells, so the key and map pieces never
			// share a cell.
			placeCollectable("Key",CollectableObject.Key,freeCells);
		}
		for(int p=0;p<GlobalVariable.mapPartNumberOfPieces;p++) {
			placeCollectable("MapPiece",CollectableObject.Map,freeCells);
		}
		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if(player) {
			// x startX * 3 is the world position of the start room's centre cell, startX * 3 + 1,
			// and z 0 is cell row 1.
			player.transform.position = new Vector3(startX*3,player.transform.position.y,0);
		}
		
		for(int gx=0;gx<groups;gx++) {	for(int gy=0;gy<groups;gy++) {
				mazeGroups[gx,gy].SetActiveRecursively(false);
			}}
	}
	
	// recursive backtracker: every room starts closed on all sides
	void createMaze() {
		rooms = new Room[nobs,nobs];
		bool[,] visited = new bool[nobs,nobs];
		for(int bx=0;bx<nobs;bx++) {	for(int by=0;by<nobs;by++) {
				Room room = new Room();
				room.x = bx;
				room.y = by;
				room.north = true;
				room.south = true;
				room.east = true;
				room.west = true;
				rooms[bx,by] = room;
			}}
		Stack<Room> stack = new Stack<Room>();
		Room current = rooms[Random.Range(0,nobs),Random.Range(0,nobs)];
		visited[current.x,current.y] = true;
		stack.Push(current);
		List<Room> neighbours = new List<Room>();
		while(stack.Count>0) {
			current = stack.Peek();
			neighbours.Clear();
			if(current.y<nobs-1 && !visited[current.x,current.y+1]) neighbours.Add(rooms[current.x,current.y+1]);
			if(current.y>0 && !visited[current.x,current.y-1]) neighbours.Add(rooms[current.x,current.y-1]);
			if(current.x<nobs-1 && !visited[current.x+1,current.y]) neighbours.Add(rooms[current.x+1,current.y]);
			if(current.x>0 && !visited[current.x-1,current.y]) neighbours.Add(rooms[current.x-1,current.y]);
			if(neighbours.Count==0) {
				stack.Pop();
				continue;
			}
			Room next = neighbours[Random.Range(0,neighbours.Count)];
			// Both rooms lose the wall they share, so their open sides agree.
			if(next.y>current.y) {
				current.north = false;
				next.south = false;
			} else if(next.y<current.y) {
				current.south = false;
				next.north = false;
			} else if(next.x>current.x) {
				current.east = false;
				next.west = false;
			} else {
				current.west = false;
				next.east = false;
			}
			visited[next.x,next.y] = true;
			stack.Push(next);
		}
	}
	
	void createSections() {
		SectionsData sectionsData = new SectionsData();
		SectionInstanciateHelper helper = new SectionInstanciateHelper();
		int chance = trapChance[GlobalVariable.mazeDifficultyIndex];
		for(int by=0;by<nobs;by++) {	for(int bx=0;bx<nobs;bx++) {
				Room room = rooms[bx,by];
				int cx = bx*3+1;
				int cy = by*3+1;
				// A room's open side frees the cell between its centre and the edge; the neighbour
				// frees its own, so two walkable cells join centres 3 apart, like (1, 2) and (1,
				// 3) between rooms (0, 0) and (0, 1).
				mazeLogicalInfo[cx,cy].isCamminable = true;
				if(!room.north) mazeLogicalInfo[cx,cy+1].isCamminable = true;
				if(!room.south) mazeLogicalInfo[cx,cy-1].isCamminable = true;
				if(!room.east) mazeLogicalInfo[cx+1,cy].isCamminable = true;
				if(!room.west) mazeLogicalInfo[cx-1,cy].isCamminable = true;
				
				GameObject group = mazeGroups[bx/4,by/4];
				SectionInstanciateData data = helper.getSectionInstanciateDataFromRoomBit(room.getRoomBit());
				addToGroup(Instantiate(Resources.Load(sectionsData.items[data.sectionIndex].sectionName),cellPosition(cx,cy),Quaternion.AngleAxis(data.rotate,Vector3.up)),group);
				
				// the same draws whatever the difficulty, so a harder one only adds traps
				int roll = Random.Range(0,100);
				int pick = Random.Range(0,1000);
				int variantRoll = Random.Range(0,100);
				int variantPick = Random.Range(0,1000);
				// Start and exit rooms never get a trap, though they may still get a variant.
				bool isStartOrExit = (by==0 && bx==startX) || (by==nobs-1 && bx==exitX);
				TrapPositionData[] spots = sectionsData.items[data.sectionIndex].trapPositions;
				if(!isStartOrExit && roll<chance && spots.Length>0) {
					// pick % spots.Length picks one of the section's trap spots with the same draw
					// at every difficulty.
					placeSpot(spots[pick%spots.Length],data.rotate,cx,cy,true,group);
				}
				spots = sectionsData.variantItems[data.sectionIndex].trapPositions;
				if(variantRoll<variantChance && spots.Length>0) {
					placeSpot(spots[variantPick%spots.Length],data.rotate,cx,cy,false,group);
				}
			}}
	}
	
	void placeSpot(TrapPositionData spot, float sectionRotate, int cx, int cy, bool isTrap, GameObject group) {
		// The spot is turned with its section: (1, 0) under a 90 degree turn about up becomes (0,
		// 0, -1), the cell just south of the centre.
		Vector3 offset = Quaternion.AngleAxis(sectionRotate,Vector3.up)*new Vector3(spot.x,0,spot.y);
		int ix = cx+Mathf.RoundToInt(offset.x);
		int iy = cy+Mathf.RoundToInt(offset.z);
		MazeCellInfo cell = mazeLogicalInfo[ix,iy];
		// The trap goes first, so a variant on a trapped cell is dropped; variants do not set
		// hasTrap.
		if(cell.hasTrap) {
			return;
		}
		float rotation = sectionRotate+spot.rotate;
		if(isTrap) {
			cell.hasTrap = true;
			cell.trapRotation = rotation;
		}
		addToGroup(Instantiate(Resources.Load(spot.trapName),cellPosition(ix,iy),Quaternion.AngleAxis(rotation,Vector3.up)),group);
	}
	
	void createExit() {
		int cx = exitX*3+1;
		// y nobs * 3 is in the border row, outside every room; the door at cy - 1 sits on the top
		// room's north opening.
		int cy = nobs*3;
		GameObject group = mazeGroups[exitX/4,(nobs-1)/4];
		mazeLogicalInfo[cx,cy].isCamminable = true;
		addToGroup(Instantiate(Resources.Load("Finish"),cellPosition(cx,cy),Quaternion.identity),group);
		if(GlobalVariable.quizMode == 1) {
			addToGroup(Instantiate(Resources.Load("FinishDoor"),cellPosition(cx,cy-1),Quaternion.identity),group);
		}
	}
	
	void placeCollectable(string prefabName, CollectableObject kind, List<int> freeCells) {
		int size = mazeLogicalInfo.GetLength(0);
		int n = Random.Range(0,freeCells.Count);
		int ix = freeCells[n]/size;
		int iy = freeCells[n]%size;
		freeCells.RemoveAt(n);
		mazeLogicalInfo[ix,iy].collectableObject = kind;
		// Dividing by 3 gives the room, and by 4 more its group.
		addToGroup(Instantiate(Resources.Load(prefabName),cellPosition(ix,iy),Quaternion.identity),mazeGroups[ix/3/4,iy/3/4]);
	}
	
	Vector3 cellPosition(int ix, int iy) {
		// Cell i stands at world i - 1, so room centres fall on multiples of 3.
		return new Vector3(ix-1,0,iy-1);
	}
	
	void addToGroup(Object obj, GameObject group) {
		((GameObject)obj).transform.parent = group.transform;
	}
}
