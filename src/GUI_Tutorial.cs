/*
 * Tutorial scene GUI with one back button at the top that fades to the main menu scene.
 */
using UnityEngine;

public class GUI_Tutorial : BasicGUIFunction {
    protected override void Start()
	{
		base.Start();
	}
	
	void OnGUI()
    {
		if( backMenu("Menu", true, selectedSkinBig) )
        {
            CameraFade.GetInstance().FadeOut("MainMenu");
        }
	}
}
