/*
 * Runs a level. Start puts the player at the starter and collects gBotAdder components from
 * Respawn-tagged objects. It also enables the car model saved under car, along with that car's top
 * speed. While active, every tenth frame it asks spawners 40 to 80 units away to create bots, and
 * every sixtieth frame it destroys bots more than 6 units behind the player. Win freezes time,
 * banks the car's z position as score and passes a star count to the game manager.
 */
using UnityEngine;

public class gGame : MonoBehaviour {
	
	public GameObject starter;
	public GameObject player;
	
	public bool isActive;
	
	private gBotAdder[] botRespawns;
	
	public GameObject car0;
	public GameObject car1;
	public GameObject car2;
	
	void Start() {
		
		isActive = true;
		
		player.transform.position = starter.transform.position;
		player.transform.rotation = starter.transform.rotation;
		
		GameObject[] botR = GameObject.FindGameObjectsWithTag("Respawn");
		
		botRespawns = new gBotAdder[botR.Length];
		for (int i = 0; i < botR.Length; i++) {
			botRespawns[i] = botR[i].GetComponent<gBotAdder>();
		}
		
		int carS = PlayerPrefs.GetInt("car", 0);
		Debug.LogError("CAR : " + carS);
		
		if(carS==0) {
			car0.SetActive(true);
			player.GetComponent<gCarController>().maxSpeed = 47;
		}
		else if(carS==1) {
			car1.SetActive(true);
			player.GetComponent<gCarController>().maxSpeed = 53;
		}
		else if(carS==2) {
			car2.SetActive(true);
			player.GetComponent<gCarController>().maxSpeed = 50;
		}
	}
	
	public void Win() {
		// A positive timeScale guards against running Win again after time is frozen.
		if(Time.timeScale>0) {
			Debug.LogError("WIN");
			Time.timeScale = 0;
			isActive = false;
			
			int carZ = (int)player.transform.position.z;
			gGameManager.Instance.AddScore(carZ);
			
			// Awards 0 to 3 stars at random; 0 fills no star images.
			gGameManager.Instance.SetWin(Random.Range(0,4));
		}
	}
	
	
	private float distNear = 40;
	private float distFar = 80;
	
	void Update() {
		if(isActive) {
			if(Time.frameCount%10==0) {
				foreach (gBotAdder r in botRespawns) {
					float dist = Vector3.Distance(r.transform.position, player.transform.position);
					
					if(dist>distNear && dist<distFar) {
						r.CreateBot();
					}
				}
			}
			
			if(Time.frameCount%60==0) {
				GameObject[] bots = GameObject.FindGameObjectsWithTag("Bot");
				foreach (GameObject bot in bots) {
					if(bot.transform.position.z+6 < player.transform.position.z) {
						Destroy(bot);
					}
				}
			}
		}
	}
	
	
}
