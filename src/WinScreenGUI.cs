/*
 * Shows the finished level's name, its time and the best time, and stores a new best in
 * PlayerPrefs under a key built from difficulty, size and key mode. Start works everything out
 * once, and OnGUI only draws the stored values and offers Menu or Retry, which reloads Game.
 */
using UnityEngine;

public class WinScreenGUI : BasicGUIFunction {

	private float currentTimeElapsed;
	private float currentRecord;
	private string levelName;

	protected override void Start () {
		base.Start ();
		levelName = sizeStrings [GlobalVariable.mazeSizeIndex] + " - " + difficultyStrings [GlobalVariable.mazeDifficultyIndex];
		if( GlobalVariable.quizMode == 1 ){
			levelName += " - Key";
		}
		currentTimeElapsed = GlobalVariable.justCompletedLevelTime - GlobalVariable.levelTimeStart;
		// A zero or negative difference becomes 1, so the stored record is always positive.
		if (currentTimeElapsed <= 0 ) currentTimeElapsed = 1;

		// For example, difficulty 2, size 1 and key mode on give 2_1_1, and with key mode off the
		// key is 2_1.
		string exString = GlobalVariable.mazeDifficultyIndex.ToString()+"_"+
			GlobalVariable.mazeSizeIndex.ToString();
		if (GlobalVariable.quizMode == 1) exString += "_" + GlobalVariable.quizMode.ToString();
		if (GlobalVariable.timeLimit > 0) {
			// Sent only when a time limit is set, as truncated hundredths, so 12.345 gives 1234.
			GameCenter.ReportToLeaderBoard("lead"+exString,(long)(currentTimeElapsed*100));
		}

		// A first finish stores its time, and later finishes overwrite it only when strictly
		// lower, so a tie keeps the old record.
		if (!PlayerPrefs.HasKey(exString))
		{
			currentRecord = currentTimeElapsed;
			PlayerPrefs.SetFloat(exString,currentRecord);
			PlayerPrefs.Save();
		}
		else
		{
			currentRecord = PlayerPrefs.GetFloat(exString);
			if (currentTimeElapsed < currentRecord)
			{
				currentRecord = currentTimeElapsed;
				PlayerPrefs.SetFloat(exString,currentRecord);
				PlayerPrefs.Save();
			}
		}
	}

	void Update () {

	}

	void OnGUI(){

		GUI.skin = selectedSkinHuge;

		GUIStyle styleCenter = new GUIStyle();
		styleCenter.alignment = TextAnchor.UpperCenter;
		styleCenter.normal.textColor = Color.black;

		GUI.Label(new Rect(0,0,Screen.width,Screen.height), levelName, styleCenter);

		GUI.skin = selectedSkinBig;
		GUI.Label(new Rect(0,Screen.height * 0.2f,Screen.width,Screen.height), "time elapsed", styleCenter);
		GUI.Label(new Rect(0,Screen.height * 0.3f,Screen.width,Screen.height), FormatTime(currentTimeElapsed), styleCenter);
		GUI.Label(new Rect(0,Screen.height * 0.43f,Screen.width,Screen.height), "your record", styleCenter);
		GUI.Label(new Rect(0,Screen.height * 0.53f,Screen.width,Screen.height), FormatTime(currentRecord), styleCenter);
		
		if ( backMenu("Menu",true,selectedSkinBig)) {
			CameraFade.GetInstance().FadeOut("MainMenu");
		}
		if ( forwardMenu("Retry",true,selectedSkinBig)) {
			CameraFade.GetInstance().FadeOut("Game");
		}
	}
	
}
