/*
 * Sizes the attached GUITexture once in Awake: stretched to the screen, fitted inside it, or
 * covering it. The size is then written into pixelInset, centred on the object's position.
 */
using UnityEngine;

public class BackgroundCenter : MonoBehaviour {

	public enum BackgroundMode {
		Stretch = 0 ,
		Inner = 1 ,
		Outer = 2
	}
	
	public BackgroundMode backgroundMode;
	
	
	void Awake(){
		
		GUITexture guiTexture = (GUITexture) gameObject.GetComponent("GUITexture");
		
		float height = 100 ;
		float width  = 100;
		
		//texture stretched to all the screen
		if(backgroundMode == BackgroundMode.Stretch){
			width = Screen.width;
			height = Screen.height;
		} 
		
		// perche' il ratio funzioni, l'aspect ratio rimane 1.5
		if(backgroundMode == BackgroundMode.Outer){
			height = Screen.height;
			width = height * GlobalVariable.backgroundTextureRatio;
			
			// Outer fills the height first and, if the width falls short, fills the width instead,
			// so the screen is covered; a 1024x768 screen with ratio 1.5 gives 1152x768.
			if(width < Screen.width){
				width = Screen.width;
				height = width * (1/GlobalVariable.backgroundTextureRatio);
			}
		} 
		
		if(backgroundMode == BackgroundMode.Inner){
			int textureWidth = guiTexture.texture.width;
			int textureHeight = guiTexture.texture.height;
			
			float currentRatio = (float) textureWidth/ textureHeight;
			
			height = Screen.height;
			width = height * currentRatio;
			
			// Inner does the reverse: if the fitted width overflows the screen, it shrinks to the
			// screen width, using the texture's own ratio.
			if(width > Screen.width){
				width = Screen.width;
				height = width * (1/ currentRatio);
			}
		}
		
		// Negative half sizes as the offset centre the rect on the object's screen position.
		guiTexture.pixelInset = new Rect(-width/2,-height/2,width,height);
	}
	
}
