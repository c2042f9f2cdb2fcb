/*
 * Destroys its own game object when an animation event calls SelfDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationEvent_Destroy : MonoBehaviour {

	void SelfDestroy(){
		Destroy(transform.gameObject);	
	}
}
