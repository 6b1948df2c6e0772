/*
 * Calls the linked game's Win when the Player enters during play.
 */
using UnityEngine;

public class gFinisher : MonoBehaviour {
	
	public gGame game;
	
	void OnTriggerEnter(Collider coll) {
		if(coll.tag == "Player"){
			if(game.isActive)
				game.Win();
		}
	}
	
}
