/*
 * Holds static settings and game state shared across scenes; mazeSizeIndex selects both the block
 * count and the minimap texture size from parallel tables.
 */
using UnityEngine;

public static class GlobalVariable {
	
	public static int gameVersion = 1;
	
	
	public static float backgroundTextureRatio = 1.5f;
	public static int aspectedWidth = 480;
	
	public static int mazeSizeIndex = 0;
	
	public static int mazeDifficultyIndex = 0;
	
	public static int mazeTime = 0;
	
	public static float justCompletedLevelTime;
	
	public static float levelTimeStart;

	public static float timeLimit;
		
	public static int mapPartNumberOfPieces = 16;
	
	public static int mapPartNumberOfPiecesForLathe = 4;
	
	public static int quizMode = 0;

	/// <summary>
	/// mazeSizeIndex must stay within 0..2 to index these tables.
	/// </summary>
	private static int[] mazeDimensions = {12, 18, 24};
	
	private static int[] miniMapTextureSizeDimensions = {64,64,128};
	
	public static bool isLiteVersion = false;
	
	public static int getMiniMapTextureSizeDimensions(){
		return miniMapTextureSizeDimensions[mazeSizeIndex];
	}
	
	/// <summary>
	/// Scales the block count by three; index 1 gives 18 blocks and 54.
	/// </summary>
	public static float getMazeDimension(){
		return getMazeNumberOfBlock()*3;
	}
	
	public static int getMazeNumberOfBlock(){
		return mazeDimensions[mazeSizeIndex];
	}
}
