/*
 * Singleton that owns the in-game screens and run state. SetGameState swaps screens and timeScale
 * for Play, Pause, Win and Lose. The other Set methods add audio control, scene loads and
 * PlayerPrefs saves. Score persists under score1, and stars under lvl plus the level number, where
 * -1 means locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class gGameManager : MonoBehaviour {
	
	public GameObject screenGame;
	public GameObject screenPause;
	public GameObject screenWin;
	public GameObject screenLose;
	
	public Sprite[] starsSprite;
	public Image[] starsImg;
	
	
	[System.Serializable]
	public class PlayerInfo {
		public int score;
		public int stars;
		public int currentLevel;
	}
	public enum GameState {Play, Pause, Win, Lose};
	
	/// <summary>
	/// Holds the last gGameManager to run Awake; other scripts reach it through Instance.
	/// </summary>
	private static gGameManager _instance;
	private GameState gameState;
	
	public  PlayerInfo playerInfo;
	
	public static gGameManager Instance {
		get { return _instance; }
	}
	
	void Awake() {
		_instance = this;
	}
	
	void Start () {
		Init();
	}
	
	void Init() {
		
		gameState = GameState.Play;
		
		playerInfo.currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
		
		SetGameState(GameState.Play);
		
		playerInfo.score = PlayerPrefs.GetInt("score1", 0);
	}
	
	/// <summary>
	/// timeScale is reset before loading because Pause, Win and Lose leave it at zero.
	/// </summary>
	public void SetRestart() {
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void SetMenuScreen() {
		Time.timeScale = 1;
		Application.LoadLevel("menu");
	}
	
	public void SetLevelScreen() {
		Time.timeScale = 1;
		// This flag is read by the menu's InitScreen to open the level list directly.
		PlayerPrefs.SetInt("levelScreen", 1);
		Application.LoadLevel("menu");
	}
	
	public void SetPause() {
		GameObject.Find("music").GetComponent<AudioSource>().Pause();
		GameObject.Find("sndCar").GetComponent<AudioSource>().Pause();
		
		SetGameState(GameState.Pause);
	}
	
	public void SetPlay() {
		
		GameObject.Find("music").GetComponent<AudioSource>().UnPause();
		GameObject.Find("sndCar").GetComponent<AudioSource>().UnPause();
		SetGameState(GameState.Play);
	}
	
	public void SetWin(int stars) {
		if(stars==1) {
			starsImg[0].sprite = starsSprite[0];
		} else if(stars==2) {
			starsImg[0].sprite = starsSprite[0];
			starsImg[1].sprite = starsSprite[1];
		} else if(stars==3) {
			starsImg[0].sprite = starsSprite[0];
			starsImg[1].sprite = starsSprite[1];
			starsImg[2].sprite = starsSprite[2];
		}
		
		// Shows the score that Win already updated through AddScore before calling SetWin.
		screenWin.transform.FindChild("scoreText").GetComponent<Text>().text = playerInfo.score.ToString();
		
		Debug.Log(stars);
		// A missing record reads as -1, so any count including 0 is saved the first time; with 2
		// stored, a new 3 is saved and a new 1 keeps 2.
		int starsOld = PlayerPrefs.GetInt("lvl"+playerInfo.currentLevel, -1);
		if(stars>starsOld) {
			PlayerPrefs.SetInt("lvl"+playerInfo.currentLevel, stars);
			Debug.LogError("save more stars");
		}
		// Unlocks the next level with 0 stars while it is still locked.
		if(PlayerPrefs.GetInt("lvl"+(playerInfo.currentLevel+1), -1) == -1)
			PlayerPrefs.SetInt("lvl"+(playerInfo.currentLevel+1), 0);
		
		SetGameState(GameState.Win);
	}
	
	public void SetLose() {
		// The guard stops repeated hits from banking score and replaying sounds.
		if(gameState == GameState.Lose) return;
		Instance.AddScore((int)GameObject.Find("car").transform.position.z);
		GameObject.Find("music").GetComponent<AudioSource>().Stop();
		GameObject.Find("sndCar").GetComponent<AudioSource>().Stop();
		GameObject.Find("sndCrash").GetComponent<AudioSource>().Play();
		SetGameState(GameState.Lose);
		
		GameObject.Find("ADS").GetComponent<TorroRenADS>().ShowNow();
	}
	
	public void AddScore(int addScore) {
		// Integer division banks a tenth of the distance, so 347 adds 34.
		playerInfo.score += addScore/10;
		PlayerPrefs.SetInt("score1", playerInfo.score);
	}
	
	/// <summary>
	/// Win and Lose hide the pause screen but leave the game screen as it is.
	/// </summary>
	public void SetGameState(GameState newGameState) {
		gameState = newGameState;
		
		switch (newGameState) {
			case GameState.Play:
				
				screenGame.SetActive(true);
				screenPause.SetActive(false);
				
				Time.timeScale = 1;
				
			break;
			
			case GameState.Pause:
				Time.timeScale = 0;
				
				screenGame.SetActive(false);
				screenPause.SetActive(true);
				
			break;

			case GameState.Win:
				Time.timeScale = 0;
				
				screenLose.SetActive(false);
				screenPause.SetActive(false);
				screenWin.SetActive(true);
				
			break;

			case GameState.Lose:
				Time.timeScale = 0;
				
				screenLose.SetActive(true);
				screenPause.SetActive(false);
				screenWin.SetActive(false);
			break;
		}
	}
	
	public GameState GetGameState() {
		return gameState;
	}
	
}
