using UnityEngine;

public class Room {
	public int x;
	public int y;
	public bool east;
	public bool west;
	public bool north;
	public bool south;
	
	/// <summary>
	/// One flag per closed side: north 1, south 2, east 4, west 8. North plus west gives 9, and the
	/// result always stays within 0..15.
	/// </summary>
	public int getRoomBit ()
	{
		int bit = 0;
		if (north)
			bit += 1;
		if (south)
			bit += 2;
		if (east)
			bit += 4;
		if (west)
			bit += 8;
		
		return bit;
	}
}
