// The game's jobs, played through the example host, which joins the scripts as Unity would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static state: the active scene, PlayerPrefs, LevelManager's static fields and
/// the console writer. The assembly attribute above turns off parallel runs for that reason, and
/// each test sets the parts it reads before loading a scene.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Map rows are listed top row first, so the last string is row y = 0. In Dig the player starts
	/// at (0, 1), standing on the brick row.
	/// </summary>
	static readonly string[] Dig = { "..F", "P..", "###" };
	static readonly string[] Chase = { "...F", "P..E", "####" };
	static readonly string[] Gold = { "..F", "..X", "P$X", "###" };

	static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

	static string Scene => SceneManager.GetActiveScene().name;

	/// <summary>
	/// Points Console output at a new writer, so a test sees only what is printed after this call.
	/// Call it before the step whose ad messages are checked.
	/// </summary>
	static StringWriter Output()
	{
		var output = new StringWriter();
		Console.SetOut(output);
		return output;
	}

	/// <summary>
	/// Loads a map as the first level, build index 2, and runs the frames that reveal it.
	/// </summary>
	static PlayerController Play(int lives, params string[][] levels)
	{
		Host.Install(levels);
		// lvl holds a build index, and the level number shown is one less, so 2 is the first
		// level. The intro test below sets lvl to 3 and reads "Level: 2".
		LevelManager.lvl = 2;
		LevelManager.lives = lives;
		Host.Load(2);
		// Forty frames are enough for the reveal: the level-start test finds the pieces hidden
		// right after loading, and all shown with enemies spawned 40 frames later.
		Host.Frame(40);
		return Find<PlayerController>();
	}

	/// <summary>
	/// A fast enemy reaches the player; four seconds later the death reaches LevelManager.
	/// </summary>
	static void KilledByEnemy()
	{
		// At speed 5 the enemy in Chase reaches the player within 20 frames. The next 210 frames
		// cover the wait before the death is handled.
		Find<EnemyAStar>()._Speed = 5;
		Host.Frame(20);
		Assert.True(Find<PlayerController>()._IsDead);
		Host.Frame(210);
	}

	[Fact]
	public void NewGameResetsProgressAndShowsTheFirstLevelsIntro()
	{
		Host.Install(Host.Level1, Host.Level2);
		// The saved values start at 3 and 4, so the checks below show that starting a new game
		// writes them back to the first level (2) and one life.
		PlayerPrefs.SetInt("lvl", 3);
		PlayerPrefs.SetInt("lives", 4);
		Host.Load(0);
		Assert.StartsWith("StatsMenu | Level: 1", Host.Command("start"));
		Assert.Equal(2, PlayerPrefs.GetInt("lvl"));
		Assert.Equal(1, PlayerPrefs.GetInt("lives"));
	}

	[Fact]
	public void ContinueShowsOnlyPastTheFirstLevelAndLoadsTheSavedOne()
	{
		Host.Install(Host.Level1, Host.Level2);
		// Saving lvl 2 means only the first level has been reached, so Continue is hidden and
		// Start moves to (0, -60).
		PlayerPrefs.SetInt("lvl", 2);
		Host.Load(0);
		var menu = Find<Menu>();
		Assert.False(menu._ButtonContinue.gameObject.activeSelf);
		Assert.Equal(new Vector2(0, -60), menu._ButtonStart.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal("that button is not shown", Host.Command("continue"));

		PlayerPrefs.SetInt("lvl", 3);
		Host.Load(0);
		// With lvl 3 the saved level is number 2; its scene loads within the 60 frames that follow
		// the intro.
		Assert.StartsWith("StatsMenu | Level: 2", Host.Command("continue"));
		Host.Frame(60);
		Assert.Equal("Level2", Scene);
	}

	[Fact]
	public void SoundSwitchSetsTheVolumeAndTheMenuRestoresIt()
	{
		Host.Install(Host.Level1);
		PlayerPrefs.SetFloat("sound", 1);
		Host.Load(0);
		Assert.EndsWith("sound off", Host.Command("sound"));
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetFloat("sound"));
		// Setting the volume to 1 before reloading proves that the menu restores volume 0 and the
		// switch state from the saved preference.
		AudioListener.volume = 1;
		Host.Load(0);
		Assert.False(Find<Menu>()._SoundSwitch.isOn);
		Assert.Equal(0, AudioListener.volume);
		Assert.EndsWith("sound on", Host.Command("sound"));
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void IntroBlinksTheLevelNumberAndLoadsTheLevelWhenTheJingleEnds()
	{
		Host.Install(Host.Level1, Host.Level2);
		LevelManager.lvl = 3;
		Host.Load(1);
		var text = Find<StatsMenu>()._Text;
		Assert.Equal("Level: 2", text.text);
		// The text is read after each of 40 frames; both values must appear, so the level number
		// blinks. The level has not loaded yet by then, and it loads within 20 more frames.
		var shown = Enumerable.Range(0, 40).Select(i => { Host.Frame(); return text.enabled; }).ToList();
		Assert.Contains(false, shown);
		Assert.Contains(true, shown);
		Assert.Equal("StatsMenu", Scene);
		Host.Frame(20);
		Assert.Equal("Level2", Scene);
	}

	[Fact]
	public void LevelStartHidesThePiecesThenRevealsThemWithThePlayerAndEnemies()
	{
		Host.Install(Host.Level1);
		LevelManager.lvl = 2;
		LevelManager.lives = 3;
		Host.Load(2);
		Assert.False(Find<LevelManager>()._Player.activeSelf);
		Assert.Null(Find<EnemyAStar>());
		// Right after loading, the player is inactive, no enemy exists and some sprites are
		// hidden.
		Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => !r.enabled);
		Host.Frame(40);
		Assert.All(Object.FindObjectsOfType<SpriteRenderer>(), r => Assert.True(r.enabled));
		Assert.NotNull(Find<EnemyAStar>());
		Assert.StartsWith("Level1 | Lives: 3 | score: 0 | player (1.0, 1.0)", Host.State());
	}

	[Fact]
	public void PlayerWalksClimbsHangsOnAPipeAndTheCameraStaysInTheZone()
	{
		var player = Play(1, Host.Level1);
		// Each step moves the player 0.08: ten steps right take x from 1.0 to 1.8, and five steps
		// left bring it back to 1.4. localScale.x flips to face the direction of travel.
		Host.Command("right 10");
		Assert.Equal(1.8f, player.transform.position.x, 3);
		Assert.Equal(1, player.transform.localScale.x);
		Host.Command("left 5");
		Assert.Equal(1.4f, player.transform.position.x, 3);
		Assert.Equal(-1, player.transform.localScale.x);
		Assert.Equal(2.5f, Camera.main.transform.position.y);

		Host.Command("right 45");
		Host.Command("up 20");
		Host.Command("down 10");
		Assert.Equal(1.8f, player.transform.position.y, 3);
		Host.Command("up 50");
		Assert.Equal(new Vector2(5, 4.9f), new Vector2(player.transform.position.x, MathF.Round(player.transform.position.y, 1)));
		Assert.Equal(new Vector2(5, 4.5f), (Vector2)Camera.main.transform.position);

		Host.Command("left 10");
		// Walking left at y = 5 leaves the player hanging on a pipe, shown by Truba = 1; one step
		// down lets go and Truba returns to 0.
		Assert.Equal((1, 5f), (player.Truba, player.transform.position.y));
		Host.Command("down 1");
		Assert.Equal(0, player.Truba);
	}

	[Fact]
	public void DiggingCracksTheBrickAheadThatClosesAfterItsTimeAndCanBeDugAgain()
	{
		var player = Play(1, Dig);
		// A zero-length ray at (1, 0) hits at distance 0 whatever collider contains that point,
		// which is the brick to the right of the player's cell.
		var brick = Physics2D.Raycast(new Vector2(1, 0), Vector2.zero, 0).collider.GetComponent<Block>();
		Host.Command("dig right");
		// An open brick is a trigger on layer 2. Physics2D.DefaultRaycastLayers leaves out layer
		// 2, so default raycasts pass through the hole.
		Assert.Equal((1, true, 2), (brick._State, brick._Collider.isTrigger, brick.gameObject.layer));
		// The hole is still open after 249 frames and has closed by 254.
		Host.Frame(249);
		Assert.Equal(1, brick._State);
		Host.Frame(5);
		Assert.Equal((0, false, 0), (brick._State, brick._Collider.isTrigger, brick.gameObject.layer));
		Host.Command("dig right");
		Assert.Equal(1, brick._State);
		Assert.False(player._IsDead);
	}

	[Fact]
	public void NoDigWhileFallingOrWithNoBrickAhead()
	{
		var player = Play(1, Dig);
		// The player stands at x = 0, so the cell to the left has no brick to dig.
		Host.Command("dig left");
		Assert.DoesNotContain(Object.FindObjectsOfType<Block>(), b => b._State != 0);
		// The downward velocity makes the player count as falling on the next frame, so the dig
		// that follows does nothing.
		player._RB.velocity = new Vector2(0, -2);
		Host.Frame();
		Host.Command("dig right");
		Assert.DoesNotContain(Object.FindObjectsOfType<Block>(), b => b._State != 0);
	}

	[Fact]
	public void BrickClosingOnThePlayerKillsHim()
	{
		var player = Play(1, Dig);
		Host.Command("dig right");
		// Putting the player inside the open hole means the brick closes on him. He turns
		// kinematic when it closes and dies within the next 50 frames.
		player.transform.position = new Vector2(1, 0);
		Host.Frame(260);
		Assert.True(player._RB.isKinematic);
		Assert.False(player._IsDead);
		Host.Frame(50);
		Assert.True(player._IsDead);
		Host.Frame(200);
		Assert.Equal("StatsMenu", Scene);
	}

	[Fact]
	public void GoldScoresAndOpensTheExitWhichLeadsToTheNextLevelWithOneMoreLife()
	{
		Play(1, Gold, Host.Level2);
		Assert.EndsWith("exit hidden | no end window", Host.State());
		// At x = 0.8 the player overlaps the gold, which gives 100 points and shows the exit.
		Assert.Contains("score: 100 | player (0.8, 1.0) | enemies  | exit shown", Host.Command("right 10"));
		Assert.Equal(1, Find<LevelManager>().HaveGold);
		Host.Command("right 15");
		Assert.StartsWith("StatsMenu | Level: 2", Host.Command("up 20"));
		// Passing the exit saves the next level (lvl 3) and one more life (2).
		Assert.Equal((3, 2), (PlayerPrefs.GetInt("lvl"), PlayerPrefs.GetInt("lives")));
	}

	[Fact]
	public void LastLevelsExitLoadsTheWinScreenWhichResetsProgressAfterFiveSeconds()
	{
		// With only one level installed, the exit leads to the win screen instead of a next level.
		Play(1, Gold);
		Host.Command("right 25");
		Assert.Equal("WinScreen", Host.Command("up 20"));
		// The win screen stays for 240 frames and has moved on to the menu by 260, having reset
		// the saves to 2 and 1.
		Host.Frame(240);
		Assert.Equal("WinScreen", Scene);
		Host.Frame(20);
		Assert.Equal("Menu", Scene);
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("lvl"), PlayerPrefs.GetInt("lives")));
	}

	[Fact]
	public void DeathWithLivesLeftShowsAnAdAndReplaysTheLevelAndWithNoneOpensTheEndWindow()
	{
		Play(1, Chase);
		var output = Output();
		KilledByEnemy();
		Assert.Equal("StatsMenu", Scene);
		// Dying with one life left spends it and shows the interstitial ad. The level is replayed
		// after the intro, and a second death with no lives left opens the end window.
		Assert.Equal(0, PlayerPrefs.GetInt("lives"));
		Assert.Contains("ad shown: " + AdControler.INTERSTITIAL, output.ToString());
		Host.Frame(100);
		Assert.Equal("Level1", Scene);
		KilledByEnemy();
		Assert.EndsWith("end window shown, video shown", Host.State());
	}

	[Fact]
	public void TwoEnemiesCatchingThePlayerTogetherKillHimOnce()
	{
		var player = Play(2, new[] { "..F..", "E.P.E", "#####" });
		var sprite = player.GetComponent<SpriteRenderer>();
		// Over 120 frames the player's sprite is hidden at least once while he blinks after being
		// caught. The single life lost, from 2 to 1, shows that the two enemies killed him only
		// once.
		Assert.Contains(false, Enumerable.Range(0, 120).Select(i => { Host.Frame(); return sprite.enabled; }).ToList());
		Assert.True(player._IsDead);
		Host.Frame(200);
		Assert.Equal(("StatsMenu", 1), (Scene, LevelManager.lives));
	}

	[Fact]
	public void EndWindowVideoReplaysTheLevelWithNoAdAndCloseResetsToTheMenu()
	{
		Play(0, Chase);
		KilledByEnemy();
		var video = Find<EndWindow>().B_ShowVideo;
		var output = Output();
		Assert.StartsWith("StatsMenu | Level: 1", Host.Command("video"));
		Assert.False(video.gameObject.activeSelf);
		// Choosing the video shows the rewarded ad as the last output and no interstitial, then
		// replays level 1.
		Assert.EndsWith("ad shown: " + AdControler.REWARDED_VIDEO, output.ToString().Trim());
		Assert.DoesNotContain("ad shown: " + AdControler.INTERSTITIAL, output.ToString());
		Host.Frame(100);
		Assert.Equal("Level1", Scene);
		KilledByEnemy();
		// lvl is changed just before closing, to show that close resets the saves to 2 and 1 and
		// the menu hides Continue.
		PlayerPrefs.SetInt("lvl", 3);
		Assert.StartsWith("Menu | continue hidden", Host.Command("close"));
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("lvl"), PlayerPrefs.GetInt("lives")));
	}

	[Fact]
	public void WithNoAppKeyTheVideoIsNotShownAndNothingLoads()
	{
		LevelManager.lvl = 2;
		LevelManager.lives = 0;
		// Scenes are set up by hand here, so the level is built from Chase with an empty app key.
		// Pressing video then leaves the end window open in Level1.
		Engine.SetScenes(("Menu", null), ("StatsMenu", null), ("Level1", () =>
		{
			Host.BuildLevel(Chase);
			Find<AdControler>()._AppKey = "";
		}));
		Host.Load(2);
		Host.Frame(40);
		KilledByEnemy();
		Assert.EndsWith("end window shown, video shown", Host.Command("video"));
		Assert.Equal("Level1", Scene);
	}

	[Fact]
	public void EnemyChasesOverFloorsAndUpALadderAroundWallsAndKills()
	{
		var player = Play(1, new[] { "P...F", "###H#", "E..H.", "#####" });
		var grid = Find<AIManager>().grid;
		var enemy = Find<EnemyAStar>();
		enemy._Speed = 5;
		for (int i = 0; i < 80 && !player._IsDead; i++)
		{
			Host.Frame();
			// On every frame until the kill, the cell that the enemy's position rounds to must be
			// open in the AI grid.
			Assert.False(grid[Mathf.RoundToInt(enemy.transform.position.x), Mathf.RoundToInt(enemy.transform.position.y)].IsWall);
		}
		Assert.True(player._IsDead);
		Host.Frame(210);
		Assert.Equal(("StatsMenu", 0), (Scene, LevelManager.lives));
	}

	[Fact]
	public void EnemyWithNoPathStays()
	{
		// The brick at (2, 1) blocks the floor between player and enemy, so the enemy finds no
		// path and stays at (4, 1).
		Play(1, new[] { "....F", "P.#.E", "#####" });
		Host.Frame(100);
		Assert.Equal(new Vector3(4, 1, 0), Find<EnemyAStar>().transform.position);
	}

	[Fact]
	public void EnemyInAnOpenedBrickStopsDoesNotKillAndDiesWhenItCloses()
	{
		var player = Play(1, Chase);
		Host.Command("dig right");
		var enemy = Find<EnemyAStar>();
		enemy.transform.position = new Vector2(1, 0);
		Host.Frame(2);
		// An enemy dropped into the open hole reports Stop = 1 within two frames.
		Assert.Equal(1, enemy.Stop);
		var trapped = enemy.transform.position;
		// The player stands over the trapped enemy for two frames and is not killed. The enemy
		// never leaves the hole, and it is gone after the brick closes.
		player.transform.position = new Vector2(1, 0.5f);
		Host.Frame(2);
		player.transform.position = new Vector2(0, 1);
		Host.Frame(300);
		Assert.False(player._IsDead);
		Assert.Equal(trapped, enemy.transform.position);
		Assert.Null(Find<EnemyAStar>());
	}

	[Fact]
	public void GridHasWallsAtBricksAndAirAndOpenCellsOnFloorsLaddersAndPipes()
	{
		Play(1, new[] { ".....", ".-.HF", "#P$H#", "#####" });
		var grid = Find<AIManager>().grid;
		var rows = Enumerable.Range(0, 4).Reverse().Select(y => string.Concat(Enumerable.Range(0, 5).Select(x => grid[x, y].IsWall ? '#' : '.')));
		// The expected rows are top first. An air cell is open when it stands on a brick, or is a
		// pipe or ladder cell: (2, 2) above the gold is a wall, while (3, 3) above the ladder is
		// open.
		Assert.Equal(new[] { "###.#", "..#..", "#...#", "#####" }, rows);
	}

	[Fact]
	public void EditorGridToolRebuildsTheBoxesOncePerTick()
	{
		AIManagerManual tool = null;
		Engine.SetScenes(("Editor", () =>
		{
			var parent = new GameObject(" GridBox");
			var box = new GameObject("Box");
			box.transform.parent = parent.transform;
			box.AddComponent<TurnToWall>();
			box.SetActive(false);
			new GameObject("Block") { tag = "Block" }.AddComponent<Collider2D>();
			tool = new GameObject("AIManagerManual").AddComponent<AIManagerManual>();
			(tool.gridBox, tool.gridWidth, tool.gridHeight, tool.gridSize, tool._Gen) = (box, 2, 1, 1, true);
		}));
		Host.Load(0);
		Host.Frame();
		// _Gen is set again after the first frame; within the next two frames the tool clears it
		// and names one box per cell as "x,y".
		tool._Gen = true;
		Host.Frame(2);
		var boxes = tool.gridBox.transform.parent.GetComponentsInChildren<TurnToWall>();
		Assert.False(tool._Gen);
		Assert.Equal(new[] { ("0,0", true), ("1,0", true) }, boxes.Select(b => (b.name, b._IsWall)));

		// After renaming the parent and rebuilding, there are still exactly two boxes, so the
		// rebuild replaces the old boxes rather than adding to them.
		tool.gridBox.transform.parent.name = "Grid";
		tool._Gen = true;
		Host.Frame();
		boxes = tool.gridBox.transform.parent.GetComponentsInChildren<TurnToWall>();
		Assert.Equal(new[] { "0,0", "1,0" }, boxes.Select(b => b.name));
	}
}
