/// <summary>
/// Serializable record of the six player values that GameManager loads and saves.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
	public int PHEALTH;
	public int PENERGY;
	public int PFOOD;
	public int PLEVEL;
	public int XP;
	public int LevelCurrent;
}
