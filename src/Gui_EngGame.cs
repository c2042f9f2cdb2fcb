/*
 * End-of-game screen: Menu at the bottom left fades to the main menu scene, and Retry at the
 * bottom right fades to the game scene.
 */
using UnityEngine;

public class Gui_EngGame : BasicGUIFunction {

    protected override void Start()
	{
		base.Start();
	}
	
	void OnGUI()
    {
		if( backMenu("Menu", false, selectedSkinBig) )
        {
            CameraFade.GetInstance().FadeOut("MainMenu");
        }
		if( forwardMenu("Retry", false, selectedSkinBig) )
        {
            CameraFade.GetInstance().FadeOut("Game");
        }
	}
}
