/*
 * Fixed set of twelve objective slots for a board: five token kinds, gold tiles and four obstacle
 * kinds plus imps. GoldTile is worth 2 gold per unit and every other slot 1. The board is complete
 * only when every slot reports completed, and slots without a LevelObjective count as done.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class BoardObjectives
{
    public BoardObjective GoldTile;
    public BoardObjective Token1;
    public BoardObjective Token2;
    public BoardObjective Token3;
    public BoardObjective Token4;
    public BoardObjective Token5;
    public BoardObjective Grass;
    public BoardObjective Liana;
    public BoardObjective Rock;
    public BoardObjective Thorn;
    public BoardObjective Metal;
    public BoardObjective Imp;

    public BoardObjectives()
    {
        Token1 = new BoardObjective(1);
        Token2 = new BoardObjective(1);
        Token3 = new BoardObjective(1);
        Token4 = new BoardObjective(1);
        Token5 = new BoardObjective(1);
        GoldTile = new BoardObjective(2);
        Grass = new BoardObjective(1);
        Liana = new BoardObjective(1);
        Rock = new BoardObjective(1);
        Thorn = new BoardObjective(1);
        Metal = new BoardObjective(1);
        Imp = new BoardObjective(1);
    }

    /// <summary>
    /// GoldValue is marked NonSerialized and is never restored from serialized data, so Start
    /// writes again the unit values the constructor set.
    /// </summary>
    public void Start()
    {
        Token1.GoldValue = 1;
        Token2.GoldValue = 1;
        Token3.GoldValue = 1;
        Token4.GoldValue = 1;
        Token5.GoldValue = 1;
        GoldTile.GoldValue = 2;
        Grass.GoldValue = 1;
        Liana.GoldValue = 1;
        Rock.GoldValue = 1;
        Thorn.GoldValue = 1;
        Metal.GoldValue = 1;
        Imp.GoldValue = 1;
    }

    public void Clear()
    {
    }

    /// <summary>
    /// Every slot must pass; since unattached slots return true, only objectives that are in use
    /// decide the result.
    /// </summary>
    public bool Completed()
    {
        return (GoldTile.Completed() &&
                Token1.Completed() &&
                Token2.Completed() &&
                Token3.Completed() &&
                Token4.Completed() &&
                Token5.Completed() &&
                Grass.Completed() &&
                Liana.Completed() &&
                Rock.Completed() &&
                Imp.Completed() &&
                Thorn.Completed() &&
                Metal.Completed());
    }
}
