using UnityEngine;

public class CloudManager : MonoBehaviour
{
	public GameObject target;
	public Vector3 offset = Vector3.zero;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Viewport coordinates run 0 to 1, so offset shifts within that range.
		Vector2 screenpoint = Camera.main.WorldToViewportPoint (target.transform.position);
		transform.position = offset + new Vector3 (screenpoint.x,screenpoint.y,0);
		
	}
}
