/*
 * Runs the end-of-level results screen. OnEnable hides the stars, zeroes the labels and starts
 * DoTheMagic. That coroutine rates the level by time or moves, keeps the best star count in save
 * data and shows the stars. It then counts up score, time, moves and the remaining moves or time,
 * and finally reveals one icon per objective. Turbo shortens the waits and speeds up most
 * count-ups, and any key press raises it to 5.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;

public class formLevelCompleted : MonoBehaviour
{
    public static formLevelCompleted instance;
    [Header("Config")]
    public GameObject btContinue;
    public RectTransform Star1;
    public RectTransform Star2;
    public RectTransform Star3;
    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI lbMoviments;
    public TextMeshProUGUI lbRemainingMovements;
    public TextMeshProUGUI lbRemainingTime;
    public TextMeshProUGUI lbTime;
    public HorizontalLayoutGroup HorizontalLayoutGroup;
    [Header("Runtime")]
    public ObjectiveCompleted[] Objectives;
    public float ScoreAnim = 0;

    /// <summary>
    /// Waits are divided by this value, and most count-ups advance by deltaTime times it. Example:
    /// at 1.4 the first wait is 2 / 1.4 ≈ 1.43 seconds; at 5 it is 0.4.
    /// </summary>
    public float Turbo = 1.4f;

    void Start()
    {
        Turbo = 1.4f;
    }

    private void OnEnable()
    {
        Star1.gameObject.SetActive(false);
        Star2.gameObject.SetActive(false);
        Star3.gameObject.SetActive(false);
        StartCoroutine("DoTheMagic"); //start sequence
        instance = this;
        // The title's format placeholder receives the current level number from save data.
        labelTitle.SetText(I2.Loc.LocalizationManager.GetTranslation("levelcompleted"), Main.main.Player.SaveData.Level);
        lbRemainingMovements.text = "0";
        lbRemainingTime.text = "00:00";
        lbMoviments.text = "0";
        lbTime.text = "0:00";
        labelScore.text = "0";
    }
    public IEnumerator DoTheMagic()
    {
        MasterAudio.PlaySound("sfx-frame-show");
        //Calc Stars
        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            if (Board.board.Statistics.TimeOnLevelCompleted <= Board.board.Info.Star3Time)
            {
                Board.board.Statistics.Stars = 3;
            }
            else if (Board.board.Statistics.TimeOnLevelCompleted <= Board.board.Info.Star2Time)
            {
                Board.board.Statistics.Stars = 2;
            }
            else if (Board.board.Statistics.TimeOnLevelCompleted <= Board.board.Info.Star1Time)
            {
                Board.board.Statistics.Stars = 1;
            }
            else
            {
                Board.board.Statistics.Stars = 0;
            }
        }
        else
        {
            if (Board.board.Statistics.MovementsOnLevelCompleted <= Board.board.Info.Star3Moves)
            {
                Board.board.Statistics.Stars = 3;
            }
            else if (Board.board.Statistics.MovementsOnLevelCompleted <= Board.board.Info.Star2Moves)
            {
                Board.board.Statistics.Stars = 2;
            }
            else if (Board.board.Statistics.MovementsOnLevelCompleted <= Board.board.Info.Star1Moves)
            {
                Board.board.Statistics.Stars = 1;
            }
            else
            {
                Board.board.Statistics.Stars = 0;
            }
        }

        //Save On Database
        if (Board.board.Statistics.Stars > Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Stars)
        {
            Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Stars = Board.board.Statistics.Stars;
        }

        // Only the remaining-value row that matches the game mode is shown.
        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);
        lbRemainingTime.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmTimed);

        yield return new WaitForSeconds(2 / Turbo);

        // The stars pop in at delays of 0, 0.5 and 1 seconds, and each sound is given the same
        // delay.
        if (Board.board.Statistics.Stars >= 1)
        {
            ShowStar(Star1, 0);
            MasterAudio.PlaySound("1Star");
        }
        if (Board.board.Statistics.Stars >= 2)
        {
            ShowStar(Star2,0.5f);
            MasterAudio.PlaySound("2Star", 1f, null, 0.5f);
        }
        if (Board.board.Statistics.Stars >= 3)
        {
            ShowStar(Star3, 1f);
            MasterAudio.PlaySound("3Star", 1f, null, 1f);
        }

        float ScoreAnim = 0;
        // This count-up advances by deltaTime alone, so it takes about one second whatever Turbo
        // is. Clamping the progress to 1 makes the last frame show the exact score.
        while (ScoreAnim < 1)
        {
            ScoreAnim = Mathf.Clamp(ScoreAnim += Time.deltaTime, 0, 1);
            labelScore.text = Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim).ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }
        yield return new WaitForSeconds(0.3f / Turbo);

        float LevelTime = 0;
        while (LevelTime < 1f)
        {
            // The scaled elapsed time is shown as minutes and two-digit seconds; for example, 75
            // seconds shows as 1:15.
            LevelTime = Mathf.Clamp(LevelTime += Time.deltaTime * Turbo, 0, 1);
            TimeSpan _TimeOnLevelCompleted = TimeSpan.FromSeconds(Board.board.Statistics.TimePlaying * LevelTime);
            lbTime.text = $"{_TimeOnLevelCompleted.Minutes}:{_TimeOnLevelCompleted.Seconds:D2}";
            MasterAudio.PlaySound("sfx-results-number-increase");

            yield return null;
        }

        yield return new WaitForSeconds(0.3f / Turbo);

        float Movements = 0;
        while (Movements < 1)
        {
            Movements = Mathf.Clamp(Movements += Time.deltaTime * Turbo, 0, 1);
            // Rounded values are shown during the count-up, and the exact stored value on the last
            // frame.
            lbMoviments.text = (Movements < 1 ? Mathf.RoundToInt(Board.board.Statistics.MovementsOnLevelCompleted * Movements).ToString() : Board.board.Statistics.MovementsOnLevelCompleted.ToString());
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }
        if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge)
        {
            Movements = 0;
            while (Movements < 1)
            {
                Movements = Mathf.Clamp(Movements += Time.deltaTime * Turbo, 0, 1);
                if (Movements < 1)
                {
                    lbRemainingMovements.text = Mathf.RoundToInt(Board.board.Statistics.MovementsLeftOnLevelCompleted * Movements).ToString();
                }
                else
                {
                    lbRemainingMovements.text = Board.board.Statistics.MovementsLeftOnLevelCompleted.ToString();
                }
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }
        }
        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            Movements = 0;
            while (Movements < 1)
            {
                Movements = Mathf.Clamp(Movements += Time.deltaTime * Turbo, 0, 1);
                if (Movements < 1)
                {
                    lbRemainingTime.text = Utils.SecondsToTimeText((int)(Board.board.Statistics.TimeLeftOnLevelCompleted * Movements));
                }
                else
                {
                    lbRemainingTime.text = Utils.SecondsToTimeText(Board.board.Statistics.TimeLeftOnLevelCompleted);
                }
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }
        }

        float Delay = 0.5f / Turbo;
        int ObjectiveIndex = 0;

        //Activate objectives icons
        foreach (ObjectiveCompleted _objective in Objectives)
        {
            _objective.gameObject.SetActive(true);
        }
        //Force rebuild the layout
        HorizontalLayoutGroup.enabled = false;
        HorizontalLayoutGroup.enabled = true;
        //Deactivate all goals
        foreach (ObjectiveCompleted _objective in Objectives)
        {
            _objective.gameObject.SetActive(false);
        }

        //Show objectives icons
        foreach (BoardRune _BoardRune in Board.board.Runes.Items)
        {
            CheckObjective(ref ObjectiveIndex, ref Delay, _BoardRune);
        }
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token1);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token2);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token3);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token4);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token5);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.GoldTile);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Metal);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Rock);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Liana);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Thorn);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Grass);

        // Slots left unfilled, up to index 3, are hidden.
        for (int i = ObjectiveIndex; i < 4; i++)
        {
            Objectives[i].Hide();
        }
        MasterAudio.PlaySound("sfx-levelcompleted-goals");

        // Delay already includes every stagger, so this wait lets the last icon appear before the
        // coroutine ends.
        yield return new WaitForSeconds(Delay + 1.5f / Turbo);
    }
    /// <summary>
    /// Pops a star in after Delay seconds, then loops its parent forever in a squash and a 3-unit
    /// relative bob.
    /// </summary>
    void ShowStar(RectTransform star, float Delay)
    {
        star.gameObject.SetActive(true);
        star.transform.localScale = new Vector3(0f, 0f, 1);
        star.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            star.transform.parent.DOScale(new Vector3(1f, 0.9f, 1f), 0.5f).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
            star.transform.parent.DOLocalMoveY(3f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
        }).SetDelay(Delay);
    }
    void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardRune boardRune)
    {
        if (boardRune.Qtde > 0)
        {
            Objectives[ObjectiveIndex].Show(boardRune.LevelObjective.ObjectiveSprite.sprite, Delay, boardRune.Qtde, 100, boardRune.Item);
            // Each filled slot pushes the next icon's start back by 0.3 / Turbo. At Turbo 1.4 the
            // first icon starts at about 0.36 seconds and the second at about 0.57.
            Delay += 0.3f / Turbo;
            ObjectiveIndex++;
        }
    }
    void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardObjective _objective)
    {
        if (_objective.Qtde > 0)
        {
            // Board objectives pass their Gold value and an empty string, where runes pass 100 and
            // their item.
            Objectives[ObjectiveIndex].Show(_objective.LevelObjective.ObjectiveSprite.sprite, Delay, _objective.Qtde, _objective.Gold(), "");
            Delay += 0.3f / Turbo;
            ObjectiveIndex++;
        }
    }
    void Update()
    {
        //If user press a key
        if (Input.anyKey)
        {
            // Holding or pressing any key sets Turbo to 5, which speeds up every later wait and
            // count-up in the sequence.
            Turbo = 5;
        }
    }
}
