// Stand-in for Unity's engine, written for this project: the built-in components the scripts use.
// Nothing is rendered or heard; state is kept, and sounds played are recorded for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TransparencySortMode { Default, Perspective, Orthographic }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum AnimationPlayMode { Stop, Queue, Mix }
	public enum WrapMode { Default, Once, Loop }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, width - 1);
			y = Math.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		/// <summary>
		/// Does nothing here; Unity's Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset = Vector2.zero;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material ownMaterial;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } set { ownMaterial = value; } }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class GUIElement : Behaviour
	{
		// The screen rect in pixels, origin at the bottom left.
		public virtual Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0, 0);
		}

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2 + pixelInset.x, p.y * Screen.height - h / 2 + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		Material ownMaterial;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } set { ownMaterial = value; } }

		public override Rect GetScreenRect()
		{
			Rect r = base.GetScreenRect();
			Vector2 size = GUI.skin.label.CalcSize(new GUIContent(text));
			return new Rect(r.x, r.y, size.x, size.y);
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;
		public TransparencySortMode transparencySortMode;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.camera;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// A plain perspective projection: x and y in 0..1 across the view, z the distance ahead.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = Screen.width * rect.width / (Screen.height * rect.height);
			float depth = Math.Abs(local.z) < 1e-4f ? 1e-4f : local.z;
			return new Vector3(0.5f + local.x / (depth * tan * aspect) / 2, 0.5f + local.y / (depth * tan) / 2, local.z);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	// Overlaps are taken between the boxes' world-aligned bounds.
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 c1 = transform.TransformPoint(center), c2 = other.transform.TransformPoint(other.center);
			Vector3 e1 = Extents(), e2 = other.Extents();
			return Math.Abs(c1.x - c2.x) < e1.x + e2.x && Math.Abs(c1.y - c2.y) < e1.y + e2.y && Math.Abs(c1.z - c2.z) < e1.z + e2.z;
		}

		Vector3 Extents()
		{
			Vector3 h = transform.TransformSize(size) / 2;
			Quaternion r = transform.rotation;
			Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
			return new Vector3(
				Math.Abs(ax.x * h.x) + Math.Abs(ay.x * h.y) + Math.Abs(az.x * h.z),
				Math.Abs(ax.y * h.x) + Math.Abs(ay.y * h.y) + Math.Abs(az.y * h.z),
				Math.Abs(ax.z * h.x) + Math.Abs(ay.z * h.y) + Math.Abs(az.z * h.z));
		}
	}

	public class AudioClip : Object
	{
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public int priority = 128;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Engine.played.Add(name + ": " + (clip == null ? "(no clip)" : clip.name));
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip oneShot) { Engine.played.Add(name + ": " + oneShot.name); }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode = WrapMode.Once;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
		public float time;
		internal AnimationClip clip;
		internal bool playing;
		internal bool fresh;
	}

	// Clips the host added play for their length (a looping one repeats); their events go to the
	// game object. A clip nobody added is only recorded as playing.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		AnimationState State(string name)
		{
			AnimationState s = states.FirstOrDefault(x => x.name == name);
			if (s == null) states.Add(s = new AnimationState { name = name });
			return s;
		}

		public void AddClip(AnimationClip clip, string newName) { State(newName).clip = clip; }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, AnimationPlayMode mode) { return Start(animation, mode != AnimationPlayMode.Mix); }
		/// <summary>
		/// The mode is ignored and every other state stops; in Unity, StopSameLayer stops only
		/// animations on the same layer.
		/// </summary>
		public bool Play(string animation, PlayMode mode) { return Start(animation, true); }

		bool Start(string animation, bool stopOthers)
		{
			// Play restarts the named state from time 0 and marks it fresh, so an event at time 0
			// can fire on the next Advance.
			if (stopOthers) Stop();
			AnimationState s = State(animation);
			s.playing = true;
			s.fresh = true;
			s.time = 0;
			return s.clip != null;
		}

		public void Stop() { foreach (AnimationState s in states) s.playing = false; }
		public bool IsPlaying(string name) { return states.Any(s => s.name == name && s.playing); }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		internal void Advance(float delta)
		{
			foreach (AnimationState s in states.ToList()) {
				if (!s.playing || s.clip == null || destroyed) continue;
				float from = s.time;
				s.time += delta * s.speed;
				bool loop = s.clip.wrapMode == WrapMode.Loop && s.clip.length > 0;
				while (loop && s.time > s.clip.length) {
					Fire(s, from, s.clip.length);
					from = 0;
					s.fresh = true;
					s.time -= s.clip.length;
				}
				Fire(s, from, Math.Min(s.time, s.clip.length));
				if (!loop && s.time >= s.clip.length) s.playing = false;
			}
		}

		void Fire(AnimationState s, float from, float to)
		{
			foreach (AnimationEvent e in s.clip.events.ToList()) {
				if ((e.time > from || (s.fresh && e.time == from)) && e.time <= to && s.playing && !gameObject.destroyed) {
					gameObject.Send(e.functionName, null, false, true);
				}
			}
			s.fresh = false;
		}
	}
}
