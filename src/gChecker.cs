/*
 * Reports inZone while a collider tagged tagCheck stays in the trigger, and clears it three
 * physics steps after such contact stops.
 */
using UnityEngine;

public class gChecker : MonoBehaviour {
	
	public string tagCheck;
	public bool inZone = false;
	private int time;
	
	void FixedUpdate() {
		
		if(time>0) {
			time--;
			
			if(time==0) {
				inZone = false;
			}
		}
	}
	
	void OnTriggerStay(Collider coll) {
		if(coll.tag == tagCheck) {
			time = 3;
			inZone = true;
		}
	}
	
}
