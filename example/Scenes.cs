// The seven scenes and the prefabs the scripts load, built in code; art is blank placeholders.
using System.Reflection;
using UnityEngine;

public static class Scenes {
	public static void Register() {
		// Each scene is a builder run at load. The number passed to Cam indexes the Music prefab's
		// clips: 0 music_menu, 1 music_game, 2 music_win, 3 music_lose.
		Engine.RegisterScene("MainMenu", () => { Back(); Cam(0); Obj("GameCenter").AddComponent<GameCenter>(); Art<Gui_MainMenu>(Obj("Gui_MainMenu")); });
		Engine.RegisterScene("OptionMenu", () => { Back(); Cam(0); Art<Gui_OptionChoice>(Obj("Gui_OptionChoice")); });
		Engine.RegisterScene("Game", Game);
		Engine.RegisterScene("WinScene", () => { Back(); Cam(2); Art<WinScreenGUI>(Obj("WinScreenGUI")); });
		Engine.RegisterScene("LoseScene", () => { Back(); Cam(3); Art<Gui_EngGame>(Obj("Gui_EngGame")); });
		Engine.RegisterScene("Tutorial", Tutorial);
		Engine.RegisterScene("Credits", () => { Back(); Cam(0); Art<WaitOrClick>(Obj("Credits")).nextScene = "MainMenu"; });
		// Prefabs are registered after the scenes, before any scene is loaded by Main.
		Prefabs();
	}

	// ---------- helpers

	static GameObject Obj(string name, GameObject parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		// The parent is set first so that the zero local position puts the child on its parent's
		// origin.
		if (parent != null) { go.transform.parent = parent.transform; go.transform.localPosition = Vector3.zero; }
		return go;
	}

	/// <summary>
	/// A blank 64 by 64 texture; its name is what Report prints for a GUITexture.
	/// </summary>
	static Texture2D Tex(string name) { return new Texture2D(64, 64) { name = name }; }

