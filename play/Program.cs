// The host's part: builds the game's scenes in code, as their scene files would hold them, then
// reads the player's actions from standard input and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds no game state beyond the quit flag. Scenes, objects, input and timers all live in the
/// engine's static classes. A scene load clears objects and timers but keeps input axes, saved ints
/// and volume.
/// </summary>
public static class Program
{
	/// <summary>
	/// Set by Application.quitting. Main checks it only after printing the screen of the action
	/// that set it.
	/// </summary>
	static bool quit;

	public static void Main()
	{
		Application.quitting += () => quit = true;
		Boot();
		Console.WriteLine(Screen());
		string line;
		while(!quit && (line = Console.ReadLine()) != null)
		{
			Act(line);
			Console.WriteLine(Screen());
		}
	}

	// The build's scene list, then the first scene.
	public static void Boot()
	{
		// A scene's index is its position in this list, and LoadLevel(string) looks names up here.
		Application.scenes = new (string, Action)[]
		{
			("0Main", Menu), ("1Levels", LevelSelect),
			("Level1", () => Level("Cave")), ("Level2", () => Level("Apocal")), ("Level3", () => Level("Forest"))
		};
		// LoadLevel only queues the index. The Run(0f) frame then clears the old scene and timers,
		// builds scene 0, calls Awake on it and runs its first frame, so Boot always restarts at
		// the menu.
		Application.LoadLevel(0);
		Application.Run(0f);
	}

