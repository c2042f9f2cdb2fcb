/*
 * Moves on to nextScene after secondAutoClick seconds, or sooner on a full-screen click when
 * canSkip is set.
 */
using UnityEngine;

public class WaitOrClick : MonoBehaviour {
	public GUISkin skin;
	public string nextScene;
	public float secondAutoClick = 5;
	public bool canSkip = true ;
	
	
	void OnGUI () {
		GUI.skin = skin;
		if (canSkip) {
			if (GUI.Button (new Rect (0, 0, Screen.width, Screen.height), string.Empty)) {
				// A click counts only if PlaySoundEffect returns true, and disabling the component
				// stops OnGUI and Update so the fade is requested once.
				if (SoundEffectsManager.PlaySoundEffect(0)) {
					CameraFade.GetInstance().FadeOut (nextScene);
					this.enabled = false;
				}
			}
		}
	}
	
	void Update () {
		if (Time.timeSinceLevelLoad > secondAutoClick) {
			CameraFade.GetInstance().FadeOut (nextScene);
			this.enabled = false;
		}
	}
}
