/*
 * Draws the maze options screen: four label-and-toolbar rows for key mode, time, size and
 * difficulty, then a Menu button and a pulsing escape! button that fade out to the MainMenu or
 * Game scene. Each toolbar writes its choice straight back into GlobalVariable, where WinScreenGUI
 * later reads size, difficulty and key mode. In the lite version the key row goes through
 * Lite_Toolbar, which holds it at the first option.
 */
using UnityEngine;

public class Gui_OptionChoice : BasicGUIFunction {

	public Texture2D background;

	public Rect optionZoneRect= new Rect(0f,0f,250f,160f);
	public float MoveDown = 20;

	protected override void Start(){
		base.Start ();
		// Scales every component by Screen.width / GlobalVariable.aspectedWidth and centres the
		// box vertically, pushed down by the scaled MoveDown.
		optionZoneRect = new Rect((optionZoneRect.x)*Screen.width/GlobalVariable.aspectedWidth,
										MoveDown*Screen.width/GlobalVariable.aspectedWidth+Screen.height/2 - (optionZoneRect.height/2)*Screen.width/GlobalVariable.aspectedWidth,
										optionZoneRect.width*Screen.width/GlobalVariable.aspectedWidth,
										optionZoneRect.height*Screen.width/GlobalVariable.aspectedWidth);


	}

	void OnGUI(){
		Color c_normal=new Color(0.7f,0.7f,0.96f);
		GUI.skin = selectedSkin;
		// Leaves room for five label rows and their vertical margins, plus 2% of the screen width.
		// For example, lineHeight 20, vertical margin 8 and width 1000 give 100 + 40 + 20 = 160
		// pixels.
		float fieldHeight = GUI.skin.label.lineHeight*5+GUI.skin.label.margin.vertical*5+Screen.width*0.02f;
		GUI.skin = selectedSkin;
		// Rebuilt on every OnGUI call, 2% of the width in from the left and fieldHeight up from
		// the bottom, so the rows follow the current skin and screen size.
		optionZoneRect = new Rect(0.02f*Screen.width,Screen.height-fieldHeight,Screen.width,Screen.height);

		GUI.BeginGroup(optionZoneRect);
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Label("KEY:");
		// Toolbars draw tinted light blue, and the colour goes back to white before the next row's
		// label.
		GUI.color=c_normal;
		if (GlobalVariable.isLiteVersion) {
			GlobalVariable.quizMode=Lite_Toolbar(GlobalVariable.quizMode,quizStrings,0);
		} else {
			GlobalVariable.quizMode=SoundEffectsManager.GUILayout_Toolbar(GlobalVariable.quizMode,quizStrings);
		}
		GUI.color=Color.white;
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("TIME:");
		GUI.color=c_normal;
		GlobalVariable.mazeTime=SoundEffectsManager.GUILayout_Toolbar(GlobalVariable.mazeTime,timeStrings);
		GUI.color=Color.white;
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("SIZE:");
		GUI.color=c_normal;
		GlobalVariable.mazeSizeIndex=SoundEffectsManager.GUILayout_Toolbar(GlobalVariable.mazeSizeIndex,sizeStrings);
		GUI.color=Color.white;
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("DIFFICULTY:");
		GUI.color=c_normal;
		GlobalVariable.mazeDifficultyIndex=SoundEffectsManager.GUILayout_Toolbar(GlobalVariable.mazeDifficultyIndex,difficultyStrings);
		GUI.color=Color.white;
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUI.EndGroup();

		if (backMenu("Menu",true,selectedSkinBig)) {
			CameraFade.GetInstance().FadeOut("MainMenu");
		}

		// Alpha swings between 0.5 and 1.0 about every 0.9 seconds, so the escape! button pulses.
		float a =Mathf.Cos(Time.time*7) * 0.25f +0.75f;
		GUI.color=new Color(1f,1f,1f,a);
		if (forwardMenu("escape!",false,selectedSkinBig)) {
			CameraFade.GetInstance().FadeOut("Game");
		}

	}
	
	/// <summary>
	/// Refuses any index above max by keeping the old selection and playing sound 1, and plays
	/// sound 0 on a real change. With max 0 and selected 0, a click on index 2 returns 0 and plays
	/// only sound 1.
	/// </summary>
	public static int Lite_Toolbar(int selected, string[] values,int max){
		int toolbarSelected = GUILayout.Toolbar(selected,values);
		if (toolbarSelected > max) {
			toolbarSelected = selected;
			SoundEffectsManager.PlaySoundEffect(1);
		}
		if (toolbarSelected != selected) {
			SoundEffectsManager.PlaySoundEffect(0);
		}
		return toolbarSelected;
	}
}
