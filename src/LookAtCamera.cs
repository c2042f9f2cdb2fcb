using UnityEngine;

/// <summary>
/// Billboard: turns the object to face the same way as the main camera each frame.
/// </summary>
public class LookAtCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(transform.position + Camera.mainCamera.transform.rotation * Vector3.back, 
            Camera.mainCamera.transform.rotation * Vector3.up);
	}
}
