/*
 * These xUnit tests build the example's scene with Scene.Build, drive it with Scene.Hit,
 * SceneManager.Step and the GameManager's button methods, then check score, state, screens, saved
 * progress and the requested scene. The constructor wipes PlayerPrefs, so one test's saved
 * progress can't reach the next. Time.time and Handheld.vibrations are static and keep growing, so
 * the tests compare them with captured values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One class: the tests share the stand-in's state, so run one at a time.
public class JobTests
{
	public JobTests() => PlayerPrefs.DeleteAll();

	static void Strike(int count)
	{
		foreach (var brick in Scene.bricks.Take(count))
			Scene.Hit(brick, Scene.player, 3);
	}

	/// <summary>
	/// Levels 2 to 4 each have their own target. Level 7 lies past the LevelMax of 6 set in Build,
	/// and the test expects 40, the same target level 1 uses.
	/// </summary>
	[Theory]
	[InlineData(2, 150)]
	[InlineData(3, 55)]
	[InlineData(4, 250)]
	[InlineData(7, 40)]
	public void StartReadsProgressAndPicksTheTarget(int level, int need)
	{
		PlayerPrefs.SetInt("LevelCurrent", level);
		// LevelEnded is expected to carry over, but the saved Score of 17 is not: each level
		// starts at 0.
		PlayerPrefs.SetInt("LevelEnded", 2);
		PlayerPrefs.SetInt("Score", 17);
		// The scale starts at 0, so the test can show that starting the scene sets it back to 1.
		Time.timeScale = 0;
		var game = Scene.Build();
		Assert.Equal((level, 2, 0, 0, need), (game.playerInfo.LevelCurrent, game.playerInfo.LevelEnded, game.playerInfo.Score, game.playerInfo.Star, game.playerInfo.ScoreNeed));
		Assert.Equal((GameManager.GameState.Play, 1f), (game.gameState, Time.timeScale));
	}

	[Fact]
	public void AFastStrikeScoresABlockOnce()
	{
		var game = Scene.Build();
		// The counter is static and earlier tests add to it, so only the change is checked.
		int vibrations = Handheld.vibrations;
		Scene.Hit(Scene.bricks[0], Scene.player, 3);
		// Striking the same block a second time adds no point and plays no sound. The block's tag
		// becomes destrbrick.
		Scene.Hit(Scene.bricks[0], Scene.player, 3);
		Assert.Equal((1, 1, "destrbrick"), (game.playerInfo.Score, game.GetComponent<AudioSource>().plays, Scene.bricks[0].tag));
		// Score goes from 1 to 2 and vibrations rise by 2 in total, so exactly one of these two
		// hits counts.
		Scene.Hit(Scene.bricks[1], Scene.bricks[2], 3);
		Scene.Hit(Scene.bricks[3], Scene.player, 2);
		Assert.Equal(2, game.playerInfo.Score);
		Assert.Equal(vibrations + 2, Handheld.vibrations);
	}

	[Fact]
	public void ReachingTheTargetWinsAndALoseAfterItIsIgnored()
	{
		var game = Scene.Build();
		Strike(39);
		SceneManager.Step(1);
		Assert.Equal(GameManager.GameState.Play, game.gameState);
		// Strike(40) repeats blocks 0 to 38, which score nothing again, so only block 39 adds a
		// point. That takes the score from 39 to 40, the level 1 target, and the next frame brings
		// the win.
		Strike(40);
		SceneManager.Step(1);
		Assert.Equal((GameManager.GameState.Win, 3, 3, 1), (game.gameState, game.playerInfo.Star, PlayerPrefs.GetInt("lvl1"), game.playerInfo.LevelEnded));
		Assert.Equal((false, true), (game.screenGame.activeSelf, game.screenWin.activeSelf));
		// Three stars pick star[3] for the win screen's image, and the same 3 is saved under lvl1.
		Assert.Same(game.star[3], game.screenWin.transform.Find("Image").GetComponent<Image>().sprite);
		// A losing strike after the win must leave the state and the screens as they are.
		Scene.Hit(Scene.anti, Scene.player, 5);
		Assert.Equal((GameManager.GameState.Win, false), (game.gameState, game.screenLose.activeSelf));
	}

	[Fact]
	public void OnlyAFastPlayerOnAnAntiBrickLosesAndAWinAfterItIsIgnored()
	{
		var game = Scene.Build();
		// A slow player hit and a fast hit by a block both leave the game in Play. Only the player
		// at 1.5 loses.
		Scene.Hit(Scene.anti, Scene.player, 1);
		Scene.Hit(Scene.anti, Scene.bricks[0], 5);
		Assert.Equal(GameManager.GameState.Play, game.gameState);
		Scene.Hit(Scene.anti, Scene.player, 1.5f);
		Assert.Equal((GameManager.GameState.Lose, 0, false, true), (game.gameState, game.playerInfo.Star, game.screenGame.activeSelf, game.screenLose.activeSelf));
		// A win after the loss is ignored, just as a loss after a win is.
		game.Win();
		Assert.Equal((GameManager.GameState.Lose, false), (game.gameState, game.screenWin.activeSelf));
	}

	[Fact]
	public void APauseHoldsTheWinAndAnUnknownStateIsKept()
	{
		var game = Scene.Build();
		game.ChangeState("Pause");
		// Strikes during the pause still score, but the frame brings no win while the state is
		// Pause.
		Strike(40);
		SceneManager.Step(1);
		// The unknown name keeps Pause and keeps the scale at 0.
		game.ChangeState("Dance");
		Assert.Equal((GameManager.GameState.Pause, 0f), (game.gameState, Time.timeScale));
		game.ChangeState("Play");
		SceneManager.Step(1);
		Assert.Equal(GameManager.GameState.Win, game.gameState);
	}

	[Fact]
	public void TheNextLevelOpensOnlyOnceWonAndWithinTheMax()
	{
		var game = Scene.Build();
		// Before a win, LoadLevel requests nothing.
		game.LoadLevel();
		Assert.Null(SceneManager.loading);
		Strike(40);
		SceneManager.Step(1);
		game.LoadLevel();
		Assert.Equal(("game", 2, 1), (SceneManager.loading, PlayerPrefs.GetInt("LevelCurrent"), PlayerPrefs.GetInt("LevelEnded")));
		game = Scene.Build();
		Assert.Equal((2, 150), (game.playerInfo.LevelCurrent, game.playerInfo.ScoreNeed));
		// At level 6, which equals LevelMax, LoadLevel requests nothing even with that level
		// ended.
		PlayerPrefs.SetInt("LevelCurrent", 6);
		PlayerPrefs.SetInt("LevelEnded", 6);
		Scene.Build().LoadLevel();
		Assert.Null(SceneManager.loading);
	}

	[Fact]
	public void RestartReloadsTheSameLevelOutOfAPause()
	{
		PlayerPrefs.SetInt("LevelCurrent", 3);
		var game = Scene.Build();
		game.ChangeState("Pause");
		game.LevelRestart();
		// Restart reloads the same scene and sets the scale back to 1, even from a pause.
		Assert.Equal(("game", 1f), (SceneManager.loading, Time.timeScale));
		Assert.Equal(3, Scene.Build().playerInfo.LevelCurrent);
	}

	[Fact]
	public void TheMenuButtonsSaveAndLoadTheMenu()
	{
		var game = Scene.Build();
		game.ChangeState("Pause");
		game.LoadMenu();
		// LoadMenu saves progress, so LevelCurrent exists, and leaves param_level at 0.
		// LoadMenulLevel then sets it to 1.
		Assert.Equal(("menu", 0, 1f, true), (SceneManager.loading, PlayerPrefs.GetInt("param_level"), Time.timeScale, PlayerPrefs.HasKey("LevelCurrent")));
		game.LoadMenulLevel();
		Assert.Equal(1, PlayerPrefs.GetInt("param_level"));
	}

	[Fact]
	public void OnlyThePlayerTriggerRemovesBothBlocks()
	{
		Scene.Build();
		Scene.trigger.SendMessage("OnTriggerEnter", Scene.anti.GetComponent<Collider>());
		Assert.NotNull(GameObject.Find("cube1"));
		Scene.trigger.SendMessage("OnTriggerEnter", Scene.player.GetComponent<Collider>());
		Assert.Null(GameObject.Find("cube1"));
		Assert.Null(GameObject.Find("cube2"));
	}

	[Fact]
	public void AStillBlockSettlesAfterFiveSecondsAndAMovingOneStaysDynamic()
	{
		Scene.Build();
		var still = Scene.bricks[0].GetComponent<Rigidbody>();
		var moving = Scene.bricks[1].GetComponent<Rigidbody>();
		moving.velocity = new Vector3(0, -1, 0);
		// At 4.5 seconds the still block is not yet settled. Half a second more brings it to 5,
		// and it becomes kinematic while the moving one does not.
		SceneManager.Step(4.5f);
		Assert.False(still.isKinematic);
		SceneManager.Step(0.5f);
		Assert.Equal((true, false), (still.isKinematic, moving.isKinematic));
	}
}
