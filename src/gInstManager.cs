/*
 * Instantiates each listed prefab at the origin when this object awakes.
 */
using UnityEngine;

public class gInstManager : MonoBehaviour {

	public GameObject[] obj;
	
	void Awake() {
		for (int i = 0; i < obj.Length; i++) 
			Instantiate(obj[i], Vector3.zero, Quaternion.Euler (0, 0, 0));
	}
	
}
