/*
 * Turns a one-based section number into a zero-based index (3 gives 2) and keeps its rotation.
 */
using UnityEngine;

public class SectionInstanciateData {
	public int sectionIndex;
	public float rotate;
	
	public SectionInstanciateData (int n, float angle)
	{
		sectionIndex = n-1;
		rotate = angle;
	}

}
