/*
 * Level settings for a board: layout size and offset, move and time limits, gold, available tokens
 * and obstacle totals, plus star thresholds that can be derived from the limits.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[Serializable]
public class BoardInfo
{
    public int                             Background = 1;
    /// <summary>
    /// Defaults to -1 until a real level number is assigned.
    /// </summary>
    public int                             Level      = -1;
    public int                             MovementsLimit = 100;
    public int                             TimeLimit = 120;
    public int                             LevelGold = 250;
    public int                             MaxLevelItems = 4;
    public List<String>                    AvailableTokens;
    public bool                            Expert           = false;
    public int Offsetx;
    public int Offsety;
    public int TabHeight;
    public int TabWidth;
    public int TotalColunas;
    public int TotalLinhas;
    public int TotalMovimentos;
    public int TotalGold;
    public int TotalMetal;
    public int TotalLiana;
    public int TotalGrass;
    public int TotalThorn;
    public int TotalRock;
    public int TotalSkull;

    public int TotalLevelItems;
    public int Star1Moves;
    public int Star2Moves;
    public int Star3Moves;
    public int Star1Time    = 0;
    public int Star2Time    = 0;
    public int Star3Time    = 0;

    public int                             TotalObjectivesNoLevelItem;
    // ReSharper disable once InconsistentNaming
    public bool AutoCalculateScore = true;
    public bool AutoCalculateScoreTime = true;

    /// <summary>
    /// Reads limits from Board.board.Info rather than from this instance. With a limit of 100 the
    /// thresholds are 100, 80 and 70; the casts truncate, so 33 moves give 33, 26 and 23.
    /// </summary>
    public void CalculateScore()
    {
        Star1Moves = Board.board.Info.MovementsLimit;
        Star2Moves = (int)(Board.board.Info.MovementsLimit * 0.8f);
        Star3Moves = (int)(Board.board.Info.MovementsLimit * 0.7f);
    }

    /// <summary>
    /// Time thresholds fall to 80% and 60% of the limit: 120 seconds gives 120, 96 and 72, with
    /// fractions truncated.
    /// </summary>
    public void CalculateScoreTime()
    {
        Star1Time = Board.board.Info.TimeLimit;
        Star2Time = (int)(Board.board.Info.TimeLimit * 0.8f);
        Star3Time = (int)(Board.board.Info.TimeLimit * 0.6f);
    }
}
