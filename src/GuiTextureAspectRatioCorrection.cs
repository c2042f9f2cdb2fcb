using UnityEngine;

/// <summary>
/// Rescales one axis of a screen-relative GUITexture so it keeps the texture's aspect ratio.
/// </summary>
public class GuiTextureAspectRatioCorrection : MonoBehaviour {

	public enum GuiTextureAspectRationCorrectionEnum {
		WidthPriority = 0 ,
		HeightPriority = 1
	}
	
	public GuiTextureAspectRationCorrectionEnum priority;
	
	// Use this for initialization
	void Start () {
		
		if(priority == GuiTextureAspectRationCorrectionEnum.WidthPriority){
			//keep the width, adapt the height to the texture ratio
			double pixelWidth = transform.localScale.x * Screen.width;
			// E.g. 256x128 texture at 0.5 of a 960-wide screen: 480 px wide, 240 px high, 240/640
			// = 0.375 scale on a 640-high screen.
			double pixelHeight = (double) guiTexture.texture.height / guiTexture.texture.width * pixelWidth;
			float scaleY = (float) (pixelHeight / Screen.height);
			
			transform.localScale = new Vector3(transform.localScale.x, scaleY, transform.localScale.z);
		} else {
			//keep the height, adapt the width to the texture ratio
			double pixelHeight = transform.localScale.y * Screen.height;
			double pixelWidth = (double) guiTexture.texture.width / guiTexture.texture.height * pixelHeight;
			float scaleX = (float) (pixelWidth / Screen.width);
			
			transform.localScale = new Vector3(scaleX, transform.localScale.y, transform.localScale.z);
		}
	}
}
