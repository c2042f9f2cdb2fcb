/*
 * Plays background music from a persistent object that fades between indexed clips and follows a
 * three-level audio mode saved under the key audio.mode. Static entry points reach one instance
 * through getSelf, which loads the Music resource if none exists yet. Fade requests and mode
 * switches only set a state and its fade start, source and target. Update then lerps audio.volume
 * on real time and, when a fade ends, settles into Playing or Stopped or swaps to nextClip.
 * audioClips and loopClip are read by the same index, so both must cover every index used.
 */
using UnityEngine;

/// <summary>
/// FadeToOtherClip fades out and then starts nextClip fading in; FadeToMute fades out and then
/// stops the source.
/// </summary>
public enum BackgroundMusicManagerState {Stopped, Playing, FadeIn, FadeToMute, FadeToOtherClip}

public class BackgroundMusicManager : MonoBehaviour {

	//once the loop is ended, the music should fade to zero in X seconds
	public float FadeTime = 1.0f;
	/// <summary>
	/// Used instead of FadeTime whenever the current clip doesn't loop.
	/// </summary>
	public float FadeTimeForNotLooping = 0.1f;
	
	public AudioClip[] audioClips;
	/// <summary>
	/// Parallel to audioClips: loopClip[i] sets looping for audioClips[i].
	/// </summary>
	public bool[] loopClip;
	
	//-0: no sound, 1:sound noMusic ,2 sound and music
	private int audioMode = 2;
	
	/// <summary>
	/// Requested clip; it becomes currentClip when a fade-out to another clip ends, or when music
	/// restarts from Stopped.
	/// </summary>
	int nextClip;
	int currentClip;
	
	
	
	
	void Awake () {
		
		DontDestroyOnLoad (transform.gameObject); 
		
		// On first run the mode defaults to 2, sound and music.
		if(!PlayerPrefs.HasKey("audio.mode")){
			PlayerPrefs.SetInt("audio.mode",2);
			PlayerPrefs.Save();	
		}
		
		audioMode = PlayerPrefs.GetInt("audio.mode");
		
		// Modes 0 and 1 keep music silent; only mode 2 lets it reach full volume.
		if(audioMode < 2){
			maxMusicVolume = 0 ;
		} else {
			maxMusicVolume = 1;
		}
		
		// 255 is the lowest AudioSource priority, so other sounds win when voices run short.
		audio.priority = 255;
		nextClip = 0;
		if(maxMusicVolume > 0){
			audio.volume = 0;
			fadeFrom = 0;
			fadeTo = maxMusicVolume;
			currentClip = 0;
			audio.clip = audioClips[currentClip];
			audio.loop = loopClip[currentClip];
			audio.Play();
			state = BackgroundMusicManagerState.FadeIn;
			// Fades are timed on realtimeSinceStartup, so they keep running while Time.timeScale
			// is zero.
			fadeStart = Time.realtimeSinceStartup ;
		} else {
			state = BackgroundMusicManagerState.Stopped;
		}
		
	}
	
	
	void Start () {
	
	}
	
	float maxMusicVolume;
	
	float fadeStart;
	float fadeFrom;
	float fadeTo;
	
	static BackgroundMusicManager instance;
	
	BackgroundMusicManagerState state = BackgroundMusicManagerState.FadeIn;
	
	
	/// <summary>
	/// Asking for the clip already current and next does nothing. While fading out, only nextClip
	/// changes, so the newest request wins when the fade ends.
	/// </summary>
	private void InternalFadeToMusic(int index){
		if(index == currentClip && index == nextClip){
			return;	
		}
		
		// Recording nextClip first matters for the Stopped and fade-out states, which change
		// nothing else here: the clip starts when the fade ends, or when the audio mode turns
		// music back on.
		nextClip = index;
		
		// A fade-in is cut short and the fade-out starts from whatever volume it had reached.
		if(state ==  BackgroundMusicManagerState.FadeIn){
			fadeFrom = audio.volume;
			fadeTo = 0;
			fadeStart = Time.realtimeSinceStartup;
			state = BackgroundMusicManagerState.FadeToOtherClip;
		} else if (state == BackgroundMusicManagerState.FadeToMute){
			
		} else if (state == BackgroundMusicManagerState.FadeToOtherClip){
			
		} else if ( state == BackgroundMusicManagerState.Playing) {
			state = BackgroundMusicManagerState.FadeToOtherClip;
			fadeFrom = audio.volume;
			fadeTo = 0;
			fadeStart = Time.realtimeSinceStartup;
		} else if (state == BackgroundMusicManagerState.Stopped){
		
		}
	}
	
	
	
	/// <summary>
	/// Creates the instance on demand by instantiating the Music resource and finding it by the
	/// Music tag, so that prefab needs both this component and that tag.
	/// </summary>
	private static BackgroundMusicManager getSelf(){
		if(instance == null){
			Object.Instantiate(Resources.Load ("Music"),	Vector2.zero, Quaternion.identity);
		
			GameObject music = GameObject.FindGameObjectWithTag("Music");
			instance = (BackgroundMusicManager)music.GetComponent("BackgroundMusicManager");
			// Applies the saved mode to the listener volume as soon as the instance exists.
			instance.InternalSetCameraListener();
		}
		
		return instance;
	}
	
	public static void FadeToMusic(int index){
		getSelf().InternalFadeToMusic(index);
	}
	
	public static void SwitchAudioMode(){
		getSelf().InternalSwitchAudioMode();
	}
	
	public static void SetCameraListener(){
		getSelf().InternalSetCameraListener();
	}
	
