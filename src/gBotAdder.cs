/*
 * Each call has a 50% chance to spawn one random bot prefab at a random point, and after one spawn
 * isUsing blocks all later calls.
 */
using UnityEngine;

public class gBotAdder : MonoBehaviour {
	
	public GameObject[] bots;
	public Transform[] points;
	private bool isUsing;
	private bool isFront = true; 
	
	public void CreateBot() {
		if(!isUsing) {
			if(Random.Range(0, 2) != 1) return;
			isUsing = true;
			int pointID = Random.Range(0, points.Length);
			int botID = Random.Range(0, bots.Length);
			if(isFront) {
				// In front mode, points above index 1 spawn facing 0 degrees, and points 0 and 1
				// spawn turned 180.
				if(pointID>1)	Instantiate(bots[botID], points[pointID].position, Quaternion.Euler (0, 0, 0));
				else Instantiate(bots[botID], points[pointID].position, Quaternion.Euler (0, 180, 0));
			} else {
				Instantiate(bots[botID], points[pointID].position, points[pointID].rotation);
			}
			
		}
	}
	
}
