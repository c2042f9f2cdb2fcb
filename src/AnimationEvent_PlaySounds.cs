/*
 * Animation events call play_1 to play_5, and each loads the matching entry of audioClips into the
 * attached AudioSource and plays it.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class AnimationEvent_PlaySounds : MonoBehaviour {

	public AudioClip[] audioClips;
	
	/// <summary>
	/// Each play_N reads index N-1, so audioClips needs at least N entries.
	/// </summary>
	void play_1(){
		audio.clip = audioClips[0];
		audio.Play();
	}
	
	void play_2(){
		audio.clip = audioClips[1];
		audio.Play();
	}
	
	void play_3(){
		audio.clip = audioClips[2];
		audio.Play();
	}
	
	void play_4(){
		audio.clip = audioClips[3];
		audio.Play();
	}
	
	void play_5(){
		audio.clip = audioClips[4];
		audio.Play();
	}
}
