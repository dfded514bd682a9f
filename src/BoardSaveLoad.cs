/*
 * Converts a board to and from a JSON level file. BoardSaveLoad's constructor takes a snapshot of
 * the board's info, configuration, objectives and runes, plus one BoardTabSave per visible tab,
 * and Save writes that as UTF-8 JSON. The static Load reads the file, copies its sections onto
 * Board.board and calls FinishLoading. FinishLoading replaces every tab with a fresh pooled grid,
 * then lets each BoardTabSave write its stored state onto the tab at its coordinates.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

[System.Serializable]
public class BoardTabSave
{
    public int Coluna;
    public bool EmptyAtStart;
    public int Linha;
    public bool NoSpawn;
    public TabObstacle PresoPattern;
    public string Token = "";
    public TipoToken TipoToken;
    public int TokenSpecial;

    public BoardTabSave()
    {
    }

    public BoardTabSave(BoardTab _tab)
    {
        Linha = _tab.Linha;
        Coluna = _tab.Coluna;
        NoSpawn = _tab.NoSpawn;
        EmptyAtStart = _tab.Emptyatstart;
        TokenSpecial = _tab.GoldTile;
        // Token kind, sprite name and pattern are captured only when the tab has a token;
        // otherwise Token stays the empty string and TipoToken keeps its default.
        if (_tab.Token)
        {
            TipoToken = _tab.Token.Info.TipoToken;

            if (TipoToken == TipoToken.Token) Token = _tab.Token.tokenSprite.sprite.name;
            if (TipoToken == TipoToken.Rune && _tab.Token.runeSprite.sprite)
                Token = _tab.Token.runeSprite.sprite.name;
            PresoPattern = _tab.Token.PresoPattern;
        }
    }

    public void Load(BoardTab _tab)
    {
        _tab.Linha = Linha;
        _tab.Coluna = Coluna;
        _tab.NoSpawn = NoSpawn;
        _tab.Emptyatstart = EmptyAtStart;

        // Outside the editor, a gold tile that was already collected loads as plain. The key joins
        // level, column and row with underscores: level 12, column 3, row 5 gives "12_3_5". The
        // cleared value is also written back into this save object.
        if (!Board.board.EditorMode && TokenSpecial > 0)
            if (Main.main.Player.SaveData.GoldCollected.Contains(
                    Main.main.Player.SaveData.Level + "_" + Coluna + "_" + Linha))
                TokenSpecial = 0;

        _tab.GoldTile = TokenSpecial;
        _tab.Init(Board.board, this);
        Board.board.CreateBorders();
    }
}

[System.Serializable]
public class BoardSaveLoad
{
    public List<BoardTabSave> BoardTabs;
    public BoardConfiguration Configuration;
    public BoardInfo Info;
    public BoardObjectives Objetives;
    public BoardRunes Runes;

    public BoardSaveLoad()
    {
    }

    public BoardSaveLoad(Board _board)
    {
        Info = _board.Info;
        Configuration = _board.Configuration;
        Objetives = _board.Objectives;
        Runes = _board.Runes;
        BoardTabs = new List<BoardTabSave>();
        // Only visible tabs are stored; FinishLoading rebuilds every other cell as a fresh default
        // tab.
        foreach (var _tab in _board.Tabs)
            if (_tab.Visible)
                BoardTabs.Add(new BoardTabSave(_tab));
    }

    public void Save()
    {
        // Level numbers are zero-padded to three digits, and expert levels get an "e" suffix:
        // level 7 gives levels/007.txt and expert 42 gives levels/042e.txt.
        var path = System.IO.Path.Combine(Main.main.SaveFolder,
            "levels/" + (Info.Level < 10 ? "00" : Info.Level < 100 ? "0" : "") + Info.Level + (Info.Expert ? "e" : "") +
            ".txt");
        var json = JsonUtility.ToJson(this);
        System.IO.File.WriteAllBytes(path, System.Text.Encoding.UTF8.GetBytes(json));
    }

    public static bool Load(int _level, bool Expert)
    {
        string path = "";
        // The editor reads from the writable save folder; the game reads a bundled TextAsset,
        // whose Resources path carries no extension.
        if (Main.main.Config.LevelEditor)
            path = System.IO.Path.Combine(Main.main.SaveFolder, "levels/" + (_level < 10 ? "00" : _level < 100 ? "0" : "") +
                                                                _level + (Expert ? "e" : "") + ".txt");
        else
            path = "Levels/" + (_level < 10 ? "00" : _level < 100 ? "0" : "") +
                   _level + (Expert ? "e" : "");

        // The player's level is set before reading, so it changes even when this returns false.
        Main.main.Player.SaveData.Level = _level;
        byte[] b;
        if (Main.main.Config.LevelEditor)
        {
            if (!System.IO.File.Exists(path)) return false;
            b = System.IO.File.ReadAllBytes(path);
        }
        else
        {
            var asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            b = asset ? asset.bytes : null;
        }

        if (b != null)
        {
            var _save = new BoardSaveLoad();
            JsonUtility.FromJsonOverwrite(System.Text.Encoding.UTF8.GetString(b), _save);
            Board.board.Info = _save.Info;
            Board.board.Configuration = _save.Configuration;
            Board.board.Objectives = _save.Objetives;
            Board.board.Runes = _save.Runes;
            // Ensures later code always finds a BoardRunes object, even when the file supplied
            // none.
            if (Board.board.Runes == null) Board.board.Runes = new BoardRunes();
            // The expert flag comes from the caller, not from the file.
            Board.board.Info.Expert = Expert;
            
            _save.FinishLoading();

            if (Board.board.EditorMode && Board.board.Editor) Board.board.Editor.LoadAvailableTokens();
            return true;
        }

        return false;
    }

    public void FinishLoading()
    {
        // Existing tokens and tabs go back to the BoardItems pool before the rebuild, so no old
        // tab survives a load.
        if (Board.board.Tabs != null)
        {
            foreach (var _tab in Board.board.Tabs)
            {
                if (_tab.Token) PoolManager.Pools["BoardItems"].Despawn(_tab.Token.transform);

                PoolManager.Pools["BoardItems"].Despawn(_tab.transform);
            }

            Board.board.Tabs = null;
        }

      
        // Every cell within the Info dimensions gets a default tab first, so each saved Coluna and
        // Linha must fall inside those dimensions.
        Board.board.Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];
        for (var c = 0; c <= Info.TotalColunas - 1; c++)
        for (var l = 0; l <= Info.TotalLinhas - 1; l++)
        {
            var newTab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();

            newTab.transform.parent = Board.board.transform;
            newTab.Init(Board.board, c, l);
            Board.board.Tabs[c, l] = newTab;
        }

        foreach (var _save in BoardTabs)
        {
            _save.Load(Board.board.Tabs[_save.Coluna, _save.Linha]);
        }

        Board.board.LoadBackground();
    }
}
