/*
 * Runs the car shop. It shows the saved score, hides locks for cars already bought and resets the
 * selection to car 0 on start. BuyCar spends 7500 or 12000 from score1 to unlock car 1 or 2.
 * LoadScene falls back to an owned car before loading, and Update shows an ad every 27 seconds
 * from seven seconds in and pulses the coin button.
 */
using UnityEngine;
using UnityEngine.UI;

public class gShopController : MonoBehaviour {
	
	public Text textScore;
	
	public GameObject lock1;
	public GameObject lock2;
	
	public void SetCurrentCar(int id) {
		PlayerPrefs.SetInt("car", id);
	}
	
	public RectTransform coinAdder;
	private float seedCA = 0;
	
	public void BuyCar(int id) {
		int score = PlayerPrefs.GetInt("score1", 0);
		
		if(id==1 && score>=7500) {
			score -= 7500;
			
			lock1.SetActive(false);
			
			PlayerPrefs.SetInt("car1", 1);
		}
		
		if(id==2 && score>=12000) {
			score -= 12000;
			
			lock2.SetActive(false);
			
			PlayerPrefs.SetInt("car2", 1);
		}
		
		// Score is written back even when nothing was bought, leaving it unchanged.
		PlayerPrefs.SetInt("score1",  score);
		UpdateScore();
	}
	
	void Start() {
		textScore.text = PlayerPrefs.GetInt("score1", 0).ToString() + "$";
		
		int car1 = PlayerPrefs.GetInt("car1", 0);
		int car2 = PlayerPrefs.GetInt("car2", 0);
	
		if(car1>0) {
			lock1.SetActive(false);
		}
		
		if(car2>0) {
			lock2.SetActive(false);
		}
		
		PlayerPrefs.SetInt("car",  0);
	}
	
	public void LoadScene(string level)
	{
		int carN = PlayerPrefs.GetInt("car", 0);
		
		int car1 = PlayerPrefs.GetInt("car1", 0);
		int car2 = PlayerPrefs.GetInt("car2", 0);
		Debug.LogError(carN);
		Debug.LogError(car1);
		Debug.LogError(car2);
		
		
		
		if(carN==0) {
			Application.LoadLevel(level);
		}
		
		if(carN==1) {
			if(car1 > 0) {
				Application.LoadLevel(level);
			} else {
				PlayerPrefs.SetInt("car", 0);
				Application.LoadLevel(level);
			}
		}
		else if(carN==2) {
			if(car2 > 0) {
				Debug.LogError("---1");
				Application.LoadLevel(level);
			}
			else if(car1 > 0) {
				Debug.LogError("---2");
				PlayerPrefs.SetInt("car", 1);
				Application.LoadLevel(level);
			} else {
				Debug.LogError("---3");
				PlayerPrefs.SetInt("car", 0);
				Application.LoadLevel(level);
			}
		}
	}
	
	private float t;
	
	public void UpdateScore() {
		textScore.text = PlayerPrefs.GetInt("score1", 0).ToString() + "$";
	}
	
	
	void Update() {
		t += Time.deltaTime;
		
		if(t>7) {
			t = -20;
			GameObject.Find("ADS").GetComponent<TorroRenADS>().ShowNow();
		}
		
		seedCA+=Time.deltaTime*3;
		// The scale swings between 0.75 and 1.0 and repeats about every 1.05 seconds, since the
		// absolute sine has period pi and seedCA grows by 3 per second.
		float scale = (Mathf.Abs(Mathf.Sin(seedCA)/4))+0.75f;
		coinAdder.localScale = new Vector3(scale, scale, 1);
	}
	
	
}
