// The example: plays Unity's part for the game's scripts on the engine stand-in. It builds the build's scenes in
// code, loads the first one, runs the frames and turns typed commands into the presses of the game's buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
	/// <summary>
	/// One character a cell, the last line at y 0: # brick, H ladder, - pipe, $ gold, P player, E enemy,
	/// X the exit ladder and F the Finish at its top.
	/// </summary>
	public static readonly string[] Level1 =
	{
		".........F....",
		".........X....",
		".$---....X....",
		"#####H######H#",
		".....H......H.",
		".....H......H.",
		".P...H..$..#HE",
		"##############",
	};

	public static readonly string[] Level2 =
	{
		".......F..",
		".......X..",
		".P..$..X..",
		"##########",
	};

	/// <summary>
	/// Sets the build's scenes: 0 Menu, 1 StatsMenu, then the levels, and WinScreen last.
	/// </summary>
	public static void Install(params string[][] levels)
	{
		var scenes = new List<(string, Action)> { ("Menu", BuildMenu), ("StatsMenu", BuildStatsMenu) };
		scenes.AddRange(levels.Select((map, i) => ("Level" + (i + 1), (Action)(() => BuildLevel(map)))));
		scenes.Add(("WinScreen", () => new GameObject("WinScreen").AddComponent<WinScreen>()));
		Engine.SetScenes(scenes.ToArray());
	}

	/// <summary>
	/// Loads a scene and runs the frame that starts it.
	/// </summary>
	public static void Load(int index)
	{
		SceneManager.LoadScene(index);
		Frame(2);
	}

	/// <summary>
	/// Runs frames and plays the two animator controllers: the player's state is tagged "Kirka" while his Kirka
	/// parameter is 1, a brick's "Kirp" while its Kirpich is 2.
	/// </summary>
	public static void Frame(int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Frame();
			foreach (var a in Object.FindObjectsOfType<Animator>())
			{
				a.currentTag = a.GetInteger("Kirka") == 1 ? "Kirka" : a.GetInteger("Kirpich") == 2 ? "Kirp" : "";
			}
		}
	}

	static void BuildMenu()
	{
		var menu = new GameObject("Menu").AddComponent<Menu>();
		menu._ButtonStart = UIButton("Start", menu.ClickStart, null);
		menu._ButtonContinue = UIButton("Continue", menu.ClickContinue, null);
		menu._SoundSwitch = new GameObject("Sound").AddComponent<Toggle>();
		menu._Text = new GameObject("Text").AddComponent<Text>();
	}

	static void BuildStatsMenu()
	{
		var stats = new GameObject("StatsMenu").AddComponent<StatsMenu>();
		stats._Text = new GameObject("Text").AddComponent<Text>();
		stats._AS = stats.gameObject.AddComponent<AudioSource>();
		stats._AS.PlayOneShot(new AudioClip { name = "Jingle", length = 1 });
	}

	public static void BuildLevel(string[] map)
	{
		int width = map[0].Length, height = map.Length;
		Make("Main Camera", 0, 0, "MainCamera").AddComponent<Camera>();
		var zone = Make("CamZone", 0, 0).AddComponent<CamZone>();
		zone._Left = Make("Left", -0.5f, 0).transform;
		zone._Right = Make("Right", width - 0.5f, 0).transform;
		zone._Up = Make("Up", 0, height - 0.5f).transform;
		zone._Down = Make("Down", 0, -0.5f).transform;

		var level = Make("LevelManager", 0, 0).AddComponent<LevelManager>();
		level._KirkaLeft = UIButton("KirkaLeft", null, null);
		level._KirkaRight = UIButton("KirkaRight", null, null);
		level._MoveLeft = UIButton("MoveLeft", null, null);
		level._MoveRight = UIButton("MoveRight", null, null);
		level._MoveUp = UIButton("MoveUp", null, null);
		level._MoveDown = UIButton("MoveDown", null, null);
		level._EndWindow = Make("EndWindow", 0, 0);
		var end = level._EndWindow.AddComponent<EndWindow>();
		end.B_ShowVideo = UIButton("ShowVideo", end.ShowVidio, level._EndWindow);
		end.B_Close = UIButton("Close", end.Close, level._EndWindow);
		level._EndWindow.SetActive(false);
		Make("StatsText", 0, 0, parent: Make("StatsPanel", 0, 0)).AddComponent<Text>();

		var ai = Make("AIManager", 0, 0).AddComponent<AIManager>();
		ai.gridBox = Make("Box", 0, 0, parent: Make(" GridBox", 0, 0));
		ai.gridBox.AddComponent<TurnToWall>();
		ai.gridBox.SetActive(false);
		ai.gridSize = 1;
		ai.gridWidth = width;
		ai.gridHeight = height;

		Make("AdControler", 0, 0).AddComponent<AdControler>()._AppKey = "example-app-key";

		var exit = Make("EndStairs", 0, 0);
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				switch (map[height - 1 - y][x])
				{
					case '#':
						var block = Piece("Block", x, y, "Block", false).AddComponent<Block>();
						block._Animator = block.gameObject.AddComponent<Animator>();
						break;
					case 'H':
						Piece("Stairs", x, y, "Stairs", true);
						break;
					case '-':
						Piece("Trub", x, y, "Trub", true);
						break;
					case '$':
						Piece("Gold", x, y, "Gold", true);
						break;
					case 'X':
						Piece("Stairs", x, y, "Stairs", true).transform.parent = exit.transform;
						break;
					case 'F':
						Piece("Finish", x, y, "Finish", true).transform.parent = exit.transform;
						break;
					case 'E':
						var enemy = Piece("Enemy", x, y, "Enemy", true);
						enemy.GetComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
						enemy.AddComponent<EnemyController>();
						enemy.AddComponent<EnemyAStar>()._Speed = 0.5f;
						break;
					case 'P':
						var player = Piece("Player", x, y, "Player", false);
						player.layer = 2;
						player.GetComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
						player.AddComponent<Rigidbody2D>();
						var pc = player.AddComponent<PlayerController>();
						pc._AnimatorPlayer = player.AddComponent<Animator>();
						pc._AudioSource = player.AddComponent<AudioSource>();
						pc.s_Kirka = pc.s_GameOver = pc.s_Move = pc.s_Stairs = pc.s_PickUp = pc._Dead = new AudioClip { length = 0.2f };
						pc._CrackRay = Make("CrackRay", x + 1, y, parent: player);
						pc.SpeedMove = 4;
						pc._OrtSize = 3;
						break;
				}
			}
		}
	}

	static GameObject Make(string name, float x, float y, string tag = "Untagged", GameObject parent = null)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector2(x, y);
		g.transform.parent = parent?.transform;
		return g;
	}

	static GameObject Piece(string name, int x, int y, string tag, bool trigger)
	{
		var g = Make(name, x, y, tag);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<Collider2D>().isTrigger = trigger;
		return g;
	}

	static Button UIButton(string name, UnityAction click, GameObject parent)
	{
		var g = Make(name, 0, 0, parent: parent);
		g.AddComponent<RectTransform>();
		var b = g.AddComponent<Button>();
		if (click != null)
		{
			b.onClick.AddListener(click);
		}
		return b;
	}

	/// <summary>
	/// Presses a shown button, then runs the frame that loads a scene and the one that starts it.
	/// </summary>
	static string Click(Button button)
	{
		if (button == null || !button.gameObject.activeInHierarchy)
		{
			return "that button is not shown";
		}
		button.onClick.Invoke();
		return Wait(2);
	}

	/// <summary>
	/// Holds one of the level's touch buttons down for a number of frames.
	/// </summary>
	static string Hold(Func<LevelManager, Button> pick, int frames)
	{
		var level = Object.FindObjectOfType<LevelManager>();
		if (level == null)
		{
			return "there are no touch buttons here";
		}
		var trigger = pick(level).GetComponent<EventTrigger>();
		trigger.OnPointerDown(new BaseEventData());
		Frame(frames);
		trigger.OnPointerUp(new BaseEventData());
		return null;
	}

	/// <summary>
	/// Runs one typed command and answers with the state line, or with what kept it from running.
	/// </summary>
	public static string Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n = words.Length > 1 && int.TryParse(words[1], out var k) ? k : 1;
		var menu = Object.FindObjectOfType<Menu>();
		var end = Object.FindObjectOfType<EndWindow>();
		var said = words.FirstOrDefault() switch
		{
			"start" => Click(menu?._ButtonStart),
			"continue" => Click(menu?._ButtonContinue),
			"sound" => menu == null ? "there is no sound switch here" : Toggle(menu._SoundSwitch),
			"left" => Hold(l => l._MoveLeft, n),
			"right" => Hold(l => l._MoveRight, n),
			"up" => Hold(l => l._MoveUp, n),
			"down" => Hold(l => l._MoveDown, n),
			"dig" => Hold(l => words.Last() == "left" ? l._KirkaLeft : l._KirkaRight, 1),
			"wait" => Wait(n),
			"video" => Click(end?.B_ShowVideo),
			"close" => Click(end?.B_Close),
			_ => "unknown command: " + line,
		};
		return said ?? State();
	}

	static string Toggle(Toggle toggle)
	{
		toggle.isOn = !toggle.isOn;
		return Wait(1);
	}

	static string Wait(int frames)
	{
		Frame(frames);
		return null;
	}

	/// <summary>
	/// The scene's name and what its screen shows.
	/// </summary>
	public static string State()
	{
		var scene = SceneManager.GetActiveScene().name;
		var menu = Object.FindObjectOfType<Menu>();
		var stats = Object.FindObjectOfType<StatsMenu>();
		var level = Object.FindObjectOfType<LevelManager>();
		if (menu != null)
		{
			return $"{scene} | continue {Shown(menu._ButtonContinue.gameObject)} | sound {(menu._SoundSwitch.isOn ? "on" : "off")}";
		}
		if (stats != null)
		{
			return $"{scene} | {stats._Text.text}";
		}
		if (level == null)
		{
			return scene;
		}
		var enemies = Object.FindObjectsOfType<EnemyAStar>().Select(e => At(e.transform.position));
		var window = level._EndWindow.activeSelf ? $"end window shown, video {Shown(level._EndWindow.GetComponent<EndWindow>().B_ShowVideo.gameObject)}" : "no end window";
		return $"{scene} | {level._StatsText.text} | player {At(level._Player.transform.position)} | enemies {string.Join(" ", enemies)}"
			+ $" | exit {Shown(level._EndStairs)} | {window}";
	}

	static string Shown(GameObject g) => g.activeSelf ? "shown" : "hidden";

	static string At(Vector3 p) => FormattableString.Invariant($"({p.x:0.0}, {p.y:0.0})");

	static void Main()
	{
		Install(Level1, Level2);
		Load(0);
		Console.WriteLine(State());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0)
			{
				Console.WriteLine(Command(line));
			}
		}
	}
}
