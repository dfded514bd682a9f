/*
 * Starts a level scene and advances the player afterwards. Start loads the saved level, with
 * Expert difficulty choosing the expert layout, and starts the board and its objectives. Only then
 * does it build the objectives panel, which reads their counts. BackToEditor either returns to the
 * editor or records completion, moves to the next level and goes to the map.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    public GameObject btBackToEditor;


    void Start()
    {
        btBackToEditor.gameObject.SetActive(BoardEditor.Running);

        BoardSaveLoad.Load(Main.main.Player.SaveData.Level, Main.main.Player.SaveData.Difficulty == Difficulty.Expert);
        Board.board.BoardCamera.enabled = false;

        Board.board.StartBoard();
        Board.board.StartGame();
        Board.board.Objectives.Start();

        LevelObjectives.instance.UpdateObjectives();

        Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Played = true;
    }

    public void OnDisable()
    {
        // KillAll stops every DOTween tween, not only those on this object.
        DOTween.KillAll();
    }

    void Update()
    {
        if (Main.main.IsCheatEnabled())
        {
            if (Input.GetKeyDown("n"))
            {
                Board.board.Skip();
            }
            if (Input.GetKeyDown("d"))
            {
                btBackToEditor.gameObject.SetActive(!btBackToEditor.gameObject.activeSelf);
            }
        }
    }

    public void BackToEditor()
    {
        if (BoardEditor.Running)
        {
            SceneManager.LoadScene("editor");
        }
        else
        {
            // Runes are added to RunesFound only the first time a level is completed.
            if (!Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Completed)
            {
                Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Completed = true;
                foreach (BoardRune item in Board.board.Runes.Items)
                {
                    if (item.Qtde > 0)
                        Main.main.Player.SaveData.RunesFound += item.Qtde;
                }
            }
            Main.main.Player.SaveData.Level++;

            // From level 4 with UnlockedLevel 4, this unlocks 5; replaying level 2 moves on to 3
            // and leaves UnlockedLevel at 4.
            if (Main.main.Player.SaveData.Level > Main.main.Player.SaveData.UnlockedLevel)
                Main.main.Player.SaveData.UnlockedLevel = Main.main.Player.SaveData.Level;

            Main.main.Save();
            LoadingScreen.LoadLevel("map");
        }
    }
}
