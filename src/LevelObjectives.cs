/*
 * Builds and queries the objectives panel for the current level. UpdateObjectives tallies the
 * runes on the board, then adds one LevelObjective entry per rune set or board objective with a
 * positive quantity. It adds them in a fixed order, which sets the panel order. Entries are kept
 * in Objectives; GetSpecialObjective searches it to find the entry for a board objective, and
 * RuneFound searches it to count a collected rune. The shared instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelObjectives : MonoBehaviour
{
    public static LevelObjectives instance;
    public GameObject ObjectivesPanel;
    public List<LevelObjective> Objectives = new List<LevelObjective>();
    void Awake()
    {
        instance = this;
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateObjectives()
    {
        //RUNES SETS
        foreach (BoardRune item in Board.board.Runes.Items)
        {
            // Each board token whose rune sprite name equals the item name adds one to the item's
            // Qtde; only items whose total is above zero get an entry.
            foreach (Token t in Board.board.RunesList)
                if (t.runeSprite.sprite.name == item.Item)
                    item.Qtde++;

            if (item.Qtde > 0)
                AddObjective(Board.board.RuneSprite(item.Item), item);
        }

        if (Board.board.Objectives.GoldTile.Qtde > 0)
            AddObjective("golden_tile", Board.board.Objectives.GoldTile);

        if (Board.board.Objectives.Grass.Qtde > 0)
            AddObjective("grass", Board.board.Objectives.Grass);

        if (Board.board.Objectives.Rock.Qtde > 0)
            AddObjective("rock_01", Board.board.Objectives.Rock);

        if (Board.board.Objectives.Liana.Qtde > 0)
            AddObjective("liana", Board.board.Objectives.Liana);

        if (Board.board.Objectives.Thorn.Qtde > 0)
            AddObjective("thorn_01", Board.board.Objectives.Thorn);

        if (Board.board.Objectives.Metal.Qtde > 0)
            AddObjective("metal", Board.board.Objectives.Metal);

        if (Board.board.Objectives.Token1.Qtde > 0)
            AddObjective(Board.board.Objectives.Token1.spriteId, Board.board.Objectives.Token1);

        if (Board.board.Objectives.Token2.Qtde > 0)
            AddObjective(Board.board.Objectives.Token2.spriteId, Board.board.Objectives.Token2);

        if (Board.board.Objectives.Token3.Qtde > 0)
            AddObjective(Board.board.Objectives.Token3.spriteId, Board.board.Objectives.Token3);

        if (Board.board.Objectives.Token4.Qtde > 0)
            AddObjective(Board.board.Objectives.Token4.spriteId, Board.board.Objectives.Token4);

        if (Board.board.Objectives.Token5.Qtde > 0)
            AddObjective(Board.board.Objectives.Token5.spriteId, Board.board.Objectives.Token5);
    }

    void AddObjective(Sprite sprite, BoardRune runeItem)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"));
        go.transform.SetParent(this.transform);

        go.GetComponent<LevelObjective>().Set(sprite, runeItem);

        go.transform.SetParent(ObjectivesPanel.transform);
        Objectives.Add(go.GetComponent<LevelObjective>());
        // SetParent keeps world scale by default, which can change the local scale under the
        // panel, so it is reset to one.
        go.transform.localScale = Vector3.one;
    }

    void AddObjective(string spriteId, BoardObjective _objective)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"));
        go.transform.SetParent(this.transform);

        go.GetComponent<LevelObjective>().Set(spriteId, _objective);

        go.transform.SetParent(ObjectivesPanel.transform);
        Objectives.Add(go.GetComponent<LevelObjective>());
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Matches by reference and returns null when no entry holds this objective.
    /// </summary>
    public LevelObjective GetSpecialObjective(BoardObjective _qual)
    {
        for (int i = 0; i < Objectives.Count; i++)
        {
            LevelObjective o = Objectives[i];
            if (o.Objective == _qual)
                return o;
        }
        return null;
    }

    public void RuneFound(string Item)
    {
        // Resets the board's NextRuneMovementsCount to 1 on every call, even when no entry
        // matches.
        Board.board.NextRuneMovementsCount = Board.NextRuneMovementsToSpawn;
        for (int i = 0; i < Objectives.Count; i++)
        {
            LevelObjective o = Objectives[i];
            // Every rune entry with this Item counts the find; an unknown Item changes no count.
            if (o.ObjectiveType == ObjectiveType.LevelItem && o.ObjectiveItem.Item == Item)
                o.ObjectiveItem.QtdeCompleted++;
        }
    }
}
