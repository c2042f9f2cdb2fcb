/*
 * Options submenu that shows and toggles the audio, input and violence settings. Input and
 * violence are stored as 0/1 ints in PlayerPrefs. Each press flips and saves the value at once,
 * and the labels read it back every frame. Audio mode goes through BackgroundMusicManager instead.
 */
using UnityEngine;

public class GUI_MainMenu_Options : GUI_MenuBase
{
	public GUI_MainMenu_Options(Gui_MainMenu _m) : base(_m)
	{
		
	}
	
	public override int numberOfRows()
	{
		// Matches the three rows drawn in either state; the main menu uses it to size its group.
		return 3;
	}
	
	protected override void initMenuElements()
	{
        
        menuElements = new string[3];
        menuElements[0] = "Audio";
        menuElements[1] = "Input";
        menuElements[2] = "Violence";
	}
	
	public override void renderMenuInactive()
	{
        // The inactive state shows plain labels with the current values, so nothing is clickable
        // while the menu slides.
        GUILayout.Label("Audio:" + BackgroundMusicManager.getCurrentAudioMode());
        GUILayout.Label("Input:" + getInputTypeModeDescription());
        GUILayout.Label("Violence:" + getViolenceModeDescription());
	}
	
	public override void renderMenuActive()
	{
        
        if ( SoundEffectsManager.GUILayout_Button("Audio:" + BackgroundMusicManager.getCurrentAudioMode() )) 
        {
            BackgroundMusicManager.SwitchAudioMode();
        }
		
        if ( SoundEffectsManager.GUILayout_Button("Input:" + getInputTypeModeDescription())) 
        {
            switchInputTypeMode();
        }
		
		if ( SoundEffectsManager.GUILayout_Button("Violence:" + getViolenceModeDescription())) 
        {
			switchViolenceMode();
		}
	}
	
	public void switchInputTypeMode()
	{
        // A missing key reads as 0, so the first press stores 1; any value other than 0 flips back
        // to 0.
        int currentMode = PlayerPrefs.GetInt("inputTypeMode", 0);
        if(currentMode == 0)
        {
            currentMode = 1;
        }
        else
        {
            currentMode = 0;
        }
        PlayerPrefs.SetInt("inputTypeMode", currentMode);
        // Save writes PlayerPrefs to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();
	}
	
	public string getInputTypeModeDescription()
	{
        int currentInputMode = PlayerPrefs.GetInt("inputTypeMode", 0);
        if(currentInputMode == 0)
        {
            return "Free Stick";
        }
        else
        {
            return "D-Pad";
        }
	}
	
	public void switchViolenceMode()
	{
        // The default here is 1, so with nothing stored the label reads "No". The first press
        // stores 0, which is shown as "Yes".
        int currentViolenceMode = PlayerPrefs.GetInt("violenceMode", 1);
        if(currentViolenceMode == 0)
        {
            currentViolenceMode = 1;
        }
        else
        {
            currentViolenceMode = 0;
        }
		PlayerPrefs.SetInt("violenceMode", currentViolenceMode);
        PlayerPrefs.Save();
	}
	
	public string getViolenceModeDescription()
	{
        int currentViolenceMode = PlayerPrefs.GetInt("violenceMode", 1);
        if(currentViolenceMode == 0)
        {
            return "Yes";
        }
        else
        {
            return "No";
        }
	}
}
