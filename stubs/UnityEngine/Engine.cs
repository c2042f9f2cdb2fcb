// Stand-in for Unity's engine, written for this project: the host-only side. Unity itself would load
// scenes and prefabs from its assets and run the frames; here the host (example/ and the tests)
// registers scene and prefab builders, steps frames, gives taps and touches, and reads back what was
// drawn, played and logged. Nothing in src/ calls this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances time by exactly this step, whatever the host does, whereas Unity's
		/// frame time follows the wall clock.
		/// </summary>
		public const float frameTime = 1f / 30f;
		public static bool quitRequested;
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly List<Drawn> drawn = new List<Drawn>();
		public static readonly List<string> log = new List<string>();
		public static readonly List<string> played = new List<string>();
		public static IDictionary<string, double> achievements { get { return Social.progress; } }
		public static IDictionary<string, long> scores { get { return Social.scores; } }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static string pendingLevel;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly HashSet<(BoxCollider body, BoxCollider trigger)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string tapLabel;
		static int tapOccurrence, tapCount;
		static Vector2? tapPoint;

		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			prefabs.Clear();
			pendingAwake.Clear();
			contacts.Clear();
			building = 0;
			pendingLevel = null;
			quitRequested = false;
			touches.Clear();
			drawn.Clear();
			log.Clear();
			played.Clear();
			tapLabel = null;
			tapPoint = null;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.levelLoadTime = 0;
			Time.timeScale = 1;
			// The screen size is set by the host rather than read from a device, so 480 by 320
			// holds until code changes it.
			Screen.width = 480;
			Screen.height = 320;
			AudioListener.volume = 1;
			PlayerPrefs.Unload();
			Social.progress.Clear();
			Social.scores.Clear();
			Social.localUser = new LocalUser();
			Application.loadedLevelName = string.Empty;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string name, Func<GameObject> build) { prefabs[name] = build; }

		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToList()) {
				Transform root = go.transform;
				while (root.parent != null) root = root.parent;
				if (!root.gameObject.kept) DestroyNow(go);
			}
			Application.loadedLevelName = name;
			Time.levelLoadTime = Time.time;
			// An unregistered name has by now destroyed every object that was not kept and has set
			// the level name; Unity logs the error and leaves the current scene in place.
			if (!scenes.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded");
				return;
			}
			Build(scenes[name]);
		}

		// Awake waits while a scene or a prefab is being built, then reaches every new behaviour.
		static T Build<T>(Func<T> build)
		{
			building++;
			T result;
			try {
				result = build();
			} finally {
				building--;
			}
			while (building == 0 && pendingAwake.Count > 0) {
				MonoBehaviour mb = pendingAwake[0];
				pendingAwake.RemoveAt(0);
				if (!mb.destroyed) Call(mb, "Awake", null, false);
			}
			return result;
		}

		static void Build(Action build) { Build<bool>(() => { build(); return true; }); }

		internal static void Awake(MonoBehaviour mb)
		{
			if (building > 0) pendingAwake.Add(mb);
			else Call(mb, "Awake", null, false);
		}

		internal static Object Prefab(string name)
		{
			GameObject template = new GameObject(name);
			objects.Remove(template);
			template.isPrefab = true;
			prefabs.TryGetValue(name, out template.prefabBuilder);
			return template;
		}

		internal static Object Instantiate(Object original)
		{
			GameObject prefab = (GameObject)original;
			// Any other object throws here, whereas Unity's Instantiate copies any object, scene
			// objects included.
			if (!prefab.isPrefab) throw new NotSupportedException("only prefabs are instantiated here");
			return Build(() => {
				GameObject copy = prefab.prefabBuilder != null ? prefab.prefabBuilder() : new GameObject();
				copy.name = prefab.name + "(Clone)";
				return copy;
			});
		}

		public static void Tap(string label, int occurrence = 1)
		{
			tapLabel = label;
			tapOccurrence = occurrence;
			tapCount = 0;
			tapPoint = null;
		}

		public static void TapAt(float x, float y)
		{
			tapLabel = null;
			tapPoint = new Vector2(x, y);
		}

		internal static bool Hit(string text, Rect rect, bool hasRect)
		{
			bool hit = tapLabel != null ? text == tapLabel && ++tapCount == tapOccurrence : tapPoint.HasValue && hasRect && rect.Contains(tapPoint.Value);
			if (hit) {
				tapLabel = null;
				tapPoint = null;
			}
			return hit;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / frameTime)) && !quitRequested; i++) Frame();
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.active && !mb.gameObject.destroyed; }

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.active && !o.destroyed).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		public static void Frame()
		{
			Time.realtimeSinceStartup += frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.started && Runs(mb)) {
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			}
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started && Runs(mb)) Call(mb, "Update", null, false);
			}
			foreach (GameObject go in objects.Where(o => o.active && !o.destroyed).ToList()) {
				Animation anim = go.animation;
				if (anim != null) anim.Advance(Time.deltaTime);
			}
			CheckTriggers();
			drawn.Clear();
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started && Runs(mb)) Call(mb, "OnGUI", null, false);
			}
			tapLabel = null;
			tapPoint = null;
			foreach (Object obj in destroyQueue.ToList()) DestroyNow(obj);
			destroyQueue.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (Component c in go.components) c.destroyed = true;
				objects.Remove(go);
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		// A body (an object with a Rigidbody and a box) gets OnTriggerEnter and OnTriggerExit as it
		// starts or stops overlapping an active trigger box.
		static void CheckTriggers()
		{
			List<BoxCollider> boxes = objects.Where(o => o.active && !o.destroyed).SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			// Only box colliders are checked, and only a body with a Rigidbody against a trigger;
			// Unity also reports a trigger that carries the Rigidbody itself against a plain
			// collider.
			foreach (BoxCollider body in boxes.Where(b => !b.isTrigger && b.gameObject.rigidbody != null)) {
				foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger && b.gameObject != body.gameObject)) {
					if (!body.Overlaps(trigger)) continue;
					now.Add((body, trigger));
					// Only the body's object receives OnTriggerEnter, and OnTriggerExit below;
					// Unity also sends both messages to the trigger's object.
					if (contacts.Add((body, trigger))) body.gameObject.Send("OnTriggerEnter", trigger, true, false);
				}
			}
			foreach ((BoxCollider body, BoxCollider trigger) pair in contacts.Where(p => !now.Contains(p)).ToList()) {
				contacts.Remove(pair);
				if (!pair.body.destroyed && !pair.trigger.destroyed && pair.trigger.gameObject.active) {
					pair.body.gameObject.Send("OnTriggerExit", pair.trigger, true, false);
				}
			}
		}

		// Messages are found by name, private or public, with no argument or one.
		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo method = Method(mb.GetType(), name);
			if (method == null) return false;
			ParameterInfo[] ps = method.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasValue ? value : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try {
				method.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Exception inner = e.InnerException;
				log.Add("Exception: " + inner.GetType().Name + ": " + inner.Message + " in " + mb.GetType().Name + "." + name + "\n" + inner.StackTrace);
			}
			return true;
		}

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			}
			return methods[(type, name)] = found;
		}
	}
}
