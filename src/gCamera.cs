/*
 * Keeps the camera at its starting offset from the player, following position but not rotation.
 */
using UnityEngine;

public class gCamera : MonoBehaviour {
	
	public Transform player;
	
	 Vector3 pos;
	 Vector3 rot;
	
	void Start () {
		pos = transform.position - player.position;
		rot = transform.rotation.eulerAngles;
	}
	
	void Update () {
		transform.position = pos + player.position;
	}
}
