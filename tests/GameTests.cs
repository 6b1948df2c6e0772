/*
 * Each test resets the shared static state, starts the program on the menu and types commands
 * through Program.Run, checking the returned screen, PlayerPrefs and the console log. The
 * constructor's order matters, because Program.Start already runs the menu's first frame with
 * whatever prefs and time scale are set. Tests run one at a time since the loop, prefs, time and
 * input are all static. Ads are counted from the "Ad shown" lines in the captured log, and extra
 * traffic is copied from the spawners' bot prefab.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as `dotnet run --project example` does and types its commands.
public class GameTests {
	/// <summary>
	/// Collects everything written to the console from the constructor on: ad lines, Debug output
	/// and printed errors.
	/// </summary>
	private readonly StringWriter log = new StringWriter();
	
	public GameTests() {
		System.Console.SetOut(log);
		PlayerLoop.objects.Clear();
		PlayerPrefs.DeleteAll();
		// A finished race leaves the time scale at 0, so it is put back before the next test
		// starts.
		Time.timeScale = 1;
		Input.acceleration = Vector3.zero;
		// A fixed seed makes the spawned bots' lanes and speeds repeat from run to run.
		Random.InitState(7);
		Program.Start();
	}
	
	/// <summary>
	/// Only the screen after the last command is returned.
	/// </summary>
	static string Run(params string[] commands) {
		string screen = "";
		foreach (string command in commands) screen = Program.Run(command);
		return screen;
	}
	
	int Ads() {
		return Regex.Matches(log.ToString(), "Ad shown").Count;
	}
	
	static GameObject Car() {
		return GameObject.Find("car");
	}
	
	/// <summary>
	/// The prefab comes from the first active spawner. An angle of 0 faces +z, the way the car
	/// drives, and 180 faces -z, as oncoming traffic.
	/// </summary>
	static GameObject AddBot(Vector3 position, float angle) {
		GameObject prefab = GameObject.FindGameObjectsWithTag("Respawn")[0].GetComponent<gBotAdder>().bots[0];
		return Object.Instantiate(prefab, position, Quaternion.Euler(0, angle, 0));
	}
	
	[Fact]
	public void MenuGoesToTheShopAndBackOpensTheLinkAndShowsAdsOnTime() {
		Assert.Contains("textScore: 0$", Run("MenuManager.LoadScene shop"));
		Assert.Contains("screenMenu: panel", Run("gShopController.LoadScene menu"));
		Run("TorroRenADS.GoToURL https://example.org");
		Assert.Contains("Open URL https://example.org", log.ToString());
		// The first plain ad must come after 6.8 s but by 7.1 s of waiting, and the second between
		// 33.9 s and 34.2 s.
		Run("wait 6.8");
		Assert.Equal(0, Ads());
		Run("wait 0.3");
		Assert.Equal(1, Ads());
		Run("wait 26.8");
		Assert.Equal(1, Ads());
		Run("wait 0.3");
		Assert.Equal(2, Ads());
	}
	
	[Fact]
	public void LevelListOpensLevelsWithStoredStarsAndStartsOnlyThose() {
		// Only level 3 has stored stars, 2 of them. The list then shows level 1 and level 3 open,
		// level 2 blocked with its label hidden, and 2 of 3 × 10 = 30 stars.
		PlayerPrefs.SetInt("lvl3", 2);
		string screen = Run("MenuManager.LoadScene menu", "screenMenu.SetActive false", "screenLevels.SetActive true");
		Assert.Contains("screenLevels/lvl1: lvlOpen", screen);
		Assert.Contains("lvl3/stars: stars2", screen);
		Assert.Contains("screenLevels/lvl2: lvlBlock", screen);
		Assert.DoesNotContain("lvl2/label", screen);
		Assert.Contains("playerStars: 2/30", screen);
		// Level 2 is blocked, so no scene loads. Level 3 loads scene 2, the game, and stores 3 as
		// the current level.
		Run("gMenuManager.LoadLevel 2");
		Assert.Equal(0, Application.loadedLevel);
		Run("gMenuManager.LoadLevel 3");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
		// Going back from the game opens the menu on the level list.
		screen = Run("gGameManager.SetLevelScreen");
		Assert.Contains("screenLevels: panel", screen);
		Assert.DoesNotContain("screenMenu", screen);
		// A later trip through the shop shows the main menu panel again.
		Assert.Contains("screenMenu: panel", Run("MenuManager.LoadScene shop", "gShopController.LoadScene menu"));
	}
	
	[Fact]
	public void ShopSellsCarsForTheScoreAndPulsesTheCoin() {
		PlayerPrefs.SetInt("score1", 20000);
		Assert.Contains("textScore: 20000$", Run("MenuManager.LoadScene shop"));
		string screen = Run("gShopController.BuyCar 2");
		// Car 2 costs 20000 − 8000 = 12000, and car 1 costs 8000 − 500 = 7500. Buying car 1 a
		// second time leaves the 500$ as it was.
		Assert.Contains("textScore: 8000$", screen);
		Assert.DoesNotContain("lock2", screen);
		Assert.Contains("textScore: 500$", Run("gShopController.BuyCar 1"));
		screen = Run("gShopController.BuyCar 1");
		Assert.Contains("textScore: 500$", screen);
		Assert.DoesNotContain("lock1", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("car1"));
		Assert.Equal(1, PlayerPrefs.GetInt("car2"));
		Transform coin = GameObject.Find("ShopManager").GetComponent<gShopController>().coinAdder;
		float scale = coin.localScale.x;
		// Over 0.2 s the coin's scale changes and stays between 0.75 and 1.
		Run("wait 0.2");
		Assert.NotEqual(scale, coin.localScale.x);
		Assert.InRange(coin.localScale.x, 0.75f, 1f);
		Run("wait 7");
		Assert.Equal(1, Ads());
	}
	
	[Theory]
	[InlineData(2, 0, 0, 0)]
	[InlineData(2, 1, 0, 1)]
	[InlineData(2, 0, 1, 2)]
	[InlineData(1, 0, 1, 0)]
	public void LeavingTheShopWithAnUnownedCarTakesTheBestOwnedOne(int selected, int car1, int car2, int expected) {
		// Rows: an owned selected car 2 is kept. An unowned car 2 falls back to car 1 if owned,
		// else to car 0. An unowned car 1 gives car 0 even when car 2 is owned.
		PlayerPrefs.SetInt("car1", car1);
		PlayerPrefs.SetInt("car2", car2);
		Run("MenuManager.LoadScene shop", "gShopController.SetCurrentCar " + selected, "gShopController.LoadScene menu");
		Assert.Equal(expected, PlayerPrefs.GetInt("car"));
		Assert.Equal(0, Application.loadedLevel);
	}
	
	[Fact]
	public void RewardedAdPaysOnlyWhenFinishedAndPlainAdsShowOnTime() {
		Run("MenuManager.LoadScene shop");
		// A finished rewarded ad adds 500. The skipped one below adds nothing.
		Assert.Contains("textScore: 500$", Run("TorroRenADS.ShowRewAd"));
		Advertisement.nextResult = ShowResult.Skipped;
		Assert.Contains("textScore: 500$", Run("TorroRenADS.ShowRewAd"));
		Assert.Equal(500, PlayerPrefs.GetInt("score1"));
		// ShowADS shows its ad between 0.9 s and 1.1 s after the call. ShowNow shows one at once.
		Run("TorroRenADS.ShowADS", "wait 0.9");
		Assert.Equal(2, Ads());
		Run("wait 0.2");
		Assert.Equal(3, Ads());
		Run("TorroRenADS.ShowNow");
		Assert.Equal(4, Ads());
	}
	
	[Fact]
	public void RaceStartsWithTheSelectedCarAndFollowsGasBrakeAndTilt() {
		PlayerPrefs.SetInt("car", 1);
		Run("gMenuManager.LoadLevel 1");
		gCarController controller = Car().GetComponent<gCarController>();
		// Car 1's model is the active child and sets a top speed of 53.
		Assert.True(Car().transform.FindChild("car1").gameObject.activeSelf);
		Assert.False(Car().transform.FindChild("car0").gameObject.activeSelf);
		Assert.Equal(53, controller.maxSpeed);
		// Half a second at tilt 1 moves the car from x 2 to between 8 and 14.
		Run("tilt 1", "wait 0.5", "tilt 0");
		Assert.InRange(Car().transform.position.x, 8, 14);
		// Ten seconds of gas reach a speed of about 17.5, a speed text in the 40s, a distance text
		// in the 100s and an engine pitch near 0.72, with the camera 7 to 9 behind.
		string screen = Run("gCarController.SetMoveUp true", "wait 10");
		Assert.InRange(controller.speed, 17.4f, 17.6f);
		Assert.Matches(@"textSpeed1: 4\d KMH", screen);
		Assert.Matches(@"textDist1: 10\d M", screen);
		Assert.InRange(controller.snd.pitch, 0.72f, 0.73f);
		Assert.InRange(GameObject.Find("camera").transform.position.z - Car().transform.position.z, -9, -7);
		// Braking with gas still held for 1 s drops the speed only to about 16.75. Releasing the
		// gas with the brake still held then brings it to about 14 over 4 s.
		Run("gCarController.SetMoveDown true", "wait 1");
		Assert.InRange(controller.speed, 16.7f, 16.8f);
		Run("gCarController.SetMoveUp false", "wait 4");
		Assert.InRange(controller.speed, 13.9f, 14f);
	}
	
	[Fact]
	public void TrafficSpawnsNearTheCarDrivesSlowsBehindBotsAndIsRemovedBehind() {
		// After 2 s the road copy sits at the origin and exactly one bot has spawned on one of the
		// four lanes.
		Run("gMenuManager.LoadLevel 1", "wait 2");
		Assert.Equal(Vector3.zero, GameObject.Find("road(Clone)").transform.position);
		GameObject bot = Assert.Single(GameObject.FindGameObjectsWithTag("Bot"));
		Vector3 at = bot.transform.position;
		Assert.Contains(at.x, new[] { -6f, -2f, 2f, 6f });
		// Bots on the negative-x lanes face -z (oncoming), the others +z. The third argument
		// compares to 3 decimals.
		Assert.Equal(at.x < 0 ? -1 : 1, bot.transform.forward.z, 3);
		Assert.InRange(bot.GetComponent<gBot>().speed, 6, 21);
		Run("wait 3");
		Assert.Single(GameObject.FindGameObjectsWithTag("Bot"));
		Assert.Equal(bot.transform.forward.z > 0, bot.transform.position.z > at.z);
		// Ten calls per spawner still leave one bot per spawner in all, counting the bot already
		// there.
		foreach (GameObject spawner in GameObject.FindGameObjectsWithTag("Respawn"))
			for (int i = 0; i < 10; i++) spawner.GetComponent<gBotAdder>().CreateBot();
		GameObject[] bots = GameObject.FindGameObjectsWithTag("Bot");
		Assert.Equal(GameObject.FindGameObjectsWithTag("Respawn").Length, bots.Length);
		Assert.All(bots, b => Assert.Equal(b.transform.position.x < 0 ? -1 : 1, b.transform.forward.z, 3));
		Assert.Contains(bots, b => b.transform.position.x < 0);
		
		// Two bots at x 10 head +z, one 5 behind the other, so the rear one's speed must drop
		// within 0.2 s. The third faces back 10 behind the origin and must be removed within 1.4
		// s.
		AddBot(new Vector3(10, 0, 30), 0);
		gBot back = AddBot(new Vector3(10, 0, 25), 0).GetComponent<gBot>();
		GameObject behind = AddBot(new Vector3(10, 0, -10), 180);
		Run("wait 0.02");
		float top = back.speed;
		Run("wait 0.2");
		Assert.True(back.speed < top);
		Run("wait 1.2");
		Assert.DoesNotContain(behind, GameObject.FindGameObjectsWithTag("Bot"));
	}
	
	[Fact]
	public void CrashWithABotEndsTheRunAndSavesTheScore() {
		PlayerPrefs.SetInt("score1", 100);
		Run("gMenuManager.LoadLevel 1", "gCarController.SetMoveUp true", "wait 4");
		// The bot is placed right on the car, facing it. Within 1 s the score rises by z / 10,
		// rounded down, the music and engine stop, the crash sound plays, the lose panel shows and
		// one ad appears.
		AddBot(Car().transform.position, 180);
		string screen = Run("wait 1");
		Assert.Equal(100 + (int)Car().transform.position.z / 10, PlayerPrefs.GetInt("score1"));
		Assert.Contains("music: stopped", screen);
		Assert.Contains("sndCar: stopped", screen);
		Assert.Contains("sndCrash: playing", screen);
		Assert.Contains("screenLose: panel", screen);
		Assert.Equal(1, Ads());
		
		// A bot entering the ender just in front of the car, not touching the car itself.
		Run("gGameManager.SetRestart");
		// The bot is 4 long, centred 4.5 ahead, so it spans 2.5 to 6.5. It overlaps the ender's 2
		// to 3 but not the car's -2 to 2.
		AddBot(Car().transform.position + new Vector3(0, 0, 4.5f), 0);
		Assert.Contains("screenLose: panel", Run("wait 0.1"));
	}
	
	[Fact]
	public void FinishStopsTimeStoresStarsAndOpensTheNextLevel() {
		// The tilt first moves the car past x 7, the outer edge of the bots on the x 6 lane. The
		// 40-wide finish is still hit after 30 s of gas.
		string screen = Run("gMenuManager.LoadLevel 1", "tilt 1", "wait 0.5", "tilt 0", "gCarController.SetMoveUp true", "wait 30");
		int score = (int)Car().transform.position.z / 10;
		Assert.Equal(0, Time.timeScale);
		Assert.InRange(score, 49, 51);
		Assert.Equal(score, PlayerPrefs.GetInt("score1"));
		Assert.Contains("screenWin/scoreText: " + score, screen);
		// The win screen shows as many filled stars as were stored for level 1. Level 2 is opened
		// by storing 0 for it.
		Assert.Equal(PlayerPrefs.GetInt("lvl1"), Regex.Matches(screen, ": star\n").Count);
		Assert.Equal(0, PlayerPrefs.GetInt("lvl2", -1));
		Assert.InRange(Car().GetComponent<gCarController>().speed, 47, 47.04f);
	}
	
	[Fact]
	public void PauseStopsTimeAndSoundThenPlayRestartAndMenuGoOn() {
		Run("gMenuManager.LoadLevel 1", "gCarController.SetMoveUp true", "wait 2");
		// Pausing must freeze the car for a full second of frames and pause both sounds.
		string screen = Run("gGameManager.SetPause");
		float z = Car().transform.position.z;
		Assert.Contains("screenPause: panel", screen);
		Assert.Contains("music: paused", screen);
		Assert.Contains("sndCar: paused", screen);
		Run("wait 1");
		Assert.Equal(z, Car().transform.position.z);
		screen = Run("gGameManager.SetPlay");
		Assert.Contains("screenGame: panel", screen);
		Assert.Contains("sndCar: playing", screen);
		Assert.True(Car().transform.position.z > z);
		// Restart reloads the game scene, so the car is back at z 0.
		Assert.Contains("Player z 0.0", Run("gGameManager.SetRestart"));
		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("screenMenu: panel", Run("gGameManager.SetMenuScreen"));
	}
	
	[Fact]
	public void LevelAboveMaxLevelStaysLocked() {
		PlayerPrefs.SetInt("lvl5", 2);
		// A single frame only builds the menu, so maxLevel is changed before the menu's Awake and
		// Start run in the next frame.
		Application.LoadLevel("menu");
		PlayerLoop.Frame();
		GameObject.Find("gMenuManager").GetComponent<gMenuManager>().maxLevel = 4;
		string screen = Run("screenLevels.SetActive true");
		Assert.Contains("screenLevels/lvl5: lvlBlock", screen);
		// Only 4 levels count, giving 3 × 4 = 12 stars, and level 5's stored stars are not added.
		Assert.Contains("playerStars: 0/12", screen);
		Run("gMenuManager.LoadLevel 5");
		Assert.Equal(0, Application.loadedLevel);
	}
	
	[Fact]
	public void WinKeepsTheBestStarsOfTheLevel() {
		PlayerPrefs.SetInt("lvl1", 2);
		// Winning with 1 star keeps the stored 2. Winning with 3 raises it to 3.
		Run("gMenuManager.LoadLevel 1", "gGameManager.SetWin 1");
		Assert.Equal(2, PlayerPrefs.GetInt("lvl1"));
		Run("gGameManager.SetRestart", "gGameManager.SetWin 3");
		Assert.Equal(3, PlayerPrefs.GetInt("lvl1"));
	}
	
	[Fact]
	public void WinningALevelAgainKeepsTheNextLevelsStars() {
		PlayerPrefs.SetInt("lvl2", 3);
		// Winning level 1 must not overwrite the stars already stored for level 2.
		Run("gMenuManager.LoadLevel 1", "gGameManager.SetWin 1");
		Assert.Equal(3, PlayerPrefs.GetInt("lvl2"));
	}
}
