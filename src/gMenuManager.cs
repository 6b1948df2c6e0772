/*
 * Sets up the menu scene. It opens the level list when the game scene flagged it, marks each
 * button open or locked from saved stars, and totals stars against three per level. LoadLevel
 * stores the chosen level and loads the game only for open levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class gMenuManager : MonoBehaviour {
	
	public GameObject screenMenu;
	public GameObject screenLevels;
	
	public GameObject[] lvlButtons;
	public Sprite[] starsImg;
	
	public Sprite lvlOpen;
	public Sprite lvlBlock;
	
	public bool[] levelsOpen;
	public int maxLevel;
	
	public Text playerStarsText;
	public int playerStars;
	
	void Start() {
		InitScreen();
		InitButtons();
	}
	
	void InitScreen() {
		int screenID = PlayerPrefs.GetInt("levelScreen", 0);
		if(screenID>0) {
			screenMenu.SetActive(false);
			screenLevels.SetActive(true);
			PlayerPrefs.SetInt("levelScreen", 0);
		}
	}
	
	//set img and render stars
	void InitButtons() {
		playerStars = 0;
		for (int i = 0; i < lvlButtons.Length; i++) {
			
			int levelStars = GetLevelStars(i+1);
			
			// Button i stands for level i+1, which is locked when it has no record or lies beyond
			// maxLevel.
			if(levelStars==-1 || i+1>maxLevel) {
				lvlButtons[i].GetComponent<Image>().sprite = lvlBlock;
				lvlButtons[i].transform.FindChild("stars").gameObject.SetActive(false);
				lvlButtons[i].transform.FindChild("label").gameObject.SetActive(false);
				levelsOpen[i] = false;
			} else {
				lvlButtons[i].GetComponent<Image>().sprite = lvlOpen;
				// The star count indexes starsImg, so counts 0 to 3 need four sprites.
				lvlButtons[i].transform.FindChild("stars").GetComponent<Image>().sprite =  starsImg[levelStars];
				levelsOpen[i] = true;
				playerStars += levelStars;
			}
		}
		playerStarsText.text = playerStars.ToString() + "/" + (maxLevel*3).ToString();
	}
	
	int GetLevelStars(int levelID) {
		// The first menu run unlocks level 1 with 0 stars.
		if(levelID==1 && !PlayerPrefs.HasKey("lvl1")) {
			PlayerPrefs.SetInt("lvl1", 0);
		}
		
		return PlayerPrefs.GetInt("lvl"+levelID, -1);
	}
	
	public void LoadLevel(int levelID) {
		if(levelsOpen[levelID-1] && levelID<=maxLevel) {
			PlayerPrefs.SetInt("currentLevel", levelID);
			Application.LoadLevel("game");
		}
	}
	
}
