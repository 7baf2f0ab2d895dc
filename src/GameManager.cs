/*
 * Holds the game state and the saved player data. LoadPlayerData fills playerInfo from six
 * PlayerPrefs keys, defaulting to 100 health, energy and food, level 1, XP 0 and LevelCurrent 1.
 * Win and Lose set gameState and write the same six keys back from playerInfo, Win first raising
 * LevelCurrent by one. JoyUpdate copies the Horizontal and Vertical axes into JoyPos.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public enum GameState
	{
		PLAY,
		WIN,
		LOSE
	};

	public GameState gameState = GameState.PLAY;
	public PlayerInfo playerInfo = new PlayerInfo();
	public Vector2 JoyPos;

	public void JoyUpdate()
	{
		JoyPos = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}

	public void LoadPlayerData()
	{
		playerInfo.PHEALTH = PlayerPrefs.GetInt("PHEALTH", 100);
		playerInfo.PENERGY = PlayerPrefs.GetInt("PENERGY", 100);
		playerInfo.PFOOD = PlayerPrefs.GetInt("PFOOD", 100);
		playerInfo.PLEVEL = PlayerPrefs.GetInt("PLEVEL", 1);
		playerInfo.XP = PlayerPrefs.GetInt("XP", 0);
		playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent", 1);
	}

	void SavePlayerData()
	{
		PlayerPrefs.SetInt("PHEALTH", playerInfo.PHEALTH);
		PlayerPrefs.SetInt("PENERGY", playerInfo.PENERGY);
		PlayerPrefs.SetInt("PFOOD", playerInfo.PFOOD);
		PlayerPrefs.SetInt("PLEVEL", playerInfo.PLEVEL);
		PlayerPrefs.SetInt("XP", playerInfo.XP);
		PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent);
	}

	public void Win()
	{
		gameState = GameState.WIN;
		playerInfo.LevelCurrent++;
		SavePlayerData();
	}

	public void Lose()
	{
		gameState = GameState.LOSE;
		SavePlayerData();
	}
}
