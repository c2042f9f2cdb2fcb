/*
 * Records submenu whose active buttons open the platform's achievements and leaderboards screens
 * through Unity's Social API; the inactive state shows the same two entries as labels.
 */
using UnityEngine;

public class GUI_MainMenu_Records : GUI_MenuBase
{
	
	public GUI_MainMenu_Records(Gui_MainMenu _m) : base(_m)
	{
		
	}
	
	public override int numberOfRows()
	{
		// Two rows, matching the two entries drawn in each state.
		return 2;
	}

	protected override void initMenuElements()
	{
        menuElements = new string[3];
		menuElements[0] = "Achievements";
		menuElements[1] = "Leaderboards";
        menuElements[2] = "[ADMIN] Reset Achievements";
	}
	
	public override void renderMenuInactive()
	{
        GUILayout.Label(menuElements[0]);
        GUILayout.Label(menuElements[1]);
	}
    
    public override void renderMenuActive()
	{
        if ( SoundEffectsManager.GUILayout_Button(menuElements[0]) ) 
		{		
			Social.ShowAchievementsUI();
		}
		
		if ( SoundEffectsManager.GUILayout_Button(menuElements[1])) 
		{		
			Social.ShowLeaderboardUI();
		}
    }
}
