/*
 * Runs one level of the game: on start it restores progress from PlayerPrefs, resets score and
 * stars, switches to Play and picks the score target from the level number. Each frame it calls
 * MyGame's updater only while the state is Play. Win and Lose exclude each other, so whichever
 * comes first swaps the screens and blocks the other. Progress is written back before every scene
 * change, and the best star count per level is kept under its own key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; 



	public class GameManager : MonoBehaviour
	{
	private static Dictionary<string, int> lookup;

		#region GameState
		public enum GameState
		{
			Play,
			Pause,
			Win,
			Lose
		}
	public MyGame mygame;
    public GameObject screenGame;
	public GameObject screenPause;
	public GameObject screenWin;
	public GameObject screenLose;
	public GameState gameState;
    public PlayerData playerInfo;
	/// <summary>
	/// Indexed by the star count, which Win clamps to 0 to 3, so it needs at least four sprites.
	/// </summary>
	public Sprite[] star;
    /// <summary>
    /// Only LevelCurrent, LevelEnded and Score are persisted; Star and ScoreNeed are recomputed for
    /// each run.
    /// </summary>
    [System.Serializable]
    public struct PlayerData
    {
        public int LevelCurrent;
        public int LevelEnded;
        public int LevelMax;
        public int Score;
        public int Star;
        public int ScoreNeed;
    }
    #endregion

    #region UnityCallback


    private void Start()
	{
        LoadPlayerData();
            // Resetting after loading means a saved Score never carries into a new run.
            playerInfo.Star = 0;
			playerInfo.Score = 0;
			ChangeState("Play");
			// Default target is 40, and levels 2 to 6 override it; for example, level 3 needs 55,
			// while level 0 or 7 keeps 40.
			playerInfo.ScoreNeed = 40;
			if (playerInfo.LevelCurrent == 2)
			{
				playerInfo.ScoreNeed = 150;
			}
			if (playerInfo.LevelCurrent == 3)
			{
				playerInfo.ScoreNeed = 55;
			}
			if (playerInfo.LevelCurrent == 4)
			{
				playerInfo.ScoreNeed = 250;
			}
			if (playerInfo.LevelCurrent == 5)
			{
				playerInfo.ScoreNeed = 250;
			}
			if (playerInfo.LevelCurrent == 6)
			{
				playerInfo.ScoreNeed = 250;
			}
			// Fetched from this same GameObject, and Update calls it every Play frame, so MyGame
			// must sit beside this component.
			mygame = GetComponent<MyGame>();
		
    }

	private void Update()
	{
		if(this.gameState == GameState.Play)
		{
			mygame.GameUpdater();
		}
	}
    #endregion

    #region GameLogic
    /// <summary>
    /// Unlocks at most one level past the furthest completed one, within LevelMax; with current 2,
    /// ended 2 and max 6 it loads level 3, otherwise nothing happens.
    /// </summary>
    public void LoadLevel()
	{
		int id = playerInfo.LevelCurrent + 1;

		if (id <= playerInfo.LevelEnded + 1 && id <= playerInfo.LevelMax)
		{
			playerInfo.LevelCurrent = id;
			SavePlayerData();
			Debug.Log("Level " + id + " loaded");
			Application.LoadLevel("game");

		}
	}

	/// <summary>
	/// Unknown names only log a warning, and Win and Lose keep whatever timeScale was last set.
	/// </summary>
	public void ChangeState(string state)
	{
		Debug.Log("Switch game state to " + state);
		
		switch (state)
		{
			case "Play":
				this.gameState = GameState.Play;
				Time.timeScale = 1;				
				break;
			
			case "Pause":
				this.gameState = GameState.Pause;
				Time.timeScale = 0;				
				break;
			
			case "Win":
				this.gameState = GameState.Win;
				break;
			
			case "Lose":
				this.gameState = GameState.Lose;
				break;
			
			default:
				Debug.LogWarning("STATE NOT FOUND!");
				break;
		}
	}

	/// <summary>
	/// Time.timeScale survives scene loads, so it is reset to 1 in case the game was paused.
	/// </summary>
	public void LevelRestart()
	{
		SavePlayerData();
		Time.timeScale = 1;
		Application.LoadLevel("game");

	}

    /// <summary>
    /// Differs from LoadMenulLevel only in writing param_level 0 instead of 1.
    /// </summary>
    public void LoadMenu()
    {
		PlayerPrefs.SetInt("param_level", 0);
        SavePlayerData();
        Time.timeScale = 1;
        Application.LoadLevel("menu");

    }

	public void LoadMenulLevel()
	{
		PlayerPrefs.SetInt("param_level", 1);
		SavePlayerData();
		Time.timeScale = 1;
		Application.LoadLevel("menu");

	}

    public void Lose()
	{
		if(this.gameState != GameState.Win)
		{
			this.gameState = GameState.Lose;
			playerInfo.Star = 0;
			Debug.Log("Lose");
			
			screenGame.SetActive(false);
			screenLose.SetActive(true);
		}
	}

	/// <summary>
	/// Raising LevelEnded is what lets LoadLevel unlock the next level, but it is only persisted by
	/// a later save on restart, menu or LoadLevel.
	/// </summary>
	public void Win()
	{
		if(this.gameState != GameState.Lose)
		{
			this.gameState = GameState.Win;
			playerInfo.Star = 3;
			Debug.Log("Win " + playerInfo.Star + " stars");
			
			screenGame.SetActive(false);
			screenWin.SetActive(true);
			playerInfo.Star = Mathf.Clamp(playerInfo.Star, 0, 3);
			SetLevelStar(playerInfo.Star);


			if (playerInfo.LevelCurrent > playerInfo.LevelEnded)
			{
				playerInfo.LevelEnded = playerInfo.LevelCurrent;
			}
			screenWin.transform.Find("Image").GetComponent<Image>().sprite = star[playerInfo.Star];
		}
	}
	#endregion

	#region Save&Load

	/// <summary>
	/// Missing keys leave the field at its current value.
	/// </summary>
	private void LoadPlayerData()
    {
        if (PlayerPrefs.HasKey("LevelCurrent"))
        {
            playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent");
        }
        if (PlayerPrefs.HasKey("LevelEnded"))
        {
            playerInfo.LevelEnded = PlayerPrefs.GetInt("LevelEnded");
        }
        if (PlayerPrefs.HasKey("Score"))
        {
            playerInfo.Score = PlayerPrefs.GetInt("Score");
        }
    }

    private void SavePlayerData()
    {
        PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent);
        PlayerPrefs.SetInt("LevelEnded", playerInfo.LevelEnded);
        PlayerPrefs.SetInt("Score", playerInfo.Score);
        PlayerPrefs.Save();
    }

   

    private int GetLevelStar()
    {
        int stars = 0;
        string key = "lvl" + playerInfo.LevelCurrent;
        if (PlayerPrefs.HasKey(key))
        {
            stars = PlayerPrefs.GetInt(key);
        }
        return stars;
    }

    /// <summary>
    /// Writes only when there is no record or the new count is higher; for example, saved 2 and new
    /// 3 stores 3, while saved 3 and new 1 keeps 3.
    /// </summary>
    private void SetLevelStar(int stars)
    {
        int old = 0;
        string key = "lvl" + playerInfo.LevelCurrent;

        if (PlayerPrefs.HasKey(key))
        {
            old = PlayerPrefs.GetInt(key);
            if (old < stars)
            {
                PlayerPrefs.SetInt(key, stars);
                Debug.Log("saved stars: ");
                Debug.Log(stars);
            }
        }
        else
        {
            PlayerPrefs.SetInt(key, stars);
            Debug.Log("saved stars: ");
            Debug.Log(stars);
        }
    }
	#endregion
}
