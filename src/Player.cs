/*
 * Serializable save model: PlayerSaveData holds progress, settings, and lists of per-level and
 * per-power-up records, and Player wraps it with helpers that advance the level and fetch power-up
 * records. Lookups by level or by power-up scan the list and append a fresh record when nothing
 * matches. Callers therefore never get null, and the save grows as new entries are requested.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerDialog
{
	public List<string> Dialogs = new List<string>();
}


[Serializable]
public class PowerUpSave
{
	public LevelPowerUps PowerUp;
	public bool			 Unlocked;
	public int			 Tokens;
    public int Level = 1;

    public void Unlock()
	{
		Unlocked = true;
		// Unlocking also sets the token count to 1000, replacing whatever was left.
		Tokens = 1000;
	}
}

[Serializable]
public class LevelInfo
{
	public int Level;
	public bool Played = false;
	public bool Completed;
	public int Stars;
}

[Serializable]
public class PlayerSaveData
{
    public string Name;
    public int UnlockedLevel = 1;
    public int Level = 1;
    public int Coin;
    public float Score;
	public GameMode GameMode = GameMode.gmChallenge;
	public float MapOffSet = 2445;
    public bool NeedShowIntro = true;
    public Difficulty Difficulty;
	public List<LevelInfo> Levels = new List<LevelInfo>();
	public bool Ending;
	public List<PowerUpSave> PowerUp = new List<PowerUpSave>();
	public List<string> GoldCollected = new List<string>();
	public int RunesFound;
	public PlayerDialog PlayerDialog = new PlayerDialog();
	public List<string> Help = new List<string>();
	public List<string> GoalsCompleted = new List<string>();
	public bool ReadyToShowGoals;
	public int ActivePageBook = 1; // 0 = map, 1 = level
	public bool ShowHelp = true;
	public bool MatchHint = true;

	/// <summary>
	/// Linear search. On a miss, a new LevelInfo (not played, not completed, 0 stars) is added to
	/// Levels before it is returned.
	/// </summary>
	public LevelInfo LevelInfo(int _Level)
	{
		foreach (LevelInfo Info in Levels)
		{
			if(Info.Level == _Level)
			{
				return Info;
			}
		}

		var Result = new LevelInfo();
		Result.Level = _Level;
		Levels.Add(Result);

		return Result;
	}
}

[Serializable]
public class Player
{
	public int Ending;
	public PlayerSaveData SaveData = new PlayerSaveData();

	public Player()
	{
	}

	public Player(string _name)
	{
		SaveData.Name = _name;
	}

	void Start()
    {
	}

    public void Update()
	{
	}

    /// <summary>
    /// Moves the current level on by one and makes it the unlocked level.
    /// </summary>
    public void NextLevel()
    {
        SaveData.Level++;

        SaveData.UnlockedLevel = SaveData.Level;
    }

	public PowerUpSave GetPowerUpSave(LevelPowerUps powerUp)
	{
		foreach (var save in SaveData.PowerUp)
		{
			if(save.PowerUp == powerUp) { return save; }
		}

		// A new record starts locked, with 0 tokens, at Level 1.
		var result = new PowerUpSave();
		result.PowerUp = powerUp;

		SaveData.PowerUp.Add(result);

		return result;
	}
}
