/*
 * One countable level goal: a token sprite id, a target quantity and progress, plus a gold value
 * per unit that gives the goal's gold reward.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class BoardObjective
{
    [NonSerialized]
    public LevelObjective LevelObjective;

    public string spriteId = "";
    public int    Qtde;
    [NonSerialized]
    public int    QtdeCompleted;
    [NonSerialized]
    public int    GoldValue;

    public BoardObjective(int _gold)
    {
        GoldValue = _gold;
    }

    public Sprite GetSprite()
    {
        return Board.board.getTokenSprite(spriteId);
    }

    public void Clear()
    {
        spriteId = "";
        Qtde     = 0;
        QtdeCompleted = 0;
    }

    /// <summary>
    /// True only while a LevelObjective is attached, the target is positive and progress is below
    /// it.
    /// </summary>
    public bool ExistsAndNotCompleted()
    {
        return LevelObjective && Qtde > 0 && QtdeCompleted < Qtde;
    }

    /// <summary>
    /// An objective with no LevelObjective attached counts as completed, so unused slots never
    /// block a level.
    /// </summary>
    public bool Completed()
    {
        return LevelObjective == null || QtdeCompleted >= Qtde;
    }

    /// <summary>
    /// Reward equals target times unit value; for example, a GoldTile with Qtde 10 and GoldValue 2
    /// gives 20.
    /// </summary>
    public int Gold()
    {
        return Qtde * GoldValue;
    }
}
