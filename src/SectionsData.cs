/*
 * Holds fixed tables of where each of the six maze section pieces can take a trap or a variant
 * piece. Each entry holds a name string, an x,y offset between -1 and 1, and a rotation of 0, 90,
 * 180 or 270. The constructor fills items and variantItems slot by slot, and slot k of both arrays
 * gets the same name, Section_(k+1), matching the zero-based index from SectionInstanciateData.
 * One offset appears once for each trap kind, so a list holds every candidate pairing rather than
 * one trap per spot.
 */
using UnityEngine;

/// <summary>
/// Holds one candidate placement, storing the offset, name and rotation exactly as passed in, with
/// no checks.
/// </summary>
public class TrapPositionData {
	public int x;
	public int y;
	public string trapName;
	public float rotate;

	public TrapPositionData (int _x, int _y, string _trapName, float _rotate)
	{
		x = _x;
		y = _y;
		trapName = _trapName;
		rotate = _rotate;
	}
}

/// <summary>
/// Holds a section name and its placement list, and trapPositions stays null until the SectionsData
/// constructor assigns it.
/// </summary>
public class SectionData {
	public string sectionName;
	public TrapPositionData[] trapPositions;

	public SectionData ()
	{
	}
}

/// <summary>
/// All building happens in the constructor, so each new SectionsData allocates its own fresh arrays
/// and entries.
/// </summary>
public class SectionsData {
	public SectionData[] items;
	public SectionData[] variantItems;
	
