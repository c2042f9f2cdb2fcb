/*
 * Plays storyTextures as a slideshow on the attached guiTexture, driven by CameraFade callbacks.
 * FadeInEnd starts the wait, then a timeout or a full-screen click starts a fade-out. FadeOutEnd
 * then shows the next texture and fades in, or loads nextScene after the last one.
 */
using UnityEngine;

public enum StoryState {FadeIn, Waiting, FadeOut}

public class StoryTeller : MonoBehaviour {
	
	public Texture[] storyTextures;
	public GUISkin guiSkin;
	public string nextScene = string.Empty;
	public bool skippable =true;
	public float secondPerEachFrame = 4;
	
	int currentStoryIndex;
	float timeStartLastFrame ;
	StoryState storyState;
	// Use this for initialization
	void Awake () {
		if (storyTextures.GetLength(0)!= 0)
			guiTexture.texture = storyTextures[0];
		currentStoryIndex = 0;
		storyState = StoryState.FadeIn;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Setting FadeOut at once stops this check and the button from asking for a second fade
		// while one is running.
		if (storyState == StoryState.Waiting && Time.time - timeStartLastFrame > secondPerEachFrame) {
			CameraFade.GetInstance().FadeOutAndSendMessage (this.gameObject, "FadeOutEnd");
			storyState = StoryState.FadeOut;
		}
	}
	
	void OnGUI () {
		GUI.skin = guiSkin;
		if (storyState == StoryState.Waiting) {
			if (GUI.Button (new Rect (0, 0, Screen.width, Screen.height), string.Empty)) {
				CameraFade.GetInstance().FadeOutAndSendMessage (this.gameObject, "FadeOutEnd");
				storyState = StoryState.FadeOut;
			}
		}
	}
	
	void FadeOutEnd () {
		currentStoryIndex++;
		// With an empty storyTextures, the first FadeOutEnd is already past the end and loads
		// nextScene.
		if (currentStoryIndex >= storyTextures.GetLength (0))
			Application.LoadLevel(nextScene);
		else {
			guiTexture.texture = storyTextures[currentStoryIndex];
			CameraFade.GetInstance().FadeInAndSendMessage (this.gameObject, "FadeInEnd");
			// The state stays FadeOut during the fade-in, so neither trigger fires until FadeInEnd
			// restarts the timer.
			storyState = StoryState.FadeOut;
		}
	}
	
	void FadeInEnd () {
		timeStartLastFrame = Time.time;
		storyState = StoryState.Waiting;
	}
}
