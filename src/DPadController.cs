using UnityEngine;

/// <summary>
/// On-screen direction pad: touches on its GUITexture produce -1, 0 or 1 per axis and move a
/// highlight quad.
/// </summary>
public class DPadController : MonoBehaviour {

	
	private float width;
	private float height;
	
	private Vector2 center;
	
	private float thresholdW;
	private float thresholdH;
	
	//direction of light quad corrispondingly to the moviment
	public Vector2 LightMoviment;
	private GameObject lightQuad;
	
	
	//this variable is public for simplicity, but should be read only
	public Vector2 actualMoviment ;
	
	// Use this for initialization
	void Start () {
		
		// Pixel size from the screen-relative scale; the center assumes the pad sits at the
		// screen's lower-left.
		width = transform.guiTexture.transform.localScale.x *  Screen.width;
		height = transform.guiTexture.transform.localScale.y * Screen.height;
		
		center = new Vector2(width/2,height/2);
		
		// Dead zone of a sixth of the pad each side of center; e.g. 300 px wide gives 50 px.
		thresholdW = width/6;	
		thresholdH = height/6;
		
		// The highlight quad must be the first child.
		lightQuad =  transform.GetChild(0).gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
		actualMoviment = Vector2.zero;
		if(	Input.touchCount >0 ){
		
			// All touches on the pad combine, so a later touch can overwrite one axis.
			foreach(Touch myTouch in Input.touches){
		
				
				if(transform.guiTexture.HitTest(myTouch.position)){
					
					Vector2 difference = myTouch.position - center;
									
					//Y Moviment
					if(difference.y < -thresholdH){
						actualMoviment.y = -1;
					} 
					if(difference.y > thresholdH ){
						actualMoviment.y = 1;
					}
					//X Moviment
					if(difference.x < -thresholdW){
						actualMoviment.x = -1;
					} 
					if (difference.x > thresholdW){
						actualMoviment.x = 1;	
					}
					
				}
			
				
	
			}
		
		
			if(actualMoviment.x != 0 || actualMoviment.y != 0){
				// Highlight offset follows the direction, scaled per axis by LightMoviment.
				lightQuad.transform.localPosition = new Vector3(LightMoviment.x* actualMoviment.x,LightMoviment.y*actualMoviment.y,-1);
				lightQuad.SetActiveRecursively(true);
			} else {
				lightQuad.active = false;
			}
		}else {
			lightQuad.active = false;
		}

		
	}
	
	
	
}
