/*
 * Draws GridTexture over the whole screen, scaled to fit with alpha blending. It keeps the
 * DotardPersonController found on the same object so that blockMoviments can disable it.
 */
using UnityEngine;

public class DotardController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		controller = (DotardPersonController) transform.gameObject.GetComponent("DotardPersonController");
		
	}
	
	public Texture2D GridTexture;

	public Texture2D FadeTexture;
	
	private DotardPersonController controller;
	
	void OnGUI(){
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), 
			GridTexture, ScaleMode.ScaleToFit,true);
	}
	
	private void blockMoviments(){
		controller.enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
