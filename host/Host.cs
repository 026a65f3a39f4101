// The host: it plays Unity's part for the game. It registers a builder for each scene (what the scene file would
// hold: the objects, their components and the values the Inspector sets, with blank placeholders for art), starts
// at Title and runs the commands typed on standard input, one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input in place of the engine's scene files and the player's touch.
/// Start builds the shared prefabs into the static arrays, registers one builder per scene and
/// shows Title. Main then hands every line to Run, which sets Input state, raises UI events or
/// advances frames.
/// </summary>
public static class Host
{
	// Locations, each the name of its game scene, and the car shop's prices
	static readonly string[] locations = { "Town", "Wasteland" };
	/// <summary>
	/// Prices line up with locations by index, so index 0 (Town) is free and is the only location
	/// Locations() marks unlocked.
	/// </summary>
	static readonly int[] locationPrices = { 0, 2500 };
	/// <summary>
	/// Garage pairs these with the cars array by position, so this array must keep the same length
	/// and order as the cars built in Start.
	/// </summary>
	static readonly int[] carPrices = { 0, 1500, 4000 };
	/// <summary>
	/// Filled once by Start and only read by the scene builders, so Start must run before any scene
	/// loads. Engine.Prefab keeps these objects off the scene list, so loading a scene never
	/// destroys them.
	/// </summary>
	static GameObject[] cars, roads, zombies;

	/// <summary>
	/// Frames only advance when a "frames" command asks for them. Reading stops at end of input,
	/// when ReadLine returns null.
	/// </summary>
	static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	// The game's launch: prefabs, scenes, then Title's first frame
	public static void Start()
	{
		// GameController matches these prefab names against the saved selected car, and Garage
		// names each CarToBuy after them. Renaming a car therefore changes which saved selection
		// picks it.
		cars = new[] { Car("Hatchback", 30, 8, 0.004f, 3), Car("Pickup", 36, 10, 0.005f, 4), Car("Muscle", 42, 12, 0.006f, 5) };
		// One prefab per enum value in declaration order, so roads[i] has RoadType i, for example
		// roads[1] is RoadForest.
		roads = Enum.GetValues<RoadTypeConst.RoadType>().Select(Road).ToArray();
		zombies = new[] { Zombie("Walker"), Zombie("Runner") };
		Engine.Register("Title", Title);
		Engine.Register("Garage", Garage);
		Engine.Register("Locations", Locations);
		foreach (string location in locations)
		{
			// C# gives each foreach iteration its own copy of location, so each lambda builds the
			// game scene for its own location, not for the last one.
			Engine.Register(location, () => Game(location));
		}
		// Clears touch and tilt, so a repeated Start does not carry the previous run's input over.
		Input.mouseHeld = false;
		Input.acceleration = new Vector3();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Engine.Start drops kept objects' flags and rereads saved data, then builds Title. The
		// Frame after it runs Title's Start and first Update before the first command is read.
		Engine.Start("Title");
		Engine.Frame();
	}

