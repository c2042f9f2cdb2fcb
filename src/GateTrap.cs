using UnityEngine;

// On the root of Trap_Gate; ColliderChecker sends the deaths and the reset after the respawn.
public class GateTrap : MonoBehaviour {

	GameObject backKeyPlan;
	
	public void DeathByFront (bool violence) {
		animation.Play("Gate_Close");
		if(violence) {
			GameObject blood = (GameObject) Instantiate(Resources.Load("GateBloodPlane"),transform.position,transform.rotation);
			blood.transform.parent = transform;
		}
	}
	
	public void DeathByBack (GameObject keyPlan) {
		animation.Play("Gate_Close");
		backKeyPlan = keyPlan;
	}
	
	public void reset () {
		animation.Play("Gate_Open");
		if(backKeyPlan != null) {
			Destroy(backKeyPlan);
			backKeyPlan = null;
		}
		// the front key plan hangs under the Gate_Dead trigger
		for(int i=0;i<transform.childCount;i++) {
			Transform trigger = transform.GetChild(i);
			if(trigger.gameObject.tag.Equals("Gate_Dead")) {
				for(int k=0;k<trigger.childCount;k++) {
					GameObject obj = trigger.GetChild(k).gameObject;
					if(obj.name.StartsWith("GatePlayerKeyPlan")) {
						Destroy(obj);
					}
				}
			}
		}
	}
}
