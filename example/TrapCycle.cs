// Placeholder for a deadly trap's animation (prefab art, not in src/): its triggers are armed for part of
// a fixed cycle and rest for the rest of it, the phase taken from where the trap stands.
using UnityEngine;

public class TrapCycle : MonoBehaviour {
	public float armedSeconds = 1.5f, restingSeconds = 1.5f;
	public GameObject[] triggers;

	public bool armed {
		get {
			float cycle = armedSeconds + restingSeconds;
			float t = (Time.time + 0.2f * transform.position.x + 0.15f * transform.position.z) % cycle;
			return (t + cycle) % cycle < armedSeconds;
		}
	}

	void Update() {
		foreach (GameObject t in triggers) t.active = armed;
	}
}