	public static void Run(string line)
	{
		// Empty entries are dropped, so "click   Play" still gives two words.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// name is set only when there are exactly two words. "click A B" gives null, which fails
		// every guard and falls to default.
		string name = words.Length == 2 ? words[1] : null;
		// Declared outside the switch because the slide and tilt guards fill it through out, and
		// the slide lambda reads it later.
		float value = 0;
		switch (words.FirstOrDefault())
		{
			// "frames 3" runs three frames, and a negative count runs none. A non-number fails
			// TryParse and reaches default.
			case "frames" when int.TryParse(name, out int frames):
				for (int i = 0; i < frames; i++)
				{
					Engine.Frame();
				}
				break;
			case "click" when name != null:
				// A button that is disabled or not interactable prints a message instead of
				// firing, as a tap on it would do nothing.
				Use<Button>(name, button =>
				{
					if (button.interactable && button.enabled)
					{
						button.onClick.Invoke();
					}
					else
					{
						Console.WriteLine(name + " is not interactable");
					}
				});
				break;
			case "toggle" when name != null:
				// Going through the isOn setter fires onValueChanged, because the value always
				// changes here.
				Use<Toggle>(name, toggle => toggle.isOn = !toggle.isOn);
				break;
			// The invariant culture makes "0.5" parse the same on any machine locale. This command
			// needs exactly three words.
			case "slide" when words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value):
				Use<Slider>(words[1], slider => slider.value = value);
				break;
			// The key stays in keysDown only until the end of the next Frame, which clears it, so
			// a press is seen for a single frame.
			case "key" when Enum.TryParse(name, out KeyCode key):
				Input.keysDown.Add(key);
				break;
			case "touch" when name == "left" || name == "right" || name == "none":
				Input.mouseHeld = name != "none";
				// With a width of 1080, left puts x at 270 and right at 810, either side of the
				// 540 midpoint that CarControl compares against. For "none", the position is set
				// but not read, since the mouse is not held.
				Input.mousePosition = new Vector3(Screen.width * (name == "left" ? 0.25f : 0.75f), 0, 0);
				break;
			case "tilt" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out value):
				Input.acceleration = new Vector3(value, 0, 0);
				break;
			case "offline" when words.Length == 1:
			// Both labels share one body. Each label's guard is checked separately.
			case "online" when words.Length == 1:
				Application.internetReachability = words[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			case "show" when words.Length == 1:
				// Only root objects are passed here; Show walks down to their children.
				foreach (GameObject root in Engine.Objects.Where(g => g.transform.parent == null))
				{
					Show(root, "");
				}
				break;
			// Also reached when a known command fails its guard, for example "frames x" or "slide
			// Volume" with no value.
			default:
				Console.WriteLine("Cannot read: " + line);
				break;
		}
	}

	// The one active control of that name; a name such as Parent/Name picks it by the objects it is under
	static void Use<T>(string name, Action<T> use) where T : Component
	{
		string[] parts = name.Split('/');
		// An object matches when its own name equals the last part and the Aggregate walks its
		// path from the root, advancing k each time the next wanted part appears. The wanted parts
		// must appear in order but may skip levels. Example: "MoreCashDialog/ButtonCloseDialog"
		// against "MoreCashDialog/objDialog/ButtonCloseDialog" gives k 0→1→1→2, which equals the 2
		// parts. Only active objects that have a T count.
		var found = Engine.Objects.Where(g => g.activeInHierarchy && g.name == parts[^1] && Path(g).Split('/').Aggregate(0, (k, part) => k < parts.Length && part == parts[k] ? k + 1 : k) == parts.Length)
			.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
		// Exactly one match is used. With zero or several matches, only a message is printed and
		// nothing changes.
		if (found.Count == 1)
		{
			use(found[0]);
		}
		else
		{
			Console.WriteLine(found.Count == 0 ? "No active " + typeof(T).Name + " " + name + " on the screen" : name + " names several: give its parent too, as in Parent/" + name);
		}
	}

	/// <summary>
	/// Builds the names from the root down, joined with '/', for example
	/// "objCashShopDialog/ButtonCloseDialog".
	/// </summary>
	static string Path(GameObject gameObject) => gameObject.transform.parent == null ? gameObject.name : Path(gameObject.transform.parent.gameObject) + "/" + gameObject.name;

	// Each active object under its parent, with what it shows, else its position
	static void Show(GameObject gameObject, string indent)
	{
		// An inactive object's whole subtree is skipped, since its children cannot be active in
		// the hierarchy either.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		Text text = gameObject.GetComponent<Text>();
		Button button = gameObject.GetComponent<Button>();
		Toggle toggle = gameObject.GetComponent<Toggle>();
		Slider slider = gameObject.GetComponent<Slider>();
		AudioSource audio = gameObject.GetComponent<AudioSource>();
		// Empty unless the object has at least one of these five components. Several components
		// append their parts in this order.
		string state = (text != null ? " \"" + text.text + "\"" : "")
			+ (button != null ? (button.interactable && button.enabled ? " [button]" : " [button, off]") : "")
			+ (toggle != null ? (toggle.isOn ? " [on]" : " [off]") : "")
			+ (slider != null ? " [" + slider.value.ToString(CultureInfo.InvariantCulture) + "]" : "")
			+ (audio != null ? " (" + (audio.isPlaying ? "playing" : "paused") + (audio.mute ? ", muted" : "") + ", volume " + audio.volume.ToString(CultureInfo.InvariantCulture) + ", pitch " + audio.pitch.ToString(CultureInfo.InvariantCulture) + ")" : "");
		// Objects with nothing to show print their position instead, with two decimals through
		// Vector3.ToString.
		Console.WriteLine(indent + gameObject.name + (state == "" ? " " + gameObject.transform.position : state));
		foreach (Transform child in gameObject.transform)
		{
			Show(child.gameObject, indent + "  ");
		}
	}

	// Prefabs: cars with their stats, road blocks 100 m long, zombies that the car may hit
	static GameObject Prefab(string name, Vector3 size, bool isTrigger)
	{
		// Engine.Prefab takes the object off the scene list, so its scripts never wake or update.
		// Only copies made by Instantiate run.
		GameObject prefab = Engine.Prefab(name);
		BoxCollider box = prefab.AddComponent<BoxCollider>();
		box.size = size;
		// Zombies are triggers; cars and roads are not. The engine reports an overlap only when
		// one of the pair is a trigger, so a car touching a zombie sends OnTriggerEnter, but a car
		// on a road does not.
		box.isTrigger = isTrigger;
		return prefab;
	}

	static GameObject Car(string name, float maxSpeed, float xSpeed, float brakeStep, float life)
	{
		GameObject car = Prefab(name, new Vector3(2, 1.5f, 4), false);
		// Zombie.OnTriggerEnter checks this tag, and Instantiate copies it to the placed car.
		car.tag = "Player";
		CarControl control = car.AddComponent<CarControl>();
		control.maxSpeed = maxSpeed;
		control.xSpeed = xSpeed;
		control.brakeStep = brakeStep;
		control.life = life;
		return car;
	}

	static GameObject Road(RoadTypeConst.RoadType type)
	{
		// The 100 on z is the block's length, as Road reads it. The name comes out as, for
		// example, "RoadCity".
		GameObject road = Prefab("Road" + type, new Vector3(11, 0.2f, 100), false);
		road.AddComponent<Road>().roadType = type;
		return road;
	}

	static GameObject Zombie(string name)
	{
		GameObject zombie = Prefab(name, new Vector3(1, 2, 1), true);
		zombie.AddComponent<Zombie>();
		return zombie;
	}

	// Scene helpers: an object under a parent, a script on its own object, a text, a button with its handler
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		// Objects made here join the scene at once. While a builder runs, the engine's loading
		// flag keeps scripts from waking, so fields wired afterward in the builder are in place
		// before any Awake, as Inspector values would be.
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent?.transform;
		gameObject.SetActive(active);
		return gameObject;
	}

	/// <summary>
	/// Each script or control gets its own object named after it, which is the name Use and Show go
	/// by.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

	static Text Label(string name, GameObject parent = null) => Add<Text>(name, parent);

	static Button Btn(string name, GameObject parent, Action click)
	{
		Button button = Add<Button>(name, parent);
		button.onClick.AddListener(click);
		return button;
	}

	// Every public field of type T that is still unset gets its own object, named after the field
	static void Fill<T>(Component script, GameObject parent) where T : Component, new()
	{
		// Only fields still null get an object, so fields wired explicitly before the call keep
		// their objects. This means Fill must come after those assignments, as in Garage, where
		// textPrice is set first.
		foreach (var field in script.GetType().GetFields().Where(f => f.FieldType == typeof(T) && f.GetValue(script) == null))
		{
			field.SetValue(script, Add<T>(field.Name, parent));
		}
	}

	static void Camera(string tag)
	{
		// The tag decides lookup: Camera.main finds the active object tagged MainCamera.
		Obj(tag).AddComponent<Camera>().gameObject.tag = tag;
	}

	static T Audio<T>(string name) where T : Component, new()
	{
		GameObject gameObject = Obj(name);
		// The AudioSource is attached first, on the same object as the script.
		gameObject.AddComponent<AudioSource>();
		return gameObject.AddComponent<T>();
	}

	static NavigationManager Nav(string back, string next, GameObject parent)
	{
		NavigationManager navigation = Add<NavigationManager>("NavigationManager");
		navigation.sceneToGoBack = back;
		navigation.sceneToGoNext = next;
		// The loading panel is an inactive root object, shown only when navigation activates it.
		navigation.loadingPanel = Obj("loadingPanel", null, false);
		// A null scene means no button. Title has no back button, and Locations has no next
		// button.
		if (back != null)
		{
			Btn("ButtonBackClick", parent, navigation.ButtonBackClick);
		}
		if (next != null)
		{
			Btn("ButtonNextClick", parent, navigation.ButtonNextClick);
		}
		return navigation;
	}

	static void Title()
	{
		Camera("MainCamera");
		Audio<MusicSoundManager>("MusicSoundManager");
		SoundManager sound = Audio<SoundManager>("SoundManager");
		sound.clipButton = new AudioClip { name = "button" };
		sound.clipCrash = new AudioClip { name = "crash" };
		Add<AdsInit>("AdsInit");
		Add<AnalyticsIntegration>("AnalyticsIntegration");
		Add<NumPlaysData>("NumPlaysData");
		// carPrefabs is set before GameController's Awake reads it, so Title also places the
		// selected car.
		Add<GameController>("GameController").carPrefabs = cars;
		Add<RoadGeneratorTitle>("RoadGeneratorTitle").roadPrefabs = roads;

		// Settings, its main canvas with play, and its settings canvas
		Settings settings = Add<Settings>("Settings");
		GameObject ui = settings.uiCanvas = Obj("uiCanvas");
		NavigationManager navigation = Nav(null, "Garage", ui);
		Btn("ButtonSettingsClick", ui, settings.ButtonSettingsClick);
		GameObject canvas = settings.settingsCanvas = Obj("settingsCanvas");
		// The toggles and sliders made here are the fields that the next four lines read, so Fill
		// must run before those lines.
		Fill<Toggle>(settings, canvas);
		Fill<Slider>(settings, canvas);
		// Each change calls the matching Settings method, which does the wiring the Inspector
		// would otherwise hold.
		settings.toogleSound.onValueChanged.AddListener(on => settings.SetSoundStatus());
		settings.sliderSound.onValueChanged.AddListener(volume => settings.SetSoundVolume());
		settings.toogleMusic.onValueChanged.AddListener(on => settings.SetMusicStatus());
		settings.sliderMusic.onValueChanged.AddListener(volume => settings.SetMusicVolume());
		// The label sits under the SetControlType button, so Show lists it as that button's child.
		settings.labelControl = Label("labelControl", Btn("SetControlType", canvas, settings.SetControlType).gameObject);
		settings.btnSignIn = Btn("btnSignIn", canvas, settings.ButtonSignInClick).gameObject;
		settings.txtGoogleSignIn = Label("txtGoogleSignIn", settings.btnSignIn);
		Btn("ButtonLeaderboardClick", canvas, settings.ButtonLeaderboardClick);
		Btn("ButtonAchievementsClick", canvas, settings.ButtonAchievementsClick);
		Btn("ButtonCloseClick", canvas, settings.ButtonCloseClick);
		settings.objInApps = Obj("objInApps", canvas);

		// The exit dialog of the back key
		navigation.isTitleScene = true;
		navigation.exitDialog = Obj("exitDialog");
		Btn("ExitGame", navigation.exitDialog, navigation.ExitGame);
		Btn("CloseExitDialog", navigation.exitDialog, navigation.CloseExitDialog);
	}

	static void Garage()
	{
		Camera("MainCamera");
		Text cash = Label("textCurrentCash");
		CarShop shop = Add<CarShop>("CarShop");
		shop.textCurrentCash = cash;
		// The Select index pairs each car with carPrices[i], and only the first car starts
		// unlocked. ToList creates every CarToBuy now, not lazily.
		shop.carList = cars.Select((car, i) =>
		{
			CarToBuy carToBuy = Add<CarToBuy>(car.name, shop.gameObject);
			carToBuy.objCar = car;
			carToBuy.price = carPrices[i];
			carToBuy.unlocked = i == 0;
			return carToBuy;
		}).ToList();
		shop.buttonPreviousCar = Btn("buttonPreviousCar", shop.gameObject, shop.ButtonPreviousCar);
		shop.buttonNextCar = Btn("buttonNextCar", shop.gameObject, shop.ButtonNextCar);
		shop.objLock = Obj("objLock", shop.gameObject);
		shop.textPrice = Label("textPrice", shop.objLock);
		Btn("ButtonUnlockClick", shop.objLock, shop.ButtonUnlockClick);
		// Runs after the explicit Text and Button assignments, so only CarShop's remaining Slider
		// and Text fields get new objects.
		Fill<Slider>(shop, shop.gameObject);
		Fill<Text>(shop, shop.gameObject);
		// The shop, the more cash dialog and the purchaser all write to this one cash label.
		MoreCash(cash);
		// With a null parent, the back and next buttons are root objects.
		Nav("Title", "Locations", null);
	}

	static void Locations()
	{
		Camera("MainCamera");
		Text cash = Label("textCurrentCash");
		// One loading panel, shared by every location's LocationToBuy.
		GameObject loadingPanel = Nav("Garage", null, null).loadingPanel;
		for (int i = 0; i < locations.Length; i++)
		{
			LocationToBuy location = Add<LocationToBuy>(locations[i]);
			// sceneName is also the name registered for that game scene in Start, so GoToScene can
			// load it.
			location.sceneName = locations[i];
			location.scenePrice = locationPrices[i];
			location.sceneUnlocked = i == 0;
			location.textCurrentCash = cash;
			location.loadingPanel = loadingPanel;
			// Every location has a "btnGoToScene", so a command must say, for example,
			// "Town/btnGoToScene".
			location.btnGoToScene = Btn("btnGoToScene", location.gameObject, location.GoToScene);
			location.objLock = Obj("objLock", location.gameObject);
			location.textPrice = Label("textPrice", location.objLock);
			Btn("UnlockScene", location.objLock, location.UnlockScene);
		}
		MoreCash(cash);
	}

	// The more cash dialog and the cash shop dialog, both hidden until opened
	static void MoreCash(Text cash)
	{
		MoreCashDialog more = Add<MoreCashDialog>("MoreCashDialog");
		more.textCurrentCash = cash;
		// The dialog starts inactive, so its buttons cannot be found by Use until something
		// activates objDialog.
		more.objDialog = Obj("objDialog", more.gameObject, false);
		Fill<Text>(more, more.objDialog);
		more.btnWatchVideo = Btn("btnWatchVideo", more.objDialog, more.ButtonWatchVideo);
		Btn("ButtonOpenCashShopDialog", more.objDialog, more.ButtonOpenCashShopDialog);
		Btn("ButtonCloseDialog", more.objDialog, more.ButtonCloseDialog);

		// The cash shop is a separate inactive root, not a child of the more cash dialog, so
		// "ButtonCloseDialog" is ambiguous only when both are open.
		GameObject dialog = more.objCashShopDialog = Obj("objCashShopDialog", null, false);
		more.panelNeedsInternet = Obj("panelNeedsInternet", dialog);
		CashShop cashShop = dialog.AddComponent<CashShop>();
		cashShop.objCashShopDialog = dialog;
		Purchaser purchaser = dialog.AddComponent<Purchaser>();
		purchaser.textCurrentCash = cash;
		purchaser.textProduct15k = Label("textProduct15k", Btn("Buy15kCash", dialog, purchaser.Buy15kCash).gameObject);
		purchaser.textProduct50k = Label("textProduct50k", Btn("Buy50kCash", dialog, purchaser.Buy50kCash).gameObject);
		purchaser.textProduct100k = Label("textProduct100k", Btn("Buy100kCash", dialog, purchaser.Buy100kCash).gameObject);
		purchaser.textProduct250k = Label("textProduct250k", Btn("Buy250kCash", dialog, purchaser.Buy250kCash).gameObject);
		purchaser.btnBuyRemoveAds = Btn("btnBuyRemoveAds", dialog, purchaser.BuyRemoveAds);
		purchaser.textProductRemoveAds = Label("textProductRemoveAds", purchaser.btnBuyRemoveAds.gameObject);
		// The restore button calls the purchaser, but its reference is stored on CashShop.
		cashShop.buttonRestorePurchases = Btn("buttonRestorePurchases", dialog, purchaser.RestorePurchases).gameObject;
		Btn("ButtonCloseDialog", dialog, cashShop.ButtonCloseDialog);
	}

	static void Game(string location)
	{
		Camera("MainCamera");
		Camera("RearMirrorCamera");
		// The Canvas and SecondCameraCanvas share one object.
		Add<Canvas>("SecondCameraCanvas").gameObject.AddComponent<SecondCameraCanvas>();
		Add<GameController>("GameController").carPrefabs = cars;
		Add<ScoreManager>("ScoreManager");
		Add<RoadGenerator>("RoadGenerator").roadPrefabs = roads;
		Add<ZombieSpawner>("ZombieSpawner").zombiePrefabs = zombies;
		Audio<PlayerSoundManager>("PlayerSoundManager");

		// The game screen, and its game over window with retry and menu
		UIManager ui = Add<UIManager>("UIManager");
		ui.gameOverWindow = Obj("gameOverWindow", ui.gameObject, false);
		ui.rateUsDialog = Obj("rateUsDialog", ui.gameObject, false);
		// These five labels go directly under the UIManager object. Fill below then puts the
		// remaining game over Text fields under the hidden gameOverWindow, which is why it must
		// run afterward.
		foreach (string field in new[] { "textHighSpeedTime", "textScore", "textCloseCallCombo", "textCloseCall", "textZombieKilled" })
		{
			typeof(UIManager).GetField(field).SetValue(ui, Label(field, ui.gameObject));
		}
		Fill<Text>(ui, ui.gameOverWindow);
		// Next is the current location, so retry reloads the same scene. Its buttons sit in the
		// game over window and can only be used once that window is shown.
		Nav("Locations", location, ui.gameOverWindow);
	}
}
