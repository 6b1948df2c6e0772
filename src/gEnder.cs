/*
 * Reports a loss when a Bot-tagged collider enters this trigger.
 */
using UnityEngine;

public class gEnder : MonoBehaviour {
	
	void OnTriggerEnter(Collider coll) {
		if(coll.tag == "Bot") {
			gGameManager.Instance.SetLose();
		}
	}
	
}
