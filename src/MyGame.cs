using UnityEngine;

	/// <summary>
	/// Sits on the GameManager's object: keeps the level's score and calls the win once it reaches
	/// the target. GameManager ticks GameUpdater only while the state is Play.
	/// </summary>
	public class MyGame : MonoBehaviour
	{
	private GameManager game;

	void Start()
	{
		game = GetComponent<GameManager>();
	}

	public void addScore(int score, Vector3 position)
	{
		game.playerInfo.Score += score;
	}

	public void addSound()
	{
		GetComponent<AudioSource>().Play();
	}

	public void GameUpdater()
	{
		if (game.playerInfo.Score >= game.playerInfo.ScoreNeed)
		{
			game.Win();
		}
	}
}