	// Adds the component and fills its empty public art fields with blank placeholders named after them.
	static T Art<T>(GameObject go) where T : Component, new() {
		T c = go.AddComponent<T>();
		// Only public instance fields are looked at. Fields already set, by an initializer, are
		// kept; other field types, arrays such as Texture[] or Texture2D[] among them, stay null,
		// so storyTextures and timeFace are filled by hand after Art returns.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.GetValue(c) != null) continue;
			// A Texture field gets a Texture2D too, which it can hold as a subclass.
			if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) f.SetValue(c, Tex(f.Name));
			else if (f.FieldType == typeof(GUISkin)) f.SetValue(c, new GUISkin());
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
		}
		return c;
	}

	static AudioClip[] Clips(params string[] names) {
		AudioClip[] a = new AudioClip[names.Length];
		for (int i = 0; i < a.Length; i++) a[i] = new AudioClip { name = names[i] };
		return a;
	}

	// A clip whose events fall evenly over its length, the last one at its end.
	static void Clip(Animation a, string name, float length, WrapMode mode, params string[] events) {
		AnimationClip c = new AnimationClip { length = length, wrapMode = mode };
		// With a 0.6 second clip and two events, (i + 1) / 2 of the length puts them at 0.3 and
		// 0.6; with no events the loop never runs, so nothing divides by zero.
		for (int i = 0; i < events.Length; i++) c.AddEvent(new AnimationEvent { time = length * (i + 1) / events.Length, functionName = events[i] });
		a.AddClip(c, name);
	}

	static GameObject Trigger(GameObject parent, string tag, string name = "Trigger") {
		GameObject go = Obj(name, parent, tag);
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.isTrigger = true;
		// 0.8 by 0.8 across, smaller than the one-unit spacing of maze cells, so a trigger stays
		// inside its own cell.
		b.size = new Vector3(0.8f, 1, 0.8f);
		return go;
	}

	/// <summary>
	/// Position and scale are fractions of the screen, as GetScreenRect multiplies them by
	/// Screen.width and Screen.height.
	/// </summary>
	static GameObject GuiTex(string name, Vector3 pos, Vector3 scale) {
		GameObject go = Obj(name);
		go.AddComponent<GUITexture>().texture = Tex(name);
		go.transform.position = pos;
		go.transform.localScale = scale;
		return go;
	}

	// Main camera with its fade, which also fades to the scene's music.
	static GameObject Cam(int music) {
		GameObject go = Obj("Main Camera", null, "MainCamera");
		go.AddComponent<Camera>();
		CameraFade f = go.AddComponent<CameraFade>();
		// The fade starts the chosen music when the scene starts.
		f.fadeToNewMusicAtStartUp = true;
		f.newMusicIndex = music;
		return go;
	}

	// ---------- scenes

	// A menu background, sized to cover the screen.
	static void Back() { GuiTex("Background", new Vector3(0.5f, 0.5f, 0), Vector3.zero).AddComponent<BackgroundCenter>().backgroundMode = BackgroundCenter.BackgroundMode.Outer; }

	static void Tutorial() {
		GameObject cam = Cam(0);
		// The tutorial GUI hangs on the camera itself, next to its CameraFade.
		Art<GUI_Tutorial>(cam);
		GameObject go = GuiTex("StoryTeller", new Vector3(0.5f, 0.5f, 0), Vector3.one);
		StoryTeller s = Art<StoryTeller>(go);
		s.storyTextures = new Texture[] { Tex("story1"), Tex("story2"), Tex("story3") };
		s.nextScene = "MainMenu";
		// The fade sends its fade-in and fade-out messages to the StoryTeller object, which pages
		// through the three story textures and then goes to MainMenu.
		cam.GetComponent<CameraFade>().sendMessageToObjectOnFadeInFadeOut = go;
	}

	static void Game() {
		GameObject control = Obj("CameraControl", null, "CameraControl");
		control.transform.position = new Vector3(0, 3, -1);
		GameObject cam = Cam(1);
		// The camera is a child of CameraControl, placed on its origin at (0, 3, -1) and turned 70
		// degrees about x so it looks down on the floor ahead.
		cam.transform.parent = control.transform;
		cam.transform.localPosition = Vector3.zero;
		cam.transform.rotation = Quaternion.AngleAxis(70, Vector3.right);
		Art<GameGUI>(cam).timeFace = new Texture2D[] { Tex("face_calm"), Tex("face_worried"), Tex("face_panic") };

		Obj("LevelGenerator", null, "LevelGenerator").AddComponent<LevelCreateScript>();

		GameObject map = Obj("MapView");
		// Program.View finds the full map by the path /MapView/DynamicMap/MapInfoFull and reads
		// Icon_ children of /MapView, so these names must stay in step with it.
		GameObject dyn = Obj("DynamicMap", map, "DynamicMap");
		dyn.AddComponent<Renderer>();
		Obj("MapInfoFull", dyn).AddComponent<TextMesh>();
		GameObject info = Obj("MapInfoMini", map);
		info.AddComponent<GUIText>();
		info.transform.position = new Vector3(0.02f, 0.95f, 0);
		Obj("Icon_Player", map).AddComponent<Renderer>();
		Obj("DynamicMapCamera", map, "DynamicMapCamera").AddComponent<Camera>();

		GameObject pad = GuiTex("DPad", new Vector3(0.15f, 0.225f, 0), new Vector3(0.3f, 0.45f, 1));
		pad.AddComponent<GuiTextureAspectRatioCorrection>();
		DPadController dpad = pad.AddComponent<DPadController>();
		dpad.LightMoviment = new Vector2(0.3f, 0.3f);
		// The light quad is a child GUITexture of the pad, given its own placeholder texture.
		Obj("light quad", pad).AddComponent<GUITexture>().texture = Tex("light quad");

		GameObject p = Obj("Player", null, "Player");
		GameObject head = Obj("HeadPlayerMesh", p), body = Obj("BodyPlayerMesh", p), shadow = Obj("ShadowPlayerMesh", p);
		head.AddComponent<Renderer>();
		body.AddComponent<Renderer>();
		shadow.AddComponent<Renderer>();
		Obj("FlameEffect", head).AddComponent<Animation>();
		GameObject key = GuiTex("KeyIcon", new Vector3(0.9f, 0.6f, 0), new Vector3(0.1f, 0.15f, 1));
		// Cloud and KeyIcon are created active and deactivated at the end of this method, after
		// ColliderChecker and CloudManager hold references to them.
		GameObject cloud = GuiTex("Cloud", Vector3.zero, new Vector3(0.3f, 0.2f, 1));
		cloud.AddComponent<CloudManager>().target = p;

		// Art fills ColliderChecker's empty art fields first; the fields set by hand below then
		// overwrite any of those.
		ColliderChecker cc = Art<ColliderChecker>(p);
		cc.fadeMode = ColliderChecker.FadeMode.Fade;
		cc.HeadPlayerMesh = head;
		cc.BodyPlayerMesh = body;
		cc.ShadowPlayerMesh = shadow;
		cc.keyIcon = key.guiTexture;
		cc.cloudGUI = cloud;
		// The D-pad is always wired; the controller reads it only when inputTypeMode is not 0.
		p.AddComponent<DotardPersonController>().dPad = dpad;
		p.AddComponent<CameraControllerScript>().cameraTransform = control.transform;
		Animation a = p.AddComponent<Animation>();
		// run loops every 0.6 seconds with step1_Event at 0.3 and step2_Event at 0.6;
		// DotardPersonController plays run and idle by these names.
		Clip(a, "run", 0.6f, WrapMode.Loop, "step1_Event", "step2_Event");
		Clip(a, "idle", 1, WrapMode.Loop);
		Clip(a, "grinder", 2, WrapMode.Once);
		Clip(a, "fuga", 0.6f, WrapMode.Loop);
		p.AddComponent<AudioSource>();
		p.AddComponent<Rigidbody>();
		p.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		// Deactivated last, so nothing before this line ever finds them inactive.
		key.active = false;
		cloud.active = false;
	}

	// ---------- prefabs

	static void P(string name, System.Func<GameObject> build) { Engine.RegisterPrefab(name, build); }

	// A root with one trigger child; a deadly one comes and goes.
	static void Trap(string name, string tag, bool deadly = false) { P(name, () => { GameObject r = Obj(name), t = Trigger(r, tag); if (deadly) Cycle(r, t); return r; }); }

	/// <summary>
	/// TrapCycle switches each listed trigger on and off every frame by its armed phase.
	/// </summary>
	static void Cycle(GameObject root, params GameObject[] triggers) { root.AddComponent<TrapCycle>().triggers = triggers; }

	// A collectable: the trigger itself plays MapCapture, whose SelfDestroy event removes it. Its box is
	// small enough, even turned toward the camera, that the player stands in its cell when picking it up.
	static void Pickup(string name, string tag) {
		P(name, () => {
			GameObject r = Trigger(null, tag, name);
			// 0.3 across, against 0.8 for a trap trigger.
			r.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
			Clip(r.AddComponent<Animation>(), "MapCapture", 0.5f, WrapMode.Once, "SelfDestroy");
			r.AddComponent<AnimationEvent_Destroy>();
			r.AddComponent<LookAtCamera>();
			return r;
		});
	}

	/// <summary>
	/// A tagged plane with a Renderer and RandomAtlas, as used for blood decals.
	/// </summary>
	static void Plane(string name, string tag) { P(name, () => { GameObject r = Obj(name, null, tag); r.AddComponent<Renderer>(); r.AddComponent<RandomAtlas>(); return r; }); }

	static void Prefabs() {
		P("Music", () => {
			GameObject go = Obj("Music", null, "Music");
			go.AddComponent<AudioSource>();
			BackgroundMusicManager m = go.AddComponent<BackgroundMusicManager>();
			m.audioClips = Clips("music_menu", "music_game", "music_win", "music_lose");
			// Parallel to audioClips by index: menu and game music loop, win and lose play once.
			m.loopClip = new bool[] { true, true, false, false };
			return go;
		});
		P("SoundEffects", () => {
			GameObject go = Obj("SoundEffects");
			go.AddComponent<AudioSource>();
			// The order of the names gives each effect its array index.
			go.AddComponent<SoundEffectsManager>().audioClips = Clips("click", "tile", "open", "close", "blender", "coin", "freezer", "magnet", "sauce", "stera", "wipeout");
			return go;
		});

		Trap("DoorTrap", "DoorTrap", true);
		// The third argument true gives these traps a TrapCycle; Oil, the Sand corridors and
		// Finish stay on all the time.
		Trap("FlameTrap_floor", "FlameTrap", true);
		Trap("BladeTrap_Floor", "BladeTrap", true);
		Trap("Oil", "Oil");
		Trap("Var_CollapsedCorridor", "Sand");
		Trap("Var_CollapsedCorridorMini", "Sand");
		Trap("Var_CollapsedDeadEnd", "Sand");
		Trap("Finish", "FinishArea");
		P("WallTrap", () => {
			GameObject r = Obj("WallTrap"), t = Trigger(r, "WallTrap");
			Obj("DoorLeft", t);
			Obj("DoorRight", t);
			// The cycle switches the trigger, and the DoorLeft and DoorRight objects hang under
			// it.
			Cycle(r, t);
			return r;
		});
		P("Catapult", () => {
			GameObject r = Obj("Catapult");
			Obj("KeyPlane", r).AddComponent<Renderer>().enabled = false;
			// The deadly trigger sits on the Arm child rather than on the root.
			Cycle(r, Trigger(Obj("Arm", r), "CatapultTrap"));
			return r;
		});
		P("Trap_Grinder", () => {
			GameObject r = Obj("Trap_Grinder");
			Animation a = r.AddComponent<Animation>();
			// Grinder_Eject fires play_1 at 0.5 and play_2 at 1 second, handled by the
			// AnimationEvent_PlaySounds with five grind clips.
			Clip(a, "Grinder_Eject", 1, WrapMode.Once, "play_1", "play_2");
			r.AddComponent<AnimationEvent_PlaySounds>().audioClips = Clips("grind1", "grind2", "grind3", "grind4", "grind5");
			Clip(a, "Grinder_trap", 1, WrapMode.Loop);
			Obj("Collider Spatial", r).AddComponent<BoxCollider>();
			foreach (string n in new[] { "FirstRoller", "SecondRoller" }) {
				GameObject roller = Obj(n, r);
				Obj("Grinder_Wheels01", roller).AddComponent<Renderer>();
				Obj("Grinder_Wheels02", roller).AddComponent<Renderer>();
			}
			Cycle(r, Trigger(r, "Grinder_Dead"));
			return r;
		});
		P("Trap_Gate", () => {
			GameObject r = Obj("Trap_Gate");
			Animation a = r.AddComponent<Animation>();
			// Gate_Close fires play at its end, 0.5 seconds, for the gate_slam clip set below.
			Clip(a, "Gate_Close", 0.5f, WrapMode.Once, "play");
			Clip(a, "Gate_Open", 0.5f, WrapMode.Once);
			r.AddComponent<AnimationEvent_PlaySound>().audio.clip = new AudioClip { name = "gate_slam" };
			r.AddComponent<GateTrap>();
			// The front trigger must stay a direct child tagged Gate_Dead, because GateTrap.reset
			// searches exactly there for the key plans to destroy. Front sits at local z -0.3 and
			// Back at +0.3.
			GameObject front = Trigger(r, "Gate_Dead"), back = Obj("Back", r);
			front.transform.localPosition = new Vector3(0, 0, -0.3f);
			back.transform.localPosition = new Vector3(0, 0, 0.3f);
			Cycle(r, front, Trigger(back, "Gate_Dead_Back"));
			return r;
		});
		P("FinishDoor", () => {
			GameObject r = Obj("FinishDoor");
			Clip(r.AddComponent<Animation>(), "finish_open", 1, WrapMode.Once);
			// Program.View shows this trigger as D until the key is found.
			Trigger(r, "CloseDoor");
			return r;
		});
		Pickup("MapPiece", "map");
		Pickup("Key", "key");

		for (int i = 1; i <= 11; i++) {
			// name is declared inside the loop, so each lambda keeps its own value, MeatPiece1 to
			// MeatPiece11, not the last one.
			string name = "MeatPiece" + i;
			P(name, () => { GameObject r = Obj(name, null, "Meat"); r.AddComponent<Rigidbody>(); return r; });
		}
		P("GatePlayerKeyPlan", () => { GameObject r = Obj("GatePlayerKeyPlan"); Obj("Plane", r).AddComponent<Renderer>(); return r; });
		Plane("GateBloodPlane", "blood");
		Plane("BloodBlade", "blood");
		Plane("BloodGrinder", "blood");
		// Each pass of foreach has its own name variable, so the two prefabs build with their own
		// names.
		foreach (string name in new[] { "FootPrintLeft", "FootPrintRight" }) {
			P(name, () => {
				GameObject r = Obj(name, null, "OilTrail"), plane = Obj("Plane", r);
				plane.AddComponent<Renderer>();
				plane.AddComponent<AlphaFade>();
				return r;
			});
		}
	}
}
