/*
 * Per-level counters and completion figures for the current board. ToExcel turns them into one
 * semicolon-separated row, and AddBonusMultiplier raises the score multiplier while resetting the
 * board's multiplier timer. Update adds cheat keys that make the focused token call Mata with a
 * SpawnAoMorrer name.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardStatistics
{
    public int   Box;
    public int   Gold;
    public int   Ice;
    public int   Matchs;
    public int   Tokens;
    public int   Movements;
    public int   Score;
    public int   Coins;
    public int   Stars;
    public float CoinsAnimating;

    public int Shuffle;
    public int Bomb;

    public float TimePlaying;

    public int MovementsLeftOnLevelCompleted;
    public int MovementsOnLevelCompleted;
    public int TimeLeftOnLevelCompleted;
    public int   TimeOnLevelCompleted;
    public bool BoughtExtraMoves;
    public bool BoughtExtraTime;

    public float BonusMultiplier = 1f;

    public void Update()
    {
        // Active only when Main.main.IsCheatEnabled() is true and a token is in focus; each key
        // sets a different SpawnAoMorrer value before calling Mata.
        if (Main.main.IsCheatEnabled())
        {
            if (Board.board.TokenEmFoco != null)
            {
                if (Input.GetKeyDown(KeyCode.Z))
                {
                    Board.board.TokenEmFoco.SpawnAoMorrer = "OnboardPowerUp01";
                    Board.board.TokenEmFoco.Mata(1f, true);
                }

                if (Input.GetKeyDown(KeyCode.X))
                {
                    Board.board.TokenEmFoco.SpawnAoMorrer = "OnboardPowerUp02a";
                    Board.board.TokenEmFoco.Mata(1f, true);
                }

                if (Input.GetKeyDown(KeyCode.C))
                {
                    Board.board.TokenEmFoco.SpawnAoMorrer = "OnboardPowerUp02b";
                    Board.board.TokenEmFoco.Mata(1f, true);
                }

                if (Input.GetKeyDown(KeyCode.V))
                {
                    Board.board.TokenEmFoco.SpawnAoMorrer = "OnboardPowerUp03";
                    Board.board.TokenEmFoco.Mata(1f, true);
                }
            }
        }
    }

    /// <summary>
    /// Produces fields in this order: level, whole seconds played (truncated, so 83.9 becomes 83),
    /// moves, moves left, score, stars, coins, mode and difficulty. For example:
    /// "12;83;20;5;1500;3;40;Relaxed;Casual". Any mode other than challenge or relaxed is written
    /// as "Timed", and any difficulty other than Expert as "Casual".
    /// </summary>
    public string ToExcel()
    {
        return $"{Board.board.Info.Level}" +        // Level
               $";{(int)TimePlaying}" +            // Tempo de Jogo
               $";{MovementsOnLevelCompleted}" +    // Movimentos necessarios
               $";{MovementsLeftOnLevelCompleted}" + // Movimentos sobrando
               $";{Score}" +                        // Score
               $";{Stars}" +                        // Estrelas
               $";{Coins}" +                        // Coins
               $";{(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge ? "Challenge" :
                    Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed ? "Relaxed" : "Timed")}" +
               $";{(Main.main.Player.SaveData.Difficulty == Difficulty.Expert ? "Expert" : "Casual")}";
    }

    /// <summary>
    /// Adds 1 to the multiplier, which starts at 1, so successive calls give 2, 3, 4, and restarts
    /// the board's multiplier tick count at 0.
    /// </summary>
    public void AddBonusMultiplier()
    {
        BonusMultiplier++;
        Board.board.BonusMultiplierTickCount = 0;
    }
}
