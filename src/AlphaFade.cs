using UnityEngine;

/// <summary>
/// Fades the material from opaque black to transparent over timeToLive seconds, then destroys the
/// object.
/// </summary>
public class AlphaFade : MonoBehaviour {

	//the amount of time the alphaevent should take
	public float timeToLive = 5;
	
	float residualTime;
	// Use this for initialization
	void Start () {
		residualTime = timeToLive;
	}
	
	// Update is called once per frame
	void Update () {
	
		residualTime -= Time.deltaTime;
		
		float alphaComp = Mathf.Clamp01(residualTime/timeToLive);
		
		
		renderer.material.color = new Color(0,0,0,alphaComp);
		
		if(alphaComp == 0){
			// Destroys the parent when present; otherwise this object.
			if(transform.parent != null && transform.parent.gameObject != null){
				Destroy(transform.parent.gameObject);
			} else {
				DestroyObject(gameObject);
			}
		}
		
	}
}
