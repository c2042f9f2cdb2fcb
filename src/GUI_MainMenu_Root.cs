/*
 * Top-level main menu. Its active buttons start a camera fade with a scene name, slide to the
 * options submenu, or quit. The inactive state lists the same five entries as labels.
 */
using UnityEngine;

public class GUI_MainMenu_Root : GUI_MenuBase
{
	public GUI_MainMenu_Root(Gui_MainMenu _m) : base(_m)
	{
		
	}
	
	public override int numberOfRows()
	{
		return 5;
	}
	
	protected override void initMenuElements()
	{
		menuElements = new string[6];
        menuElements[0] = "New Escape";
        menuElements[1] = "Options";
        menuElements[2] = "Records";
        menuElements[3] = "Tutorial";
        menuElements[4] = "Credits";
		menuElements[5] = "Exit";
	}
	
	public override void renderMenuInactive()
	{
        GUILayout.Label(menuElements[0]);
        GUILayout.Label(menuElements[1]);
        GUILayout.Label(menuElements[3]);
        GUILayout.Label(menuElements[4]);
		GUILayout.Label(menuElements[5]);
	}
	
	public override void renderMenuActive()
	{
		
		
        if ( SoundEffectsManager.GUILayout_Button(menuElements[0]) ) 
        {	
            CameraFade.GetInstance().FadeOut("OptionMenu");
        }
		
		if ( SoundEffectsManager.GUILayout_Button(menuElements[1]) ) 
		{
			// Unlike the other entries, this one stays in the scene and asks the owning
			// Gui_MainMenu to slide to the options menu.
			setNextMenu(Gui_MainMenu.MenuKind.OptionMenu);
		}

        if (SoundEffectsManager.GUILayout_Button(menuElements[3])) 
        {
			CameraFade.GetInstance().FadeOut("Tutorial");
		}
		
		if ( SoundEffectsManager.GUILayout_Button(menuElements[4])) 
		{
			CameraFade.GetInstance().FadeOut("Credits");
		}
		
		if ( SoundEffectsManager.GUILayout_Button(menuElements[5])) 
		{
			// Application.Quit does nothing in the editor.
			Application.Quit();
		}

	}
}
