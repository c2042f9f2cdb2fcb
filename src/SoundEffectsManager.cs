/*
 * Keeps one persistent audio source for short effects, created on demand from the SoundEffects
 * resource. It wraps IMGUI buttons and toolbars so that a click or change plays clip 0.
 */
using UnityEngine;

public class SoundEffectsManager : MonoBehaviour {

	public AudioClip[] audioClips;

	static SoundEffectsManager instance;
	
	void Awake () {
		// The object registers itself here, which is how getInstance finds the copy loaded from
		// the resource.
		instance = this;
		
		DontDestroyOnLoad (transform.gameObject); 
		
	}
	
	//audioIndex : 0 click mouse
	//1 click tile
	//2 opne sauce
	//3 close sauce
	//4 blender collision
	//5 coin collision
	//6 freezer collision
	//7 magnet collision
	//8 sauce collision
	//9 stera collision
	//10 wipeout cartridge collision
	
	public static SoundEffectsManager getInstance(){
		if(instance == null){
			// Instantiate runs the new object's Awake, which sets instance before it is returned.
			Object.Instantiate(Resources.Load ("SoundEffects"),	Vector2.zero, Quaternion.identity);
		}
		
		return instance;
	}
	
	public static bool PlaySoundEffect(int index){
		
		// PlayOneShot lets effects overlap without replacing the source's own clip; the method
		// always returns true.
		getInstance().audio.PlayOneShot(getInstance().audioClips[index]);
		
		
		return true;
	}
	
	public static bool GUI_Button(Rect rect, string content){
		
		if(GUI.Button(rect, content)){
			PlaySoundEffect(0);
			return true;
		}
		
		return false;
	}
	
	public static bool GUILayout_Button(string content, params GUILayoutOption[] options){
		
		if(GUILayout.Button(content, options)){
			PlaySoundEffect(0);
			return true;
		}
		
		return false;
	}
	
	public static int GUILayout_Toolbar(int selected , string[] values){
		int newSelected = GUILayout.Toolbar(selected, values);
		
		// Plays the click only when the selection changed, not on every frame the toolbar is
		// drawn.
		if(newSelected != selected){
			
			PlaySoundEffect(0);
		}
		
		return newSelected;
	}
}
