/*
 * Maps a room's wall bitmask from Room.getRoomBit to the section piece and rotation that build it.
 */
using UnityEngine;

public class SectionInstanciateHelper {

	public static int BLIND_WAY_SECTIONINDEX = 4;

	private SectionInstanciateData[] sectionInstanciateDatas;

	/// <summary>
	/// Indexed by bit 0..15. Bit 9 (north and west closed) gives section 2 at 270, which is
	/// sectionIndex 1. Three closed sides (7, 11, 13, 14) use section 5, index 4.
	/// </summary>
	public SectionInstanciateHelper ()
	{
		sectionInstanciateDatas = new SectionInstanciateData[]{
			new SectionInstanciateData(3,0),	//0
			new SectionInstanciateData(4,270),  //1
			new SectionInstanciateData(4,90),  //2
			new SectionInstanciateData(1,90),  //3
			new SectionInstanciateData(4,0),  //4
			new SectionInstanciateData(2,0),  //5
			new SectionInstanciateData(2,90),  //6
			new SectionInstanciateData(5,180),  //7
			new SectionInstanciateData(4,180),  //8
			new SectionInstanciateData(2,270),  //9
			new SectionInstanciateData(2,180),  //10
			new SectionInstanciateData(5,0),  //11
			new SectionInstanciateData(1,0),  //12
			new SectionInstanciateData(5,90),  //13
			new SectionInstanciateData(5,270),  //14
			new SectionInstanciateData(6,0)  //15
		};
	}

	/// <summary>
	/// There is no range check, so a bit outside 0..15 throws IndexOutOfRangeException.
	/// </summary>
	public SectionInstanciateData getSectionInstanciateDataFromRoomBit(int bit){
		return sectionInstanciateDatas [bit];
	}

}
