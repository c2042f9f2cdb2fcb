/*
 * Moves the player across the maze each frame. Update takes a direction from the free stick when
 * PlayerPrefs inputTypeMode is 0, otherwise from dPad, eases velocity toward it at a rate that
 * drops while oiled, then steps only into walkable cells through isWalkable, sliding along walls,
 * and swaps the run and idle animations. Start must run first to find LevelCreateScript and
 * ColliderChecker. OilTrigger, OilTriggerOff, stop and GetSpeed are public hooks on the shared
 * velocity and oil state.
 */
using UnityEngine;

public class DotardPersonController : MonoBehaviour {

	public float speed = 2.5f;
	// how quickly the velocity follows the input, on the floor and on oil
	public float grip = 10.0f;
	public float oilGrip = 1.5f;
	// pixels of drag before the free stick moves
	public float stickDeadZone = 10.0f;
	public DPadController dPad;
	
	LevelCreateScript levelCreateScript;
	ColliderChecker colliderChecker;
	Vector3 velocity;
	bool oiled;
	bool running;
	int stickFingerId = -1;
	Vector2 stickStart;
	
	void Start () {
		levelCreateScript = (LevelCreateScript)GameObject.FindGameObjectWithTag("LevelGenerator").GetComponent("LevelCreateScript");
		colliderChecker = (ColliderChecker)gameObject.GetComponent("ColliderChecker");
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 direction = Vector3.zero;
		if(PlayerPrefs.GetInt("inputTypeMode",0) == 0) {
			direction = readFreeStick();
		} else if(dPad != null) {
			direction = new Vector3(dPad.actualMoviment.x,0,dPad.actualMoviment.y);
		}
		if(direction.magnitude>1) {
			direction.Normalize();
		}
		
		float currentGrip = grip;
		if(oiled) {
			currentGrip = oilGrip;
		}
		// At 50 frames a second, grip 10 moves velocity 0.2 of the way per frame, so a full push
		// from rest gives 2.5 * 0.2 = 0.5 on the first frame; oil's 1.5 gives 0.03, or 0.075.
		// Clamp01 stops a long frame overshooting.
		velocity += (direction*speed-velocity)*Mathf.Clamp01(currentGrip*Time.deltaTime);
		if(direction.magnitude<0.01f && velocity.magnitude<0.05f) {
			velocity = Vector3.zero;
		}
		
		// walk only on walkable cells, sliding along the walls
		Vector3 position = transform.position;
		Vector3 step = velocity*Time.deltaTime;
		// The full step is tried first, then x alone, then z alone. Blocking an axis also zeroes
		// that velocity, so the player slides along a wall instead of pushing into it.
		if(!isWalkable(position+step)) {
			if(isWalkable(new Vector3(position.x+step.x,position.y,position.z))) {
				step.z = 0;
				velocity.z = 0;
			} else if(isWalkable(new Vector3(position.x,position.y,position.z+step.z))) {
				step.x = 0;
				velocity.x = 0;
			} else {
				step = Vector3.zero;
				velocity = Vector3.zero;
			}
		}
		transform.position = position+step;
		
		bool moving = velocity.magnitude>0.1f;
		if(moving) {
			transform.rotation = Quaternion.LookRotation(new Vector3(velocity.x,0,velocity.z));
		}
		// Play is called only when moving changes, so a loop is not restarted every frame.
		if(moving != running) {
			running = moving;
			if(running) {
				animation.Play("run");
			} else {
				animation.Play("idle");
			}
		}
	}
	
	// the drag of a touch from where it began
	Vector3 readFreeStick () {
		Vector3 direction = Vector3.zero;
		bool touching = false;
		if(Input.touchCount>0) {
			foreach(Touch myTouch in Input.touches) {
				// A new touch takes the stick when it is free or when it is the same finger, and
				// its position becomes the drag origin.
				if(myTouch.phase == TouchPhase.Began && (stickFingerId<0 || myTouch.fingerId == stickFingerId)) {
					stickFingerId = myTouch.fingerId;
					stickStart = myTouch.position;
				}
				if(myTouch.fingerId != stickFingerId || myTouch.phase == TouchPhase.Ended || myTouch.phase == TouchPhase.Canceled) {
					continue;
				}
				touching = true;
				Vector2 drag = myTouch.position-stickStart;
				if(drag.magnitude>stickDeadZone) {
					direction = new Vector3(drag.x,0,drag.y);
					direction.Normalize();
				}
			}
		}
		if(!touching) {
			// With no live stick touch, including one that just Ended, the stick is freed for the
			// next Began.
			stickFingerId = -1;
		}
		return direction;
	}
	
	bool isWalkable (Vector3 p) {
		MazeCellInfo[,] maze = levelCreateScript.mazeLogicalInfo;
		// The int cast truncates toward zero, so without this test x -1.7 would give (int)(-0.2) =
		// 0, a valid cell.
		if(p.x+1.5f<0 || p.z+1.5f<0) {
			return false;
		}
		int posx = (int)(p.x+1.5f);
		int posy = (int)(p.z+1.5f);
		if(posx>=maze.GetLength(0) || posy>=maze.GetLength(1)) {
			return false;
		}
		// the closed exit door, in the middle of its cell, holds the player back until the key is found
		if(GlobalVariable.quizMode == 1 && (int)(p.z+2.0f) >= maze.GetLength(1)-2 && colliderChecker != null && !colliderChecker.hasFindKey) {
			return false;
		}
		return maze[posx,posy].isCamminable;
	}
	
	public float GetSpeed () {
		return velocity.magnitude;
	}
	
	public void stop () {
		velocity = Vector3.zero;
	}
	
	public void OilTrigger () {
		oiled = true;
	}
	
	public void OilTriggerOff () {
		oiled = false;
	}
}
