/*
 * Builds the menu, shop and game scenes in code and runs the game as a text console. Main starts
 * the player loop on the menu, then handles each input line in turn: it applies one command, steps
 * frames and prints the screen. A command sets the tilt, waits a number of 0.02 s frames, or taps,
 * which calls a public method by reflection on a component or a named object. The scene builders
 * wire controllers to panels, labels, sounds, child models and an inactive holder of prefabs. The
 * screen lists the text, sprites and sounds of active objects, and the z of tagged ones.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The host's part: the scenes "menu", "shop" and "game" made in code, frames, typed taps, and the screen as text.
public static class Program {
	/// <summary>
	/// Parsing and printing use the invariant culture so that "tilt 0.5" and the screen's numbers
	/// use a decimal point on any machine.
	/// </summary>
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;
	
	static void Main() {
		Start();
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(Run(line));
	}
	
	public static void Start() {
		// The array order is the build order, so LoadLevel(0) is the menu, 1 the shop and 2 the
		// game.
		PlayerLoop.scenes = new (string, Action)[] { ("menu", Menu), ("shop", Shop), ("game", Game) };
		Application.LoadLevel("menu");
		// The first frame ends with the pending menu load and builds the scene, so it returns
		// true. The second frame runs the menu's Awake, Start and first Update, and returns false
		// unless something loads again.
		while (PlayerLoop.Frame()) {}
	}
	
	// One command, then one frame (and one more after a scene load, so that the new scene has started).
	public static string Run(string line) {
		// The limit of 2 keeps everything after the first space as one argument, so
		// "TorroRenADS.GoToURL a b" passes "a b" whole.
		string[] words = line.Trim().Split(' ', 2);
		int frames = 1;
		try {
			// Only x is set: "tilt 1" gives an acceleration of (1, 0, 0). A missing number throws,
			// and the catch below prints the error.
			if (words[0] == "tilt") Input.acceleration = new Vector3(float.Parse(words[1], invariant), 0, 0);
			else if (words[0] == "wait") frames = (int)Math.Round(double.Parse(words[1], invariant) / 0.02);
			else Tap(words[0], words.Length > 1 ? words[1] : null);
		} catch (Exception e) {
			// Method.Invoke wraps what the game throws, so the inner message is printed. The
			// frames below still run after an error.
			Console.WriteLine((e.InnerException ?? e).Message);
		}
		// Each pass repeats while the frame ends in a load, so a command that loads a scene costs
		// one extra frame and the new scene has already started.
		for (int i = 0; i < frames; i++)
			while (PlayerLoop.Frame()) {}
		return Screen();
	}
	
	static void Tap(string target, string arg) {
		// A target is "Name.Method". Only the text before the first dot names the receiver. A
		// target with no dot makes the Substring below throw, and Run prints that error.
		string name = target.Split('.')[0];
		// A component type on an active object is tried first, so "gGameManager.SetPause" finds
		// the script. After that, any object with the name, active or not, is tried, which lets
		// "screenLevels.SetActive true" reach an inactive panel.
		object o = PlayerLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == name)
			?? (object)PlayerLoop.objects.Find(g => g.name == name) ?? throw new ArgumentException("Nothing named " + name);
		MethodInfo m = o.GetType().GetMethod(target.Substring(name.Length + 1)) ?? throw new ArgumentException("No method " + target);
		// With no argument, each parameter gets its declared default. Otherwise the one string is
		// converted to every parameter's type, so "gMenuManager.LoadLevel 3" passes the int 3 and
		// "SetMoveUp true" passes a bool.
		m.Invoke(o, m.GetParameters().Select(p => arg == null ? p.DefaultValue : Convert.ChangeType(arg, p.ParameterType, invariant)).ToArray());
	}
	
	// The plain stand-in for the renderer.
	static string Screen() {
		StringBuilder screen = new StringBuilder();
		string z = "";
		// Objects are listed in creation order, and those under an inactive parent are skipped.
		foreach (GameObject g in PlayerLoop.objects.Where(g => g.activeInHierarchy)) {
			Transform parent = g.transform.parent;
			// Only the direct parent is shown, as in "screenLevels/lvl1: ".
			string name = (parent == null ? "" : parent.gameObject.name + "/") + g.name + ": ";
			Text text = g.GetComponent<Text>();
			Image image = g.GetComponent<Image>();
			AudioSource sound = g.GetComponent<AudioSource>();
			float scale = g.transform.localScale.x;
			if (text != null) screen.AppendLine(name + text.text);
			// A missing sprite prints an empty name. The scale is added only when x is not 1, as
			// in "coin: coin x0.87".
			if (image != null) screen.AppendLine(name + image.sprite?.name + (scale == 1 ? "" : " x" + scale.ToString("0.00", invariant)));
			if (sound != null) screen.AppendLine(name + sound.state + ", pitch " + sound.pitch.ToString("0.00", invariant));
			// The positions are gathered into one line after all objects, for example "Player z
			// 0.0; MainCamera z -8.0; ".
			if (g.tag == "Player" || g.tag == "MainCamera" || g.tag == "Bot") z += g.tag + " z " + g.transform.position.z.ToString("0.0", invariant) + "; ";
		}
		// "--" closes each screen, so one printout can be told from the next.
		return screen.Append(z == "" ? "" : z + "\n").AppendLine("--").ToString();
	}
	
	static void Menu() {
		Make("ADS").AddComponent<TorroRenADS>();
		Make("MenuManager").AddComponent<MenuManager>();
		gMenuManager menu = Make("gMenuManager").AddComponent<gMenuManager>();
		menu.screenMenu = Panel("screenMenu", true);
		menu.screenLevels = Panel("screenLevels", false);
		// There are ten level buttons, each with a "stars" image and a number label as children.
		// The button sprites start empty.
		menu.lvlButtons = new GameObject[10];
		for (int i = 0; i < 10; i++) {
			menu.lvlButtons[i] = Picture("lvl" + (i + 1), menu.screenLevels, null).gameObject;
			Picture("stars", menu.lvlButtons[i], null);
			Label("label", menu.lvlButtons[i], (i + 1).ToString());
		}
		menu.maxLevel = 10;
		menu.starsImg = new[] { Blank("stars0"), Blank("stars1"), Blank("stars2"), Blank("stars3") };
		menu.lvlOpen = Blank("lvlOpen");
		menu.lvlBlock = Blank("lvlBlock");
		menu.levelsOpen = new bool[10];
		menu.playerStarsText = Label("playerStars", menu.screenLevels, "");
	}
	
	static void Shop() {
		Make("ADS").AddComponent<TorroRenADS>();
		gShopController shop = Make("ShopManager").AddComponent<gShopController>();
		shop.textScore = Label("textScore", null, "");
		shop.lock1 = Picture("lock1", null, "lock").gameObject;
		shop.lock2 = Picture("lock2", null, "lock").gameObject;
		GameObject coin = Make("coin");
		shop.coinAdder = coin.AddComponent<RectTransform>();
		coin.AddComponent<Image>().sprite = Blank("coin");
	}
	
	static void Game() {
		Make("ADS").AddComponent<TorroRenADS>();
		Sound("music").Play();
		AudioSource engine = Sound("sndCar");
		engine.Play();
		Sound("sndCrash");
		gGameManager manager = Make("gGameManager").AddComponent<gGameManager>();
		manager.screenGame = Panel("screenGame", true);
		manager.screenPause = Panel("screenPause", false);
		manager.screenWin = Panel("screenWin", false);
		manager.screenLose = Panel("screenLose", false);
		Label("scoreText", manager.screenWin, "");
		manager.starsImg = new[] { Picture("star1", manager.screenWin, "noStar"), Picture("star2", manager.screenWin, "noStar"), Picture("star3", manager.screenWin, "noStar") };
		manager.starsSprite = new[] { Blank("star"), Blank("star"), Blank("star") };
		manager.playerInfo = new gGameManager.PlayerInfo();
		
		// Positions are x across and z along the road. The car starts in the lane at x 2 with a 2
		// by 4 body.
		GameObject starter = Make("starter", null, 2, 0);
		GameObject car = Make("car", null, 2, 0);
		car.tag = "Player";
		car.AddComponent<Rigidbody>();
		Box(car, false, 2, 4);
		gCarController controller = car.AddComponent<gCarController>();
		controller.body = Make("body", car.transform, 0, 0);
		// The wheels sit 1 to each side and 1.3 ahead of or behind the centre, as children of the
		// car.
		controller.frontWheels = new[] { Make("wheel", car.transform, -1, 1.3f), Make("wheel", car.transform, 1, 1.3f) };
		controller.backWheels = new[] { Make("wheel", car.transform, -1, -1.3f), Make("wheel", car.transform, 1, -1.3f) };
		controller.isActive = true;
		controller.moveXSpeed = 30;
		controller.bodyMaxAngle = 10;
		controller.wheelMaxAngle = 0.3f;
		controller.wheelRotationSpeed = 100;
		controller.snd = engine;
		controller.textSpeed1 = Label("textSpeed1", manager.screenGame, "");
		controller.textSpeed2 = Label("textSpeed2", manager.screenGame, "");
		controller.textDist1 = Label("textDist1", manager.screenGame, "");
		controller.textDist2 = Label("textDist2", manager.screenGame, "");
		// A 2 by 1 trigger 2.5 ahead of the car's centre, beyond the front of the 4-long body at
		// 2, so a bot can touch it without touching the car.
		GameObject ender = Make("ender", car.transform, 0, 2.5f);
		Box(ender, true, 2, 1);
		ender.AddComponent<gEnder>();
		
		gGame game = Make("gGame").AddComponent<gGame>();
		game.starter = starter;
		game.player = car;
		game.car0 = Model("car0", car);
		game.car1 = Model("car1", car);
		game.car2 = Model("car2", car);
		// A 40-wide trigger at z 500 that spans every lane and the roadside.
		GameObject finish = Make("finish", null, 0, 500);
		Box(finish, true, 40, 2);
		finish.AddComponent<gFinisher>().game = game;
		// The camera starts 8 behind the car.
		GameObject camera = Make("camera", null, 2, -8);
		camera.tag = "MainCamera";
		camera.AddComponent<gCamera>().player = car.transform;
		
		// Prefabs wait under an inactive holder: nothing runs or finds them.
		GameObject prefabs = Model("prefabs", null);
		GameObject bot = Make("bot", prefabs.transform, 0, 0);
		bot.tag = "Bot";
		bot.AddComponent<Rigidbody>();
		Box(bot, false, 2, 4);
		bot.AddComponent<gBot>().speed = 12;
		GameObject checker = Make("checker", bot.transform, 0, 4);
		Box(checker, true, 1.6f, 4);
		checker.AddComponent<gChecker>().tagCheck = "Bot";
		// One spawner every 40 from z 60 to 460, eleven in all, each with lane points at x -6, -2,
		// 2 and 6.
		for (int z = 60; z < 500; z += 40) {
			GameObject spawner = Make("spawner", null, 0, z);
			spawner.tag = "Respawn";
			gBotAdder adder = spawner.AddComponent<gBotAdder>();
			adder.points = new[] { -6f, -2f, 2f, 6f }.Select(x => Make("point", spawner.transform, x, 0).transform).ToArray();
			adder.bots = new[] { bot };
		}
		// The road prefab also waits under the inactive holder.
		Make("gInstManager").AddComponent<gInstManager>().obj = new[] { Make("road", prefabs.transform, 0, 0) };
	}
	
	static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0) {
		GameObject g = new GameObject(name);
		// The parent is set before the local position, so x and z are offsets from the parent.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, 0, z);
		return g;
	}
	
	static GameObject Model(string name, GameObject parent) {
		GameObject g = Make(name, parent?.transform);
		// Made inactive, so its scripts get no Awake or Start and GameObject.Find skips it until
		// it is activated.
		g.SetActive(false);
		return g;
	}
	
	static GameObject Panel(string name, bool active) {
		GameObject g = Picture(name, null, "panel").gameObject;
		g.SetActive(active);
		return g;
	}
	
	static Image Picture(string name, GameObject parent, string sprite) {
		Image image = Make(name, parent?.transform).AddComponent<Image>();
		image.sprite = sprite == null ? null : Blank(sprite);
		return image;
	}
	
	static Text Label(string name, GameObject parent, string text) {
		Text label = Make(name, parent?.transform).AddComponent<Text>();
		label.text = text;
		return label;
	}
	
	static AudioSource Sound(string name) {
		return Make(name).AddComponent<AudioSource>();
	}
	
	static void Box(GameObject g, bool trigger, float x, float z) {
		// Boxes are 1 high, and x and z give the width and length.
		Collider box = g.AddComponent<Collider>();
		box.isTrigger = trigger;
		box.size = new Vector3(x, 1, z);
	}
	
	// A blank placeholder: a sprite with a name and no picture.
	static Sprite Blank(string name) {
		return new Sprite { name = name };
	}
}
