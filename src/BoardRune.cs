/*
 * Named rune goals with target and progress counts. BoardRunes looks a rune up by name, adding it
 * on a miss, and reports completion once every rune has reached its target.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

[Serializable]
public class BoardRune
{
    public string Item;
    public int Qtde;
    [NonSerialized]
    public LevelObjective LevelObjective;
    [NonSerialized]
    public int QtdeCompleted;
}
[Serializable]
public class BoardRunes
{
    public List<BoardRune> Items = new List<BoardRune>();

    /// <summary>
    /// Linear search by exact name that returns the first match. An unknown name appends a new rune
    /// with Qtde 0, so a lookup can grow the list.
    /// </summary>
    public BoardRune GetItem(string _ItemName)
    {
        foreach (var rune in Items)
        {
            if (rune.Item == _ItemName)
            {
                return rune;
            }
        }

        var newrune = new BoardRune();
        newrune.Item = _ItemName;
        Items.Add(newrune);
        return newrune;
    }

    /// <summary>
    /// True for an empty list, and a rune with Qtde 0 never holds completion back.
    /// </summary>
    public bool Completed()
    {
        foreach (var rune in Items)
        {
            if (rune.QtdeCompleted < rune.Qtde)
            {
                return false;
            }
        }

        return true;
    }
}