	public SectionsData ()
	{
		// Both arrays hold exactly six slots, and the loop below names all of them before any trap
		// list is set.
		items = new SectionData[6];
		variantItems = new SectionData[6];
		
		// init each items
		for (int i = 1; i <= 6; i++) {
			items[i-1] = new SectionData();
			// In this custom numeric format the trailing 0 is a digit placeholder and the other
			// characters are copied, so i = 4 gives Section_4 in slot 3.
			items[i-1].sectionName = i.ToString("Section_0");
			variantItems[i-1] = new SectionData();
			variantItems[i-1].sectionName = i.ToString("Section_0");
			
		}
		
		// items[0] _ | _ | _
		int itemIndex = 0;
		// Slot 0 is the corridor piece for two opposite closed sides (bits 3 and 12). Every spot
		// lies on x = 0 with y from -1 to 1, and Trap_Gate has no entry at (0,1).
		items [itemIndex].trapPositions = new TrapPositionData[] {
				new TrapPositionData(0, -1,"DoorTrap", 90),
				new TrapPositionData(0, 0,"DoorTrap", 90),
				new TrapPositionData(0, 1,"DoorTrap", 270),
				
				new TrapPositionData(0, -1,"FlameTrap_floor",0),
				new TrapPositionData(0, 0,"FlameTrap_floor",0),
				new TrapPositionData(0, 1,"FlameTrap_floor",0),

				new TrapPositionData(0, -1,"BladeTrap_Floor",0),
				new TrapPositionData(0, 0,"BladeTrap_Floor",0),
				new TrapPositionData(0, 1,"BladeTrap_Floor",0),
			
				new TrapPositionData(0, -1,"WallTrap",90),
				new TrapPositionData(0, 0,"WallTrap",90),
				new TrapPositionData(0, 1,"WallTrap",90),
				
				new TrapPositionData(0, -1,"Catapult",90),
				new TrapPositionData(0, 0,"Catapult",90),
				new TrapPositionData(0, 1,"Catapult",90),
				
				new TrapPositionData(0, -1,"Trap_Grinder",90),
				new TrapPositionData(0, 0,"Trap_Grinder",90),
				new TrapPositionData(0, 1,"Trap_Grinder",90),
				
				new TrapPositionData(0, -1,"Trap_Gate",90),
				new TrapPositionData(0, 0,"Trap_Gate",90),
				
				new TrapPositionData(0, -1,"Oil",0),
				new TrapPositionData(0, 0,"Oil",90),
				new TrapPositionData(0, 1,"Oil",0),
				
			};
		// Each itemIndex++ moves to the next section, so the blocks must stay in index order. Moving
		// one gives its trap list to another section.
		itemIndex++;
		// items[1] |_| _ |
		// all available
		items [itemIndex].trapPositions = new TrapPositionData[] {
				new TrapPositionData(-1, 0, "DoorTrap", 180),
				new TrapPositionData(0, 0, "DoorTrap", 0),
				new TrapPositionData(0, -1, "DoorTrap", 90),
				
				new TrapPositionData(-1, 0,"FlameTrap_floor",0),
				new TrapPositionData(0, 0,"FlameTrap_floor",0),
				new TrapPositionData(0, -1,"FlameTrap_floor",0),

				new TrapPositionData(-1, 0,"BladeTrap_Floor",0),
				new TrapPositionData(0, 0,"BladeTrap_Floor",0),
				new TrapPositionData(0, -1,"BladeTrap_Floor",0),
				
				new TrapPositionData(-1, 0,"WallTrap",0),
				new TrapPositionData(0, -1, "WallTrap", 90),
				
				new TrapPositionData(-1, 0, "Catapult", 0),
				new TrapPositionData(0, -1, "Catapult", 90),
				
				new TrapPositionData(-1, 0, "Trap_Grinder", 0),
				new TrapPositionData(0, -1, "Trap_Grinder", 90),
				
				
				new TrapPositionData(-1, 0, "Oil", 0),
				new TrapPositionData(0, 0, "Oil", 90),
				new TrapPositionData(0, -1, "Oil", 270),
				
			};
		// Index 2 is the piece the helper picks for a room with no closed side (bit 0). It allows all
		// five spots, including both x offsets.
		itemIndex++;
		// items[2] _ | _
		// all available
		items [itemIndex].trapPositions = new TrapPositionData[] {
				new TrapPositionData(-1, 0, "DoorTrap", 0),
				new TrapPositionData(1, 0, "DoorTrap", 0),
				new TrapPositionData(0, 0, "DoorTrap", 0),
				new TrapPositionData(0, -1, "DoorTrap", 0),
				new TrapPositionData(0, 1, "DoorTrap", 0),
				
				new TrapPositionData(-1, 0, "FlameTrap_floor",0),
				new TrapPositionData(1, 0,"FlameTrap_floor",0),
				new TrapPositionData(0, 0,"FlameTrap_floor",0),
				new TrapPositionData(0, -1,"FlameTrap_floor",0),
				new TrapPositionData(0, 1,"FlameTrap_floor",0),

				new TrapPositionData(-1, 0,"BladeTrap_Floor",0),
				new TrapPositionData(1, 0,"BladeTrap_Floor",0),
				new TrapPositionData(0, 0,"BladeTrap_Floor",0),
				new TrapPositionData(0, -1,"BladeTrap_Floor",0),
				new TrapPositionData(0, 1,"BladeTrap_Floor",0),
				
				new TrapPositionData(-1, 0,"WallTrap",0),
				new TrapPositionData(1, 0,"WallTrap",0),
				new TrapPositionData(0, -1, "WallTrap", 90),
				new TrapPositionData(0, 1, "WallTrap", 90),
				
				new TrapPositionData(-1, 0, "Catapult", 0),
				new TrapPositionData(1, 0, "Catapult", 0),
				new TrapPositionData(0, -1, "Catapult", 90),
				new TrapPositionData(0, 1, "Catapult", 90),
				
				new TrapPositionData(-1, 0, "Trap_Grinder", 0),
				new TrapPositionData(1, 0, "Trap_Grinder", 0),
				new TrapPositionData(0, -1, "Trap_Grinder", 90),
				new TrapPositionData(0, 1, "Trap_Grinder", 90),
				
				
				
				new TrapPositionData(-1, 0, "Oil", 0),
				new TrapPositionData(1, 0, "Oil", 90),
				new TrapPositionData(0, 0, "Oil", 180),
				new TrapPositionData(0, -1, "Oil", 270),
				new TrapPositionData(0, 1, "Oil", 0),
				
			};
		// Index 3 serves rooms with a single closed side. It has two Trap_Gate spots, (0,1) and (0,0),
		// both turned 270.
		itemIndex++;
		// items[3] |_ | _
		// all available
		items [itemIndex].trapPositions = new TrapPositionData[] {
			
			new TrapPositionData(-1, 0, "DoorTrap", 180),
			new TrapPositionData(0, 0, "DoorTrap", 0),
			new TrapPositionData(0, -1, "DoorTrap", 90),
			new TrapPositionData(0, 1, "DoorTrap", 270),
			
			new TrapPositionData(-1, 0,"FlameTrap_floor",0),
			new TrapPositionData(0, 0,"FlameTrap_floor",0),
			new TrapPositionData(0, -1,"FlameTrap_floor",0),
			new TrapPositionData(0, 1,"FlameTrap_floor",0),
			
			new TrapPositionData(-1, 0,"BladeTrap_Floor",0),
			new TrapPositionData(0, 0,"BladeTrap_Floor",0),
			new TrapPositionData(0, -1,"BladeTrap_Floor",0),
			new TrapPositionData(0, 1,"BladeTrap_Floor",0),
			
			new TrapPositionData(-1, 0,"WallTrap",0),
			new TrapPositionData(0, -1, "WallTrap", 90),
			new TrapPositionData(0, 1, "WallTrap", 90),
			
			new TrapPositionData(-1, 0, "Catapult", 0),
			new TrapPositionData(0, -1, "Catapult", 90),
			new TrapPositionData(0, 1, "Catapult", 90),
			
			new TrapPositionData(-1, 0, "Trap_Grinder", 0),
			new TrapPositionData(0, -1, "Trap_Grinder", 90),
			new TrapPositionData(0, 1, "Trap_Grinder", 90),

			new TrapPositionData(0, 1, "Trap_Gate", 270),
			new TrapPositionData(0, 0, "Trap_Gate", 270),

			new TrapPositionData(-1, 0, "Oil", 0),
			new TrapPositionData(0, 0, "Oil", 90),
			new TrapPositionData(0, -1, "Oil", 180),
			new TrapPositionData(0, 1, "Oil", 270),
			
		};
		// Index 4 serves rooms with three closed sides and equals
		// SectionInstanciateHelper.BLIND_WAY_SECTIONINDEX. Only (1,0) and (0,0) take traps.
		itemIndex++;
		//items[4] _|_|| _
		items [itemIndex].trapPositions = new TrapPositionData[] {
			new TrapPositionData(1, 0, "DoorTrap", 0),
			new TrapPositionData(0, 0, "DoorTrap", 180),

			new TrapPositionData(1, 0,"BladeTrap_Floor",0),
			new TrapPositionData(0, 0,"BladeTrap_Floor",0),

			new TrapPositionData(1, 0,"FlameTrap_floor",0),
			new TrapPositionData(0, 0,"FlameTrap_floor",0),
						
			new TrapPositionData(1, 0, "WallTrap", 0),
			new TrapPositionData(0, 0, "WallTrap", 0),

			new TrapPositionData(1, 0, "Catapult", 0),
			new TrapPositionData(0, 0, "Catapult", 0),

			new TrapPositionData(1, 0, "Trap_Grinder", 0),
			new TrapPositionData(0, 0, "Trap_Grinder", 0),

			new TrapPositionData(0, 0, "Trap_Gate", 180),
				
			new TrapPositionData(1, 0, "Oil", 0),
			new TrapPositionData(0, 0, "Oil", 0),
				
			};
		// Index 5 is the piece with four closed sides. It gets an empty array rather than null, so code
		// iterating it sees no traps instead of failing.
		itemIndex++;
		//items[5] SPAWN
		items [itemIndex].trapPositions = new TrapPositionData[]{};
		// Next come the variant lists, built in slot order like items. variantItems[0], the
		// corridor, uses only x = 0 and holds Var_CollapsedCorridor at the centre alone.
		itemIndex++;
		
		// variant items
		
		int variantIndex = 0;
		// no more walls
		variantItems[variantIndex].trapPositions = new TrapPositionData[]{
			new TrapPositionData(0,0,"Var_CollapsedCorridor",0),
			
			new TrapPositionData(0,0,"Var_CollapsedCorridorMini",0),
			new TrapPositionData(0, -1,"Var_CollapsedCorridorMini",0),
			new TrapPositionData(0, 1,"Var_CollapsedCorridorMini",0),
			
			new TrapPositionData(0,0,"Var_Shrinkage",0),
			new TrapPositionData(0, -1,"Var_Shrinkage",0),
			new TrapPositionData(0, 1,"Var_Shrinkage",0),
		};
		// Slot 1, the corner piece, has spots only at (-1,0) and (0,-1). Pieces on an x offset
		// turn 90 and those on a y offset turn 0.
		variantIndex++;
		// Gate |_
		variantItems[variantIndex].trapPositions = new TrapPositionData[]{
			new TrapPositionData(-1, 0,"Var_CollapsedCorridorMini",90),
			new TrapPositionData(0, -1,"Var_CollapsedCorridorMini",0),
			
			new TrapPositionData(-1, 0,"Var_Shrinkage",90),
			new TrapPositionData(0, -1,"Var_Shrinkage",0),
			
		};
		// Slot 2, the piece with no closed side, uses all four edge offsets with the same 90/0
		// rotation rule.
		variantIndex++;
		// Gate  _|_
		variantItems[variantIndex].trapPositions = new TrapPositionData[]{
			new TrapPositionData(-1, 0,"Var_CollapsedCorridorMini",90),
			new TrapPositionData(1, 0,"Var_CollapsedCorridorMini",90),
			new TrapPositionData(0, -1,"Var_CollapsedCorridorMini",0),
			new TrapPositionData(0, 1,"Var_CollapsedCorridorMini",0),
			
			new TrapPositionData(-1, 0,"Var_Shrinkage",90),
			new TrapPositionData(1, 0,"Var_Shrinkage",90),
			new TrapPositionData(0, -1,"Var_Shrinkage",0),
			new TrapPositionData(0, 1,"Var_Shrinkage",0),
		};
		// Slot 3, with one closed side, uses three edge offsets and leaves out (1,0).
		variantIndex++;
		// Gate |_|
		variantItems[variantIndex].trapPositions = new TrapPositionData[]{
			new TrapPositionData(-1, 0,"Var_CollapsedCorridorMini",90),
			new TrapPositionData(0, -1,"Var_CollapsedCorridorMini",0),
			new TrapPositionData(0, 1,"Var_CollapsedCorridorMini",0),
			
			new TrapPositionData(-1, 0,"Var_Shrinkage",90),
			new TrapPositionData(0, -1,"Var_Shrinkage",0),
			new TrapPositionData(0, 1,"Var_Shrinkage",0),
		};
		// Slot 4, with three closed sides, has a single spot at (0,-1) holding
		// Var_CollapsedDeadEnd turned 270.
		variantIndex++;
		// Gate
		variantItems[variantIndex].trapPositions = new TrapPositionData[]{
			new TrapPositionData(0, -1,"Var_CollapsedDeadEnd",270),
			
		};
		// Slot 5, with four closed sides, gets an empty array rather than null.
		variantIndex++;
		
		// Gate
		variantItems[variantIndex].trapPositions = new TrapPositionData[]{
			
		};
		variantIndex++;
	}
}
