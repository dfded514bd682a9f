/*
 * Shows the remaining moves or time for the current level, recomputed every frame. The title text
 * and visibility follow the game mode and are refreshed when Update sees the mode change; in
 * gmRelaxed both labels are hidden.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class LevelMovesTime : MonoBehaviour
{

    [Header("Editor")]
    public TextMeshProUGUI labelMovesTimeTitle;
    public TextMeshProUGUI labelMovesTimeValue;

    [Header("Runtime")]
    public GameMode LastGameMode;

    // Start is called before the first frame update
    void Start()
    {
        UpdateLastGameMode();
    }

    // Update is called once per frame
    void Update()
    {
        if (LastGameMode != Main.main.Player.SaveData.GameMode)
            UpdateLastGameMode();

        // A TimeLimit of 90 with 12.7 seconds played gives 78 seconds, with the fraction dropped
        // by the cast; in moves mode, a limit of 20 after 7 moves shows 13.
        labelMovesTimeValue.text = Main.main.Player.SaveData.GameMode == GameMode.gmTimed ? Utils.SecondsToTimeText(Board.board.Info.TimeLimit - (int)Board.board.Statistics.TimePlaying) : (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements) + "";
    }

    public void UpdateLastGameMode()
    {
        labelMovesTimeTitle.text = LocalizationManager.GetTranslation(Main.main.Player.SaveData.GameMode == GameMode.gmTimed ? "timelevel" : "moveslevel");
        LastGameMode = Main.main.Player.SaveData.GameMode;
        labelMovesTimeTitle.gameObject.SetActive(Main.main.Player.SaveData.GameMode != GameMode.gmRelaxed);
        labelMovesTimeValue.gameObject.SetActive(Main.main.Player.SaveData.GameMode != GameMode.gmRelaxed);
    }
}
