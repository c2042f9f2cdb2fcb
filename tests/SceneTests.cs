/*
 * Checks scene-wide behaviour: background music fading across scene loads and the three audio
 * modes, camera fade timing and its overlay, trap animation sounds, and small helper components
 * all added before one frame. Most checks wait with Engine.Run and then read the volume, the drawn
 * elements, the played sounds or transforms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
	// Fade in, cross-fade to the next scene's clip, and the three audio modes.
	[Fact]
	public void MusicFadesAcrossScenesAndFollowsTheAudioMode()
	{
		Host.Start("MainMenu");
		Engine.Frame();
		AudioSource music = GameObject.FindGameObjectWithTag("Music").audio;
		Assert.Equal("music_menu", music.clip.name);
		// The music starts near silence and reaches full volume within 1.1 s.
		Assert.True(music.volume < 0.1f);
		Engine.Run(1.1f);
		Assert.Equal(1, music.volume);

		Engine.LoadScene("Game");
		Engine.Run(0.5f);
		// Half a second into the load, the menu clip is still fading out at partial volume; the
		// game clip replaces it later and then fades back up to 1.
		Assert.Equal("music_menu", music.clip.name);
		Assert.InRange(music.volume, 0.1f, 0.9f);
		Engine.Run(1);
		Assert.Equal("music_game", music.clip.name);
		Engine.Run(1.2f);
		Assert.Equal(1, music.volume);

		// The three calls cycle through MUTE (music stopped, listener at 0), MUSIC OFF (music
		// stopped, listener at 1) and ON.
		BackgroundMusicManager.SwitchAudioMode();
		Engine.Run(1.2f);
		Assert.False(music.isPlaying);
		Assert.Equal(0, AudioListener.volume);
		BackgroundMusicManager.SwitchAudioMode();
		Engine.Run(1.2f);
		Assert.False(music.isPlaying);
		Assert.Equal(1, AudioListener.volume);
		BackgroundMusicManager.SwitchAudioMode();
		Engine.Run(1.2f);
		Assert.True(music.isPlaying);
		Assert.Equal(1, music.volume);
		// Only one Music object exists after the scene load.
		Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
		Assert.Empty(Host.Errors());
	}

	// A fade takes its duration with a layout pass before each repaint; with no fade into the scene the overlay stays.
	[Fact]
	public void FadesKeepTheirDurationAndAStillOverlayStays()
	{
		Host.Start("Credits");
		CameraFade fade = CameraFade.GetInstance();
		// With no fade into the scene, the overlay is drawn at x = -10 and stays until FadeIn
		// removes it.
		fade.fadeIntoScene = false;
		System.Func<bool> overlay = () => Engine.drawn.Any(d => d.kind == "Texture" && d.rect.x == -10);
		Engine.Run(1);
		Assert.True(overlay());
		fade.FadeIn(1);
		Engine.Run(1.1f);
		Assert.False(overlay());
		fade.FadeOut("MainMenu");
		// Adds 45 extra layout passes, each followed by a frame. The fade must not finish early
		// because of them, so the scene changes only after a further 0.6 s.
		for (int i = 0; i < 45; i++) {
			Event.current.type = EventType.Layout;
			fade.OnGUI();
			Engine.Frame();
		}
		Assert.Equal("Credits", Application.loadedLevelName);
		Engine.Run(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void TrapAnimationsPlayTheirSounds()
	{
		Host.Start("Credits");
		GameObject gate = (GameObject)Object.Instantiate(Resources.Load("Trap_Gate"));
		gate.SendMessage("DeathByFront", false);
		GameObject grinder = (GameObject)Object.Instantiate(Resources.Load("Trap_Grinder"));
		grinder.animation.Play("Grinder_Eject");
		Engine.Run(1.1f);
		Assert.Contains("Trap_Gate(Clone): gate_slam", Engine.played);
		Assert.Contains("Trap_Grinder(Clone): grind1", Engine.played);
		Assert.Contains("Trap_Grinder(Clone): grind2", Engine.played);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void SceneHelpersDoTheirPart()
	{
		Host.Start("MainMenu");
		// The inset centres a 480 by 320 background on its anchor.
		Assert.Equal(new Rect(-240, -160, 480, 320), GameObject.Find("Background").guiTexture.pixelInset);

		GameObject print = (GameObject)Object.Instantiate(Resources.Load("FootPrintLeft"));
		GameObject blood = (GameObject)Object.Instantiate(Resources.Load("BloodBlade"));
		GameObject kept = new GameObject("Kept");
		kept.AddComponent<DontDestroy>();
		GameObject logo = new GameObject("Logo");
		logo.AddComponent<GUITexture>().texture = new Texture2D(128, 64);
		logo.transform.localScale = new Vector3(0.5f, 1, 1);
		logo.AddComponent<GuiTextureAspectRatioCorrection>();
		GameObject icon = new GameObject("Icon");
		icon.transform.position = new Vector3(3, 0, 4);
		icon.AddComponent<LookAtCamera>();
		Camera.main.transform.rotation = Quaternion.AngleAxis(70, Vector3.right);
		GameObject grid = new GameObject("Grid");
		grid.AddComponent<DotardController>().GridTexture = new Texture2D(8, 8) { name = "grid" };
		GameObject timing = new GameObject("Timing");
		timing.AddComponent<GUIText>();
		timing.AddComponent<ActionTimeMeasures>();
		GameObject cloud = new GameObject("Cloud");
		cloud.AddComponent<CloudManager>().target = icon;
		Engine.Frame();
		timing.SendMessage("measureEvent", 2f);
		timing.SendMessage("measureEvent", 6f);

		// The two measures 2 and 6 give min 2, average (2 + 6) / 2 = 4 and max 6.
		Assert.Equal("measures:min:2.00000 ave:4.00000 max:6.00000", timing.guiText.text);
		// 0.375 equals 0.5 × (64 / 128) × (480 / 320).
		Assert.Equal(0.375f, logo.transform.localScale.y, 4);
		Vector3 facing = icon.transform.rotation * Vector3.forward, away = Camera.main.transform.rotation * Vector3.back;
		// The icon's forward direction equals the camera's backward direction.
		Assert.True((facing - away).magnitude < 0.001f);
		Vector3 viewport = Camera.main.WorldToViewportPoint(icon.transform.position);
		// The cloud's x follows the icon's viewport x.
		Assert.Equal(viewport.x, cloud.transform.position.x, 4);
		Assert.Contains(Engine.drawn, d => d.kind == "Texture" && d.text == "grid" && d.rect.width == 480);
		Material atlas = blood.renderer.material;
		// The blood material shows half of its texture, offset to either the left or the right
		// half.
		Assert.Equal(0.5f, atlas.mainTextureScale.x);
		Assert.Contains(atlas.mainTextureOffset.x, new[] { 0f, 0.5f });

		Engine.Run(5.5f);
		// Unity's overloaded == null is true for destroyed objects. After 5.5 s the footprint is
		// gone, and on a scene load the DontDestroy object survives while the logo does not.
		Assert.True(print == null);
		Engine.LoadScene("Credits");
		Assert.True(kept != null);
		Assert.True(logo == null);
		Assert.Empty(Host.Errors());
	}
}
