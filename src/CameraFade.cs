using UnityEngine;
using System;

/// <summary>
/// Full-screen overlay drawn in OnGUI whose alpha fades between values; after a fade out it can
/// load a scene and send a message.
/// </summary>
public class CameraFade : MonoBehaviour
{
    //This is the texture that should be drawn over the screen for the camera fade
    public Texture2D fadeTexture;
	public GameObject sendMessageToObjectOnFadeInFadeOut;
	
    public float startAlpha = 1.0f;
	public float fadeDuration = 2.0f;
    public int guiDepth = -1000;
    public bool fadeIntoScene = true;
    public string loadSceneAfterFade = string.Empty;
	public string fadeInMessage= "FadeInEnd";
	public string fadeOutMessage = "FadeOutEnd";
	public bool fadeToNewMusicAtStartUp = false;
	public int newMusicIndex = 0;
    private float currentAlpha = 1.0f;
    private int fadeDirection = 0;
	private float currentDuration;
	private float targetAlpha;
	
	private float alphaDifference;
	// The GUI draws differently if there's a texture shown, vs. if no texture shown
	// we need a dummy one to be able to set the background color properly
	private Texture2D dummyTex;
	
	private GUIStyle backgroundStyle = new GUIStyle();
	private Color alphaColor = new Color();
	
	public void FadeIn(float duration , float to) {
		currentDuration = duration;
		targetAlpha = to;
		// Stores the total alpha to cover so each frame moves a duration-based share of it; e.g. 1
		// to 0 over 2 s moves 0.5 per second.
		alphaDifference = Mathf.Clamp01 (currentAlpha-targetAlpha);
				
		fadeDirection = -1;	
	}
	
	public void FadeIn (){
		FadeIn(fadeDuration,0.0f);
	}
	
	public void FadeInAndSendMessage( GameObject go, String messageName){
		sendMessageToObjectOnFadeInFadeOut = go;
		fadeInMessage = messageName;
		
		FadeIn(fadeDuration,0);
	}
	
	public void FadeIn (float duration){
		FadeIn(duration,0.0f);	
	}
	
	public void FadeOut (float duration,float to) {
		currentDuration= duration;
		targetAlpha = to;
		alphaDifference = Mathf.Clamp01(targetAlpha-currentAlpha);
		
		fadeDirection = 1;		
						
	}
	
	public void FadeOut (){
		FadeOut(fadeDuration,1.0f);
	}
	
	public void FadeOutAndSendMessage( GameObject go, String messageName){
		sendMessageToObjectOnFadeInFadeOut = go;
		fadeOutMessage = messageName;
		
		FadeOut(fadeDuration,1);
	}
	
	
	public void FadeOut (string sceneToLoad){
		loadSceneAfterFade = sceneToLoad;
		FadeOut(fadeDuration,1.0f);
	}
	
	public void FadeOut (float duration){
		FadeOut(duration,1.0f);
	}
	
	public static void FadeInMain(float duration,float to){
		GetInstance().FadeIn(duration,to);
	}
	

	public static void FadeInMain(){
		GetInstance().FadeIn();
	}

	public static void FadeInMain(float duration){
		GetInstance().FadeIn(duration);
	}

	public static void FadeOutMain(float duration, float to){
		GetInstance().FadeOut(duration,to);
	}

	public static void FadeOutMain(){
		GetInstance().FadeOut();
	}

	public static void FadeOutMain(float duration){
		GetInstance().FadeOut(duration);
	}

	/// <summary>
	/// Looks only on the main camera; logs and returns null when the component is absent, so the
	/// static helpers then throw.
	/// </summary>
	public static CameraFade GetInstance(){
		
		CameraFade cameraFade =  (CameraFade) Camera.main.GetComponent("CameraFade");
		
		if(cameraFade == null){
			Debug.LogError("No FadeInOut attached to the main camera.");	
		}
		
		return cameraFade;
	}
	
    public  static  Texture2D blackTexture;
	
    public void Start() {
	
	    if(fadeToNewMusicAtStartUp){
			BackgroundMusicManager.FadeToMusic(newMusicIndex);
		}
		// Create the dummy texture for the GUI to use, set the pixel value, and apply it
        dummyTex = new Texture2D(1, 1);
		dummyTex.SetPixel(0, 0, Color.clear);
		dummyTex.Apply();
		
		
		
		blackTexture = new  Texture2D(1, 1);
		blackTexture.SetPixel(0, 0, Color.black);
		blackTexture.Apply();
		
		
		// If the fade texture is NULL, use the black texture instead
        if (fadeTexture != null) {
            backgroundStyle.normal.background = fadeTexture;
        } else {
			backgroundStyle.normal.background = blackTexture;
		}
		
		// Alpha is set after the textures so the first OnGUI already draws with startAlpha.
		currentAlpha= startAlpha;
		
		if(fadeIntoScene)
			FadeIn();
		
	}

    public void OnGUI()
    {
		
		// Steps once a frame, in the repaint pass, and only while short of the target, so a finished
		// fade draws without changing alpha.
		if ( Event.current.type == EventType.Repaint && ((fadeDirection == -1 && currentAlpha>targetAlpha ) || (fadeDirection==1 && currentAlpha < targetAlpha )) ) {
            
			currentAlpha += fadeDirection * (alphaDifference  * (Time.deltaTime/currentDuration ) );
				
			//Here we have to clamp the Alpha because if the deltaTime is very high (i.e. when the phone goes to sleep)
			//then the formula above could cause the alpha ti get lower than 0 or over 1
			currentAlpha = Mathf.Clamp01(currentAlpha);
				
			
			//we just faded out
			if(fadeDirection == 1 && currentAlpha == 1){
				// Scene load and message fire in the frame alpha hits exactly 1, which the clamp
				// above ensures.
				if(!loadSceneAfterFade.Equals(string.Empty)) {
                    Application.LoadLevel(loadSceneAfterFade);
				}
				if(sendMessageToObjectOnFadeInFadeOut != null){
					sendMessageToObjectOnFadeInFadeOut.SendMessage(fadeOutMessage);
				}
			}
			
			//we just faded in
			if(fadeDirection == -1 && currentAlpha == 0 && sendMessageToObjectOnFadeInFadeOut != null){
				sendMessageToObjectOnFadeInFadeOut.SendMessage(fadeInMessage);
			}
        }
		
		//only if the cameraFade should be visible
		if (currentAlpha > 0 ){
			//Now that the alpha is calculed, apply it
			alphaColor.a = currentAlpha;
			
			GUI.color = alphaColor;
			
			GUI.depth = guiDepth ;
			
            // Draw the fade texture
            GUI.Label(new Rect(-10,-10,Screen.width+20, Screen.height+20), dummyTex, backgroundStyle);
		}
    }
}
