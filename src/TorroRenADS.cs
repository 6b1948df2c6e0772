/*
 * Wraps the Unity Ads service, which Awake initialises when the platform supports it. ShowNow
 * shows a default-zone ad at once, and ShowRewAd shows a rewarded video. ShowADS's coroutine only
 * sets a flag after one second; the next OnGUI call clears that flag, shows the ad and logs the
 * result. A finished rewarded video adds 500 to the stored score1 value and refreshes the
 * ShopManager object's score display.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class TorroRenADS : MonoBehaviour
{
	private bool isShow;
	
	void Awake()
	{
		// Initialize the Ads service:
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		} else {
			Debug.Log("Platform not supported");
		}
	}
	
	public void GoToURL(string myURL)
	{
		Application.OpenURL(myURL);
	}
	
	public void ShowADS()
	{
		StartCoroutine("CShow");
	}
	
	public void ShowNow()
	{
		Advertisement.Show("defaultZone", null);
	}
	
	
	
	IEnumerator CShow()
	{
		yield return new WaitForSeconds(1);
		
		isShow = true;
	}
	
	
	void OnGUI () 
	{
		if(isShow)
		{
			Debug.LogError("SHOW ADS!");
			isShow = false;
			Advertisement.Show("defaultZone", new ShowOptions(){resultCallback = 
				result => {
				Debug.Log(result.ToString());
				}
			});
		}
	}	
	
		public void ShowRewAd(string zone = "rewardedVideoZone")
		{
			// Check if Rewarded Video is ready
			ShowOptions showoptions = new ShowOptions();
			showoptions.resultCallback = AdCallbackhanler;
			// If the zone is not ready, nothing is shown and the callback never runs.
			if(Advertisement.isReady(zone)){
				Advertisement.Show(zone, showoptions);
			}
		}
		
		void AdCallbackhanler (ShowResult result){
			switch(result)
			{
				case ShowResult.Finished:
					Debug.Log ("Ad Finished. Rewarding player...");
					int scoreOld = PlayerPrefs.GetInt("score1");
					scoreOld += 500;
					PlayerPrefs.SetInt("score1", scoreOld);
					GameObject.Find("ShopManager").GetComponent<gShopController>().UpdateScore();
				break;
				
				case ShowResult.Skipped:
					Debug.Log ("Ad Skipped");
				break;
				
				case ShowResult.Failed:
					Debug.Log ("Ad failed");
				break;
			}
		}
	
}
