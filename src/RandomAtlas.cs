/*
 * Shows one random quarter of a 2x2 texture atlas: half scale, with an offset of 0 or 0.5 on each
 * axis.
 */
using UnityEngine;

public class RandomAtlas : MonoBehaviour {

	// Use this for initialization
	void Start () {
		renderer.material.mainTextureScale = new Vector2(0.5f,0.5f);
		
		renderer.material.mainTextureOffset = new Vector2(Random.Range(0,2)*0.5f,Random.Range(0,2)*0.5f);
	}
	
}
