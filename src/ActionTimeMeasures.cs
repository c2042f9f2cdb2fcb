/*
 * Keeps a running minimum, maximum and mean of the times passed to measureEvent, and shows them
 * after the prefix in the attached GUIText with five decimals.
 */
using UnityEngine;

public class ActionTimeMeasures : MonoBehaviour {

	public string prefix = "measures:";
	
	float min;
	float max;
	float average;
	int count;
		// Use this for initialization
	void Start () {
		//initially the min time should be high
		min = 1000000;
		max = 0;
		average = 0;
		count = 0;
		
		guiText.text = "min:--- ave:--- max:---";
	}
	
	void measureEvent(float time){
		
		if(time < min) {
			min = time;	
		}
		
		if(time > max) {
			max = time;	
		}
		
		// Running mean without storing samples: with average 2 over count 2, a time of 5 gives
		// (2*2+5)/3 = 3.
		average = (average * count + time) / (count + 1); 
		count ++;
		
		guiText.text = prefix + "min:" + min.ToString ("f5")  + " ave:"  + average.ToString ("f5") + " max:" + max.ToString("f5");
	}
}