	// One action: click NAME, enter NAME, exit NAME, key KEY, axis NAME VALUE or wait SECONDS.
	public static void Act(string line)
	{
		string[] words = line.Split(' ');
		// Find takes the first active object of that name in creation order. Of the twin Restart
		// and Levels buttons, it therefore hits the one in the open panel.
		GameObject target = GameObject.Find(words[words.Length - 1]);
		switch(words[0])
		{
		case "click":
			Button button = target?.GetComponent<Button>();
			// A missing or non-interactable button is ignored, yet the frame below still runs.
			if(button != null && button.interactable) button.onClick.Invoke();
			break;
		case "enter": target?.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData()); break;
		case "exit": target?.GetComponent<IPointerExitHandler>()?.OnPointerExit(new PointerEventData()); break;
		// Only Escape parses, and other names throw. Keys are cleared after one frame's updates,
		// so the key is seen only in the first frame run below.
		case "key": Input.down.Add(Enum.Parse<KeyCode>(words[1])); break;
		// An axis stays set across actions and scene loads until it is changed.
		case "axis": Input.axes[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture); break;
		}
		// wait N runs N seconds in frames of at most 0.02 s, so wait 1 runs 50 frames. Any other
		// action runs one zero-length frame, so its effects and any queued scene load settle
		// before the screen prints.
		Application.Run((words[0] == "wait") ? (float.Parse(words[1], CultureInfo.InvariantCulture)) : (0f));
	}

	// The scene, the shown texts and bars, the buttons that can be pressed, the shown icons and
	// panels (tagged "Icon") and the player's position.
	public static string Screen()
	{
		// The lists follow creation order and skip objects that are inactive or under an inactive
		// parent.
		string screen = Application.scenes[Application.loadedLevel].name;
		foreach(Text text in GameObject.FindObjectsOfType<Text>())
			screen += "\n" + text.name + ": " + text.text;
		foreach(Slider bar in GameObject.FindObjectsOfType<Slider>())
			screen += "\n" + bar.name + " " + bar.value.ToString("0.00", CultureInfo.InvariantCulture);
		screen += "\nbuttons:" + string.Concat(GameObject.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => " " + b.name));
		screen += "\nshown:" + string.Concat(GameObject.FindGameObjectsWithTag("Icon").Select(o => " " + o.name));
		GameObject player = GameObject.FindWithTag("Player");
		return (player == null) ? (screen) : (screen + "\nplayer " + player.transform.position);
	}

	static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
	{
		GameObject made = new GameObject(name);
		made.tag = tag;
		made.SetActive(active);
		made.transform.parent = parent?.transform;
		return made;
	}

	static Button Press(string name, Action click, GameObject parent = null)
	{
		Button button = Make(name, parent).AddComponent<Button>();
		if(click != null) button.onClick.AddListener(click);
		return button;
	}

	static Slider Bar(string name, float value, bool active)
	{
		Slider bar = Make(name, null, "Untagged", active).AddComponent<Slider>();
		bar.value = value;
		return bar;
	}

	static void Menu()
	{
		GameObject menu = Make("Main");
		menu.AddComponent<AudioSource>();
		Main main = menu.AddComponent<Main>();
		main.soundX = Make("SoundX", null, "Icon");
		Make("Ads").AddComponent<Ads>();
		Press("Play", main.GoLevels);
		Press("Sound", main.ChangeSound);
		Press("More", main.MoreGames);
		Press("Exit", main.ExitGame);
	}

	static void LevelSelect()
	{
		GameObject select = Make("Levels");
		select.AddComponent<AudioSource>();
		Levels levels = select.AddComponent<Levels>();
		levels.border = Make("Border").AddComponent<RectTransform>();
		levels.areas = new GameObject[] { Make("Page1"), Make("Page2", null, "Untagged", false) };
		levels.levelButtons = new Button[12];
		levels.levelTexts = new GameObject[12];
		levels.locks = new GameObject[12];
		for(int i = 0; i < 12; i++)
		{
			int level = i + 1;
			// level is declared per iteration, so each lambda keeps its own number; a lambda
			// reading i would see 12 for every button. i / 6 places levels 7 to 12 on the hidden
			// Page2.
			levels.levelButtons[i] = Press("Level" + level, () => levels.GoLevel(level), levels.areas[i / 6]);
			levels.levelTexts[i] = Make("Text" + level, levels.levelButtons[i].gameObject, "Untagged", false);
			levels.levelTexts[i].AddComponent<Text>().text = level.ToString();
			levels.locks[i] = Make("Lock" + level, levels.levelButtons[i].gameObject, "Icon", false);
		}
		Press("Area1", () => levels.SetArea(0));
		Press("Area2", () => levels.SetArea(1));
	}

	// A level scene of one area: six start spots in a row, 13 hidden coins ahead of them and two
	// spawn points to their sides.
	static void Level(string area)
	{
		GameObject managerObject = Make("GameManager");
		managerObject.AddComponent<AudioSource>();
		GamePositions posser = managerObject.AddComponent<GamePositions>();
		Transform[] spots = new Transform[6];
		for(int i = 0; i < 6; i++)
		{
			spots[i] = Make("Spot" + i).transform;
			// Spot i sits at x = -i and faces i × 60 degrees, so Spot1 is at (-1, 1, 0) facing 60.
			spots[i].position = new Vector3(-i, 1f, 0f);
			spots[i].eulerAngles = new Vector3(0f, i * 60f, 0f);
		}
		// Any area name other than Cave or Apocal fills forest, and the other two arrays stay
		// null.
		if(area == "Cave") posser.cave = spots;
		else if(area == "Apocal") posser.apocal = spots;
		else posser.forest = spots;
		posser.coins = new GameObject[13];
		for(int i = 0; i < 13; i++)
		{
			posser.coins[i] = Make("Coin" + i, null, "Collect", false);
			// Coins run from x 6 to x 42, three apart, on the spots' line at y 1, z 0, so walking
			// along +x meets them in order.
			posser.coins[i].transform.position = new Vector3(6f + 3f * i, 1f, 0f);
		}

		GameManager manager = managerObject.AddComponent<GameManager>();
		manager.healthSlider = Bar("Health", 1f, true);
		manager.coinSlider = Bar("Coins", 0f, true);
		manager.peopleSlider = Bar("People", 0f, false);
		manager.timeSlider = Bar("Time", 1f, false);
		manager.missionText = Make("Mission").AddComponent<Text>();
		manager.attack1Button = Press("Attack1", null);
		manager.attack2Button = Press("Attack2", null);
		Press("Pause", manager.SetPaused);
		manager.pausedPanel = Make("PausePanel", null, "Icon", false);
		Press("Resume", manager.SetPaused, manager.pausedPanel);
		Press("Restart", manager.RestartLevel, manager.pausedPanel);
		Press("Levels", manager.GoLevels, manager.pausedPanel);
		GameObject end = manager.completedPanel = Make("EndPanel", null, "Icon", false);
		manager.stars = Make("Stars", end, "Icon", false);
		manager.completeText = Make("Complete", end).AddComponent<Text>();
		manager.moreNext = new GameObject[] { Press("Next", manager.NextLevel, end).gameObject, Press("More", manager.MoreGames, end).gameObject };
		manager.moreNext[0].SetActive(false);
		manager.moreNext[1].SetActive(false);
		Press("Restart", manager.RestartLevel, end);
		Press("Levels", manager.GoLevels, end);
		// Object.Instantiate copies only name, tag, position and active state, so copies of these
		// inactive templates start hidden.
		manager.enemy = Make("Person", null, "Enemy", false);
		manager.blood = Make("Blood", null, "Untagged", false);

		GameObject player = Make("Player", null, "Player");
		player.AddComponent<Player>();
		// Player's Awake finds this Animator even though it is added later, because Awake runs
		// only once the whole scene is built.
		player.AddComponent<Animator>().behaviours.Add(new SetCanAttack());
		Make("Camera", player, "MainCamera").AddComponent<Camera>();
		Make(area, null, "Respawn");
		// Both spawn points are named Path, so Find returns only the first, while
		// FindGameObjectsWithTag("Path") returns both.
		Make("Path", null, "Path").transform.position = new Vector3(-3f, 1f, 10f);
		Make("Path", null, "Path").transform.position = new Vector3(-3f, 1f, -10f);
		Make("Sprint").AddComponent<PlayerSprint>();
	}
}