	private void InternalSetCameraListener(){
		int volume;
		// Only mode 0 mutes the global listener; mode 1 silences music through maxMusicVolume but
		// leaves other sound audible.
		if(audioMode == 0){
			volume = 0;
		} else {
			volume=1;
		}
		AudioListener.volume = volume;
	}
	
	private void InternalStopNow(){
		// Stops at once, with no fade and no state change.
		audio.Stop();
	}
	
	public static void StopNow(){
		getSelf().InternalStopNow();
	}
	
	public static string getCurrentAudioMode(){
		BackgroundMusicManager self = getSelf();
		
		if(self.audioMode == 0){
			return "MUTE";
		} 
		if( self.audioMode == 1){
			return "MUSIC OFF";
		}
		
		return "ON";
	}
	
	private void InternalSwitchAudioMode(){
		// Cycles the mode 0 → 1 → 2 → 0, then applies it to the listener and saves it.
		audioMode++;
		if(audioMode > 2) {
			audioMode = 0;
		}
		if(audioMode <2){
			maxMusicVolume = 0 ;
		} else {
			maxMusicVolume = 1;
		}
		InternalSetCameraListener();
		PlayerPrefs.SetInt("audio.mode",audioMode);
		PlayerPrefs.Save();	
		
		// In FadeIn only the target moves; a target of 0 is met on the next Update, which settles
		// into Playing at volume 0.
		if(state == BackgroundMusicManagerState.FadeIn){
			fadeTo = maxMusicVolume;
			
		} else if ( state ==  BackgroundMusicManagerState.FadeToMute){
			// Turning music back on while it is fading to mute starts a fade-in from the current
			// volume.
			if(maxMusicVolume >0){
				if( maxMusicVolume > audio.volume){
					state = BackgroundMusicManagerState.FadeIn;
					fadeFrom = audio.volume;
					fadeTo = maxMusicVolume;
					fadeStart = Time.realtimeSinceStartup;
				} else {
					fadeTo = maxMusicVolume;
				}
			}
			
		} else if (state == BackgroundMusicManagerState.FadeToOtherClip){
			
			
		} else if ( state == BackgroundMusicManagerState.Playing) {
			// Turning music on while playing jumps straight to full volume; turning it off fades
			// to mute.
			if(maxMusicVolume > 0){
				audio.volume = maxMusicVolume;
			} else {
				fadeFrom = audio.volume;
				fadeTo = 0;
				fadeStart = Time.realtimeSinceStartup;
				state = BackgroundMusicManagerState.FadeToMute;
			}
		} else if (state == BackgroundMusicManagerState.Stopped){
			// Music restarts from silence with nextClip, the newest request made while it was
			// stopped.
			if(maxMusicVolume > 0){
				currentClip = nextClip;
				
				audio.clip = audioClips[currentClip];
				audio.loop = loopClip[currentClip];
				
				audio.volume = 0;
				fadeFrom = 0;
				fadeTo = maxMusicVolume;
				fadeStart = Time.realtimeSinceStartup;
				audio.Play();
				state = BackgroundMusicManagerState.FadeIn;
			}
		
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(state == BackgroundMusicManagerState.Stopped){
			return;	
		}
		if(state == BackgroundMusicManagerState.Playing){
			return;	
		}
		
		
		float realFadeTime = FadeTime;
		if(!loopClip[currentClip]){
			realFadeTime = FadeTimeForNotLooping;	
		}
		
		if(state == BackgroundMusicManagerState.FadeIn){
			
			// Lerp clamps its t to 0..1, so after realFadeTime the volume rests at fadeTo; with
			// fadeFrom 0, fadeTo 1, FadeTime 1 and 0.25 s elapsed it gives 0.25.
			float currentVolume = Mathf.Lerp(fadeFrom,fadeTo,(Time.realtimeSinceStartup-fadeStart)/realFadeTime);
			
			// FadeIn ends on reaching the maximum, which also ends a fade-in whose target was
			// lowered to 0.
			if(currentVolume >= maxMusicVolume){
				currentVolume = maxMusicVolume;
				state = BackgroundMusicManagerState.Playing;
			}
			
			audio.volume = currentVolume;
			
		}
		
		if (state == BackgroundMusicManagerState.FadeToMute){
			float currentVolume = Mathf.Lerp(fadeFrom,fadeTo,(Time.realtimeSinceStartup-fadeStart)/realFadeTime);
			
			// Reaching silence stops the source; nextClip is not loaded here.
			if(currentVolume <= 0){
				currentVolume = 0;
				state = BackgroundMusicManagerState.Stopped;
				audio.volume = 0;
				audio.Stop();
			}
			
			audio.volume = currentVolume;
		}
		
		if(state == BackgroundMusicManagerState.FadeToOtherClip){
			float currentVolume = Mathf.Lerp(fadeFrom,fadeTo,(Time.realtimeSinceStartup-fadeStart)/realFadeTime);
			
			// At silence the next clip starts and a fresh fade-in from 0 begins in the same frame.
			if(currentVolume <= 0){
				currentVolume = 0;
				state = BackgroundMusicManagerState.FadeIn;
				fadeFrom = 0;
				fadeTo = maxMusicVolume;
				fadeStart = Time.realtimeSinceStartup;
			
				audio.volume = 0;
				audio.Stop();
			
				currentClip = nextClip;
				
				audio.clip = audioClips[currentClip];
				audio.loop = loopClip[currentClip];
				
				audio.Play();
			}
			
			audio.volume = currentVolume;
		}
		
		
	}
}
