/*
 * Menu-scene component that loads scenes by name and shows the ADS object's ad from seven seconds
 * in, then every 27 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
	
	private float t;
	
	public void LoadScene(string level)
	{
		Application.LoadLevel(level);
	}
	
	void Update()
	{
		t += Time.deltaTime;
		
		if(t>7)
		{
			t = -20;
			GameObject.Find("ADS").GetComponent<TorroRenADS>().ShowNow();
		}
	}
}
