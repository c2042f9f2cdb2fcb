/*
 * Eases a camera each frame toward the position of the object carrying this script plus a fixed
 * offset, then clamps its x and z inside a box. Start builds that box from the maze dimension, and
 * Update needs it for clamping.
 */
using UnityEngine;

public class CameraControllerScript : MonoBehaviour
{

	public Transform cameraTransform;
	public float cameraVelocity = 0.98f; 
	
	public Vector3 cameraStartDistance = new Vector3(0, 3, -1);
	public bool lookAtPlayer = false;
	public enum CameraMode{ 
		MoveTranslate,//used for providing a delay
		MovePosition//Directly moves to player
	}
	public CameraMode cameraMode = CameraMode.MovePosition;
	
	public Rect cameraLimit = new Rect(-6,-6,6,6); //Actual limit of the camera in the scene, MUST provide that(Or will cause pop if not provided)
	public Rect AbsoluteCameraLimit;
	void Start ()
	{
		// Width and height act as maximum coordinates, not sizes: with maze dimension 10 and the
		// default limit, x and z stay within -6 to 16.
		AbsoluteCameraLimit = new Rect (cameraLimit.x, cameraLimit.y, GlobalVariable.getMazeDimension () + cameraLimit.width, GlobalVariable.getMazeDimension () + cameraLimit.height);
	}
	void Update ()
	{
		// Moves a share of the remaining gap each frame, so the camera slows as it nears; a 2-unit
		// gap at 0.98 and 0.02 s per frame moves about 0.04 units.
		Vector3 targetVelocityVector = (transform.position + cameraStartDistance - cameraTransform.position) * cameraVelocity * Time.deltaTime;
		if (cameraMode == CameraMode.MovePosition) {
			cameraTransform.position += targetVelocityVector;
		}
		if (cameraMode == CameraMode.MoveTranslate) {
			cameraTransform.Translate (targetVelocityVector, Space.World);
		}
		Vector3 currentCameraPos = cameraTransform.position;//Contrainting within limits
		if (currentCameraPos.x < AbsoluteCameraLimit.x)
			currentCameraPos.x = AbsoluteCameraLimit.x;
		if (currentCameraPos.z < AbsoluteCameraLimit.y)
			currentCameraPos.z = AbsoluteCameraLimit.y;
		
		if (currentCameraPos.x > AbsoluteCameraLimit.width)
			currentCameraPos.x = AbsoluteCameraLimit.width;
		if (currentCameraPos.z > AbsoluteCameraLimit.height)
			currentCameraPos.z = AbsoluteCameraLimit.height;
		
		cameraTransform.position = currentCameraPos;
		if (lookAtPlayer) {
			cameraTransform.LookAt(transform);
		}
	}
}
