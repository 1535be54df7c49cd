// The start: plays the engine's part for the "game" scene: its objects, frames, physics' reports, buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Build empties the shared object list, lays out the scene at level 1 and runs one zero-length
// frame, so every script's Start has run before the first hit.
var game = Scene.Build();
Scene.Hit(Scene.bricks[0], Scene.player, 1);
Debug.Log("A slow strike: score " + game.playerInfo.Score);
// Block 40 gets a downward velocity and is never struck, so the check near the end compares it
// with block 41, which stays at rest.
Scene.bricks[40].GetComponent<Rigidbody>().velocity = new Vector3(0, -3, 0);
// Blocks 0 to 38 are struck at speed 3, with one half-second frame after each, so the clock runs
// on while the score climbs toward the target.
foreach (var brick in Scene.bricks.Take(39))
{
	Scene.Hit(brick, Scene.player, 3);
	SceneManager.Step(0.5f);
}
// The tests expect a block that was already struck to add nothing.
Scene.Hit(Scene.bricks[0], Scene.player, 3);
// The strike on block 39 and the frame after it come during the pause. The tests expect no win
// until the state is Play again.
game.ChangeState("Pause");
Scene.Hit(Scene.bricks[39], Scene.player, 3);
SceneManager.Step(0.5f);
Scene.Show(game);
game.ChangeState("Dance");
game.ChangeState("Play");
// This is the first frame back in Play, where the tests expect the win because the target is met.
SceneManager.Step(0.5f);
Debug.Log("A still block settled: " + Scene.bricks[41].GetComponent<Rigidbody>().isKinematic + "; a falling one: " + Scene.bricks[40].GetComponent<Rigidbody>().isKinematic);
Scene.Hit(Scene.anti, Scene.player, 5);
Scene.Show(game);
// After the win, LoadLevel asks for the next level, and Build reopens the scene at level 2 from
// saved progress. A second LoadLevel there, with level 2 not won, asks for nothing.
game.LoadLevel();
game = Scene.Build();
game.LoadLevel();
Debug.Log("Level 3 locked, scene loaded: " + (SceneManager.loading != null));
Scene.trigger.SendMessage("OnTriggerEnter", Scene.anti.GetComponent<Collider>());
Debug.Log("Not the player: cube1 there " + (GameObject.Find("cube1") != null));
Scene.trigger.SendMessage("OnTriggerEnter", Scene.player.GetComponent<Collider>());
Debug.Log("Player: cube1 or cube2 there " + ((GameObject.Find("cube1") ?? GameObject.Find("cube2")) != null));
Scene.Hit(Scene.anti, Scene.player, 1);
Scene.Show(game);
Scene.Hit(Scene.anti, Scene.player, 2);
Scene.Show(game);
game.ChangeState("Pause");
game.LevelRestart();
// A fresh scene, so the logged request is LoadMenu's own. Build clears any earlier request.
game = Scene.Build();
game.LoadMenu();
Debug.Log("Scene asked for: " + SceneManager.loading + ", param_level " + PlayerPrefs.GetInt("param_level"));

public static class Scene
{
	public static GameObject player, anti, trigger;
	public static GameObject[] bricks;

	// Loads "game" as the scene file would hold it, and runs its first frame.
	public static GameManager Build()
	{
		// Every Build shares the same list. Clearing it and the pending request first keeps the
		// last scene's objects out of Find and out of each frame.
		SceneManager.objects.Clear();
		SceneManager.loading = null;
		var go = new GameObject("GameManager");
		var game = go.AddComponent<GameManager>();
		go.AddComponent<MyGame>();
		go.AddComponent<AudioSource>();
		// These are the values the scene holds before Start. The tests show Start replacing the
		// level with a saved one when there is one.
		game.playerInfo.LevelCurrent = 1;
		game.playerInfo.LevelMax = 6;
		game.screenGame = new GameObject("ScreenGame");
		game.screenPause = Screen("ScreenPause");
		game.screenWin = Screen("ScreenWin");
		game.screenLose = Screen("ScreenLose");
		// The win screen's child must be named Image, because the tests find it by that name to
		// read the star sprite. They expect star[3] for three stars.
		new GameObject("Image").AddComponent<Image>().transform.SetParent(game.screenWin.transform);
		game.star = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
		player = Body("Player", "Player");
		bricks = Enumerable.Range(0, 250).Select(i => Body("Brick" + i, "Brick")).ToArray();
		anti = Body("AntiBrick", "anti_brick");
		foreach (var block in bricks.Append(anti))
			block.AddComponent<BrickController>();
		trigger = new GameObject("Trigger");
		var remover = trigger.AddComponent<destroy>();
		remover.cube1 = Body("cube1", "Brick");
		remover.cube2 = Body("cube2", "Brick");
		SceneManager.Step(0);
		Show(game);
		return game;
	}

	static GameObject Screen(string name)
	{
		var screen = new GameObject(name);
		screen.SetActive(false);
		return screen;
	}

	static GameObject Body(string name, string tag)
	{
		var body = new GameObject(name) { tag = tag };
		// Every body needs both components: Collision reads the striker's Rigidbody, and the
		// trigger is sent a Collider.
		body.AddComponent<Rigidbody>();
		body.AddComponent<Collider>();
		return body;
	}

	// What physics reports when the body "by", moving at speed, strikes target.
	public static void Hit(GameObject target, GameObject by, float speed)
	{
		by.GetComponent<Rigidbody>().velocity = new Vector3(speed, 0, 0);
		target.SendMessage("OnCollisionEnter", new Collision(by));
	}

	public static void Show(GameManager game) =>
		Debug.Log("Scene game: level " + game.playerInfo.LevelCurrent + ", state " + game.gameState + ", score " + game.playerInfo.Score + ", target " + game.playerInfo.ScoreNeed);
}
