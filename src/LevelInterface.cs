/*
 * Runs the in-level HUD: it plays the level-start banner, refreshes the coin and score labels
 * every physics tick, opens the no-moves and time-over dialogs, and drives one-time tutorial steps
 * tied to level numbers. Start arms the intro tweens and holds Playing and CanShowHelp false; the
 * tween's OnComplete at 3.5 s sets both true, and only then does FixedUpdate run the end-of-level
 * checks and call CheckHelp. CheckHelp goes through CheckNeedShowHelp and NeedShowHelp, which
 * record a tag in the player's Help list so each step fires once per save. The mask and arrow
 * helpers frame the part of the screen a step points at, and each step's onComplete callback
 * undoes its highlighting.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using ToJ;
using I2.Loc;
using System;

public class LevelInterface : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake, so other scripts reach this component only after this object has
    /// awoken; a later instance replaces the earlier one.
    /// </summary>
    public static LevelInterface instance;

    public Camera CameraInterface;

    [Header("Config")]
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelCoin;
    /// <summary>
    /// Updated through SetValue each tick rather than by writing text, so AnimatedValue decides how
    /// the score change is shown.
    /// </summary>
    public AnimatedValue labelScore;
    public RectTransform PanelMovements;
    public RectTransform LeftBarLayout;

    public RectTransform LeftBar;
    public RectTransform GoldBar;
    public TextMeshProUGUI labelNoValidMoves;
    public Dialog formMenu;
    public Dialog formLevelCompleted;
    public Dialog formNoMovesLeft;
    public Dialog formTimeOver;
    public Dialog formEvilForces;
    public RectTransform formEvilForcesImp;
    public RectTransform formEvilForcesWeb;
    public formHelp formHelp;
    public ArrowHelp ArrowHelp;

    public RectTransform HelpMask;

    public PowerUpUpgrade formUpgradePowerUp;

    /// <summary>
    /// Exactly one of these two is shown as the bonus power-up tutorial, chosen by the saved
    /// difficulty: Casual when it equals gdCasual, otherwise Expert.
    /// </summary>
    public Dialog formHelpBonusPowerUpCasual;
    public Dialog formHelpBonusPowerUpExpert;


    public HintArrow HintArrow;

    public GameObject MovesInterface;

    public TextMeshProUGUI LevelStartText;
    public Image LevelStartImage;

    public RectTransform BagPosition;


    [Header("Runtime")]
    public bool Playing = false;
    /// <summary>
    /// Seconds of play with no modal open, counted only after the intro ends. CheckHelp uses it to
    /// hold back tutorials after level 1 until one second has passed.
    /// </summary>
    public float PlayingTickCount = 0;
    /// <summary>
    /// Seconds since the last tutorial opened, counted only while no modal is open; CheckHelp needs
    /// it above 2 before it shows another step.
    /// </summary>
    public float LastHelpTickCount = 0;
    /// <summary>
    /// Countdown in seconds for the bonus power-up tutorial. A non-positive value means no
    /// countdown runs, so the default of -1 keeps it idle until something sets a positive number.
    /// </summary>
    public float TemBonusPowerUp = -1f;
    /// <summary>
    /// False during the intro animation; it freezes both timers and all tutorial logic until the
    /// intro's OnComplete sets it.
    /// </summary>
    bool CanShowHelp = false;


    public RectTransform CanvasFront;

    /// <summary>
    /// Starts LastHelpTickCount at exactly 2. The check in CheckHelp is strictly greater than 2, so
    /// the first modal-free tick after the intro (2 + fixedDeltaTime) can already show a step, with
    /// no 2-second wait.
    /// </summary>
    public void Awake()
    {
        instance = this;
        LastHelpTickCount = 2;
    }

    /// <summary>
    /// Runs per physics step, so every timer here grows by Time.fixedDeltaTime. Order matters: the
    /// timers advance before CheckHelp reads them in the same tick.
    /// </summary>
    public void FixedUpdate()
    {
        // Both tutorial timers pause while any dialog is open, so time spent in menus or tutorial
        // popups never counts toward the next step.
        if (Dialogs.Modals.Count == 0 && CanShowHelp)
        {
            PlayingTickCount += Time.fixedDeltaTime;
            LastHelpTickCount += Time.fixedDeltaTime;
        }
        if (Board.board.isPlaying() && CanShowHelp)
        {
            CheckHelp();

            // The bonus countdown runs only while help is on, the UI isn't blocked and no dialog
            // is open. For example, with TemBonusPowerUp set to 3, the dialog opens after 3
            // seconds of such unblocked play.
            if (Main.main.Player.SaveData.ShowHelp
                && TemBonusPowerUp > 0
                && Main.main.BlockedUITickCount <= 0
                && Dialogs.Modals.Count == 0
                )
            {
                TemBonusPowerUp -= Time.fixedDeltaTime;
                // Fires only on the tick the countdown drops below zero. After that the value
                // stays negative, the outer condition fails, and counting stops; the saved tag
                // keeps the dialog from opening again on later levels.
                if(TemBonusPowerUp < 0
                    && !Main.main.Player.SaveData.Help.Contains("Bonus_PoweUp"))
                {
                    Main.main.Player.SaveData.Help.Add("Bonus_PoweUp");
                    Dialogs.ShowDialog((Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? formHelpBonusPowerUpCasual : formHelpBonusPowerUpExpert));
                }
            }
        }

        // Subtracts coins that are still animating toward the bag, so the label shows only coins
        // that have arrived. For example, 120 saved with 15.7 in flight gives (int)15.7 = 15 and
        // shows 105.
        labelCoin.text = (Main.main.Player.SaveData.Coin - ((int)Board.board.Statistics.CoinsAnimating)).ToString();
        labelScore.SetValue(Board.board.Statistics.Score);

        // The end checks run only after the intro has finished, while no dialog is open and while
        // the board reports bsPlaying.
        if (Playing && Dialogs.Modals.Count == 0 && Board.board.Status == BoardStatus.bsPlaying)
        {
            // Waits until more than one second has passed since the last movement and the last
            // spawn, so cascades and refills settle before the board is judged stuck.
            if (!Board.board.HasMovementsAvailable()
                && Board.board.LastMovementTickCount > 1f
                && Board.board.LastSpawnTickCount > 1f
                )
            {
                Playing = false;
                Dialogs.ShowDialog(formNoMovesLeft);
            }

            // Uses the same one-second settle window as the no-moves check, so a match made just
            // before time runs out can finish resolving before Time Over opens.
            if (!Board.board.HasTimeLeft()
                && Board.board.LastMovementTickCount > 1f
                && Board.board.LastSpawnTickCount > 1f
                )
            {
                Playing = false;
                Dialogs.ShowDialog(formTimeOver);
            }
        }
    }

    /// <summary>
    /// Builds the level-start banner. The text scales in from 0.5 s to 1.5 s, the glow fades to 0.4
    /// alpha from 0.5 s to 0.8 s, then pulses between 0.4 and 0.2 each second, rotates 180° every
    /// 2.5 s and pulses its scale. Both fade out from 2.5 s to 3.5 s.
    /// </summary>
    public void Start()
    {

        labelLevel.SetText(Main.main.Player.SaveData.Level.ToString());
        // The localized "levelstart" entry is used as a format string, with the level number
        // filling its first placeholder.
        LevelStartText.text = string.Format(LocalizationManager.GetTranslation("levelstart"), Main.main.Player.SaveData.Level);


        CanShowHelp = false;
        LevelStartText.gameObject.SetActive(true);
        LevelStartImage.gameObject.SetActive(true);

        // Keeps the image's RGB and sets alpha to 0, so the glow starts invisible and the ToAlpha
        // tweens below change only its opacity.
        LevelStartImage.color = new Color(LevelStartImage.color.r, LevelStartImage.color.g, LevelStartImage.color.b, 0);
        LevelStartText.transform.localScale = new Vector3(0, 0, 1);
        LevelStartText.transform.DOScale(Vector3.one, 1f).SetDelay(0.5f).SetEase(Ease.OutBack);
        // The looping glow tweens are stored in variables because they never finish on their own;
        // the fade-out's OnComplete must kill them by reference.
        var GlowRotate = LevelStartImage.transform.DOLocalRotate(new Vector3(0, 0, 180f), 2.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetRelative().SetEase(Ease.Linear);
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.4f, 0.3f).SetDelay(0.5f);
        var GlowAlpha = DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.2f, 1f).SetDelay(0.8f).SetLoops(-1, LoopType.Yoyo);
        var GlowScale = LevelStartImage.transform.DOScale(Vector3.one * 0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        // Blocks the UI for 3.5 s, the same moment the last intro tween (2.5 s delay plus 1 s)
        // completes, so input opens as the banner disappears.
        Main.main.SetBlockedUITickCount(3.5f);
        

        LevelStartText.transform.DOScale(new Vector3(0,0,1), 1f).SetDelay(2.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            LevelStartText.gameObject.SetActive(false);
        });

        // The end of this fade is the single point where play begins: the looping tweens are
        // killed, the image is hidden, and Playing and CanShowHelp turn on together.
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0f, 1f).SetDelay(2.5f).OnComplete(() =>
        {
            GlowRotate.Kill();
            GlowAlpha.Kill();
            GlowScale.Kill();
            LevelStartImage.gameObject.SetActive(false);
            Playing = true;
            CanShowHelp = true;
        });

        // Calls FixedUpdate once by hand so the coin and score labels are filled before the first
        // physics tick. CanShowHelp and Playing are already false here, so only the label lines
        // take effect.
        FixedUpdate();
        Main.main.FadeOutBlack(null);
    }
    public void Hide()
    {
    }
    /// <summary>
    /// Showing the interface only fades the board in; Hide does nothing.
    /// </summary>
    public void Show()
    {
        FadeIn();
    }

    private void FadeIn()
    {
        Board.board.FadeIn();
    }

    /// <summary>
    /// Fades the board out and then reloads the "level" scene. BackToMap and Map below both load
    /// "map" and do nothing else.
    /// </summary>
    public void RestartLevel()
    {
        Board.board.FadeOut();
        LoadingScreen.LoadLevel("level");
    }
    public void BackToMap()
    {
        LoadingScreen.LoadLevel("map");
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu);
    }
    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }
    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }
    public void Map()
    {
        LoadingScreen.LoadLevel("map");
    }
    public void MainMenu()
    {
        LoadingScreen.LoadLevel("mainmenu");
    }

    /// <summary>
    /// Each physics tick while the board is playing and CanShowHelp is set, either unlocks tutorial
    /// power-ups without showing anything (help off) or shows at most one tutorial step (help on).
    /// The return after a step keeps later branches from stacking a second one in the same tick.
    /// </summary>
    void CheckHelp()
    {
        // With help turned off, each power-up is still unlocked on the level where its tutorial
        // would run. Because NeedShowHelp saves the tag, turning help on later won't replay that
        // power-up's tutorial.
        if (!Main.main.Player.SaveData.ShowHelp)
        {
            if (NeedShowHelp(3, "help_dagger"))
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Dagger).Unlock();

            if (NeedShowHelp(7, "help_shears"))
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Shears).Unlock();

            if (NeedShowHelp(12, "help_hammer"))
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Hammer).Unlock();

            if (NeedShowHelp(16, "help_whirlwind"))
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlock();

            if (NeedShowHelp(20, "help_dreamcatcher"))
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Dreamcatcher).Unlock();

            if (NeedShowHelp(25, "help_blackhole"))
                Main.main.Player.GetPowerUpSave(LevelPowerUps.BlackHole).Unlock();
        }


        // Steps show only with help on, the board playing, no dialog open and more than 2 seconds
        // since the last step.
        if (Main.main.Player.SaveData.ShowHelp
            && Board.board.isPlaying()
            && Main.main.Player.SaveData.ShowHelp
            && Dialogs.Modals.Count == 0
            && LastHelpTickCount > 2) 
        {
            // Level 1 runs before the PlayingTickCount guard below, so its first step can show as
            // soon as the intro ends.
            if (Main.main.Player.SaveData.Level == 1)
            {
                // The only call with FirstHelp true, which changes the help form's buttons and
                // animates its skip control. It has no onComplete; the board's swap-mode flag is
                // set and the move hint is turned off.
                if (CheckNeedShowHelp(2, new string[] { "help_swapmode" }, 145, 200, null, true))
                {
                    Board.board.ShowingHelpSwapMode = true;
                    Board.board.ShowHint(false);
                    return;
                }

                // Moves every Grass token and all its children to the UIGlobal layer while the
                // popup is open. The onComplete callback puts the same tokens back on Board, so
                // the two loops must select tokens the same way.
                if (CheckNeedShowHelp(2, new string[] { "help_bush" }, 0, 120, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Grass)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Grass)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }

                // The taskbar step waits until the player has made at least 5 moves on level 1.
                if (Board.board.Statistics.Movements >= 5)
                    if (CheckNeedShowHelp(2, new string[] { "help_taskbar" }, 0, 0, () =>
                    {
                        HideHelpMask();
                        HideArrowHelp();
                    }))
                    {
                        ShowHelpMask(new Vector2(-552f, -204f), new Vector2(400f, 400f));
                        ShowArrowHelp(new Vector3(-560, -40, 0), new Vector2(0, 50), new Vector3(0, 0, 270));
                    }
            }

            // On every level after 1, no step shows until one second of modal-free play has
            // passed.
            if (PlayingTickCount < 1)
                return;

            // The branches below are tried in order and each CheckNeedShowHelp saves its tag, so
            // at most one step shows per pass. In challenge mode, once help_moves is saved, both
            // timed branches fail and the help_stars branch runs after 5 moves. In timed mode,
            // once help_time is saved, the help_stars_time branch runs instead.
            if (Main.main.Player.SaveData.Level == 2)
            {
                if(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge
                    && CheckNeedShowHelp(2, new string[] { "help_moves" }, 0, 0, () =>
                    {
                        HideHelpMask();
                        HideArrowHelp();
                    }))
                {
                    ShowHelpMask(new Vector2(-560, -35), new Vector2(250f, 250f));
                    ShowArrowHelp(new Vector3(-566, 100, 0), new Vector2(0, 50), new Vector3(0, 0, 270));
                }
                else
                if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed
                    && CheckNeedShowHelp(2, new string[] { "help_time" }, 0, 0, () =>
                    {
                        HideHelpMask();
                        HideArrowHelp();
                    }))
                {
                    ShowHelpMask(new Vector2(-560, -35), new Vector2(250f, 250f));
                    ShowArrowHelp(new Vector3(-566, 100, 0), new Vector2(0, 50), new Vector3(0, 0, 270));
                }
                else
                if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
                {
                    if (Board.board.Statistics.Movements >= 5 && CheckNeedShowHelp(2, new string[] { "help_stars_time" }, 0, 0, () =>
                    {
                        LevelScore.instance.HideHint();
                        HideHelpMask();
                        HideArrowHelp();
                    }))
                    {
                        LevelScore.instance.ShowHint();
                        ShowHelpMask(new Vector2(200f, 363f), new Vector2(450f, 250f));
                        ShowArrowHelp(new Vector3(175, 260, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                    }
                }
                else
                if (Board.board.Statistics.Movements >= 5 
                    && CheckNeedShowHelp(2, new string[] { "help_stars" }, 0, 0, () =>
                {
                    LevelScore.instance.HideHint();
                    HideHelpMask();
                    HideArrowHelp();
                }))
                {
                    LevelScore.instance.ShowHint();
                    ShowHelpMask(new Vector2(200f, 363f), new Vector2(450f, 250f));
                    ShowArrowHelp(new Vector3(175, 260, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                }
            }

            // Level 3 first shows the rune step. It reaches the dagger step only after the rune
            // tag is saved, and at least 2 more seconds must pass before that.
            if (Main.main.Player.SaveData.Level == 3)
            {
                if (CheckNeedShowHelp(2, new string[] { "help_rune" }, 0, -40, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Rune)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Rune)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }
                else if (CheckNeedShowHelp(2, new string[] { "help_dagger" }, -95, 180, () =>
                   {
                       HideHelpMask();
                       HideArrowHelp();
                   }))
                {
                    // The dagger is unlocked and its button turned on before the mask is placed,
                    // so the highlighted slot holds a live button.
                    Main.main.Player.GetPowerUpSave(LevelPowerUps.Dagger).Unlock();
                    LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Dagger).gameObject.SetActive(true);
                    ShowHelpMask(new Vector2(-500f, 112f), new Vector2(250f, 250f));
                    ShowArrowHelp(new Vector3(-500, -15, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                }
            }
            else if (Board.board.Objectives.GoldTile.QtdeCompleted > 0 
                && Main.main.Player.SaveData.Level == 4
                && CheckNeedShowHelp(2, new string[] { "help_goldentile" }, -245f, -250f, () =>
                   {
                       // On close, walks the whole Tabs grid from its lower to upper bound in both
                       // dimensions. Every tab with GoldTile of 0 or more gets its "SpriteGold"
                       // child put back on Board; only that child object changes, not its
                       // descendants.
                       var tabs = Board.board.Tabs;
                       int lastColuna = tabs.GetUpperBound(0);
                       int lastLinha = tabs.GetUpperBound(1);
                       for (int i = tabs.GetLowerBound(0); i <= lastColuna; i++)
                       {
                           for (int j = tabs.GetLowerBound(1); j <= lastLinha; j++)
                           {
                               BoardTab boardTab = tabs[i, j];
                               if (boardTab.GoldTile >= 0)
                               {
                                   boardTab.transform.Find("SpriteGold").gameObject.layer = LayerMask.NameToLayer("Board");
                               }
                           }
                       }
                       HideHelpMask();
                       HideArrowHelp();
                   }))
            {
                // Mirror of the close callback: the same tabs' "SpriteGold" children move to
                // UIGlobal while the step is open.
                var tabs = Board.board.Tabs;
                int lastColuna = tabs.GetUpperBound(0);
                int lastLinha = tabs.GetUpperBound(1);
                for (int i = tabs.GetLowerBound(0); i <= lastColuna; i++)
                {
                    for (int j = tabs.GetLowerBound(1); j <= lastLinha; j++)
                    {
                        BoardTab boardTab = tabs[i, j];
                        if (boardTab.GoldTile >= 0)
                        {
                            boardTab.transform.Find("SpriteGold").gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
                ShowHelpMask(new Vector2(0f, 612), new Vector2(350f, 250f));
                ShowArrowHelp(new Vector3(-10, 500, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                return;
            }
            else if (Main.main.Player.SaveData.Level == 5
                && CheckNeedShowHelp(2, new string[] { "help_upgrade" }, -95, 180, () =>
                   {
                       HideHelpMask();
                       HideArrowHelp();
                   }))
            {
                // Uses a smaller 100x100 mask than the 250x250 power-up slots, aimed at a single
                // control.
                ShowHelpMask(new Vector2(-452f, 93f), new Vector2(100f, 100f));
                ShowArrowHelp(new Vector3(-450, -15, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                return;
            }
            else if (Main.main.Player.SaveData.Level == 6)
            {
                if(CheckNeedShowHelp(2, new string[] { "help_vine" }, 0,250, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        // Vines are matched by PresoPattern equal to Liana rather than by token
                        // type, so only tokens held by that obstacle are moved between layers.
                        if (token.PresoPattern == TabObstacle.Liana)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.PresoPattern == TabObstacle.Liana)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }
            }
            else if (Main.main.Player.SaveData.Level == 7
                && CheckNeedShowHelp(2, new string[] { "help_shears" }, -95, 180,
                    () =>
            {
                HideHelpMask();
                HideArrowHelp();
            }))
            {
                // Same unlock-then-show order as the dagger, for the next slot in the bar; the
                // mask and arrow x positions shift from -500 to -375.
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Shears).Unlock();
                LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Shears).gameObject.SetActive(true);
                ShowHelpMask(new Vector2(-375f, 112f), new Vector2(250f, 250f));
                ShowArrowHelp(new Vector3(-375, -15, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
            }

            else if (Main.main.Player.SaveData.Level == 11)
            {
                if(CheckNeedShowHelp(2, new string[] { "help_rock" }, -345, 200, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Rock)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Rock)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }
            }
            else if (Main.main.Player.SaveData.Level == 12
                && CheckNeedShowHelp(2, new string[] { "help_hammer" }, -95, 180,
                    () =>
                   {
                       HideHelpMask();
                       HideArrowHelp();
                   }))
            {
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Hammer).Unlock();
                LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Hammer).gameObject.SetActive(true);
                ShowHelpMask(new Vector2(-500f, -18f), new Vector2(250f, 250f));
                // The arrow here and on later power-up steps uses z = -1, unlike the earlier
                // steps' z = 0.
                ShowArrowHelp(new Vector3(-500, -115, -1), new Vector2(0, -50), new Vector3(0, 0, 90));
            }
            else if (Main.main.Player.SaveData.Level == 16
                && CheckNeedShowHelp(2, new string[] { "help_whirlwind" }, -95, 180,
                   () =>
                   {
                       HideHelpMask();
                       HideArrowHelp();
                   }))
            {
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlock();
                LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Whirlwind).gameObject.SetActive(true);
                ShowHelpMask(new Vector2(-375f, -18f), new Vector2(250f, 250f));
                ShowArrowHelp(new Vector3(-375, -115, -1), new Vector2(0, -50), new Vector3(0, 0, 90));
            }
            else if (Main.main.Player.SaveData.Level == 19)
            {
                if(CheckNeedShowHelp(2, new string[] { "help_skull" }, 0, 220, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        // The help_skull step highlights tokens of type Imp.
                        if (token.Info.TipoToken == TipoToken.Imp)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Imp)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }
            }
            else if (Main.main.Player.SaveData.Level == 20
                && CheckNeedShowHelp(2, new string[] { "help_dreamcatcher" }, -95, 60, () =>
                   {
                       HideHelpMask();
                       HideArrowHelp();
                   }))
            {
                Main.main.Player.GetPowerUpSave(LevelPowerUps.Dreamcatcher).Unlock();
                LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Dreamcatcher).gameObject.SetActive(true);
                ShowHelpMask(new Vector2(-500f, 8f), new Vector2(250f, 250f));
                ShowArrowHelp(new Vector3(-500, -100, -1), new Vector2(0, -50), new Vector3(0, 0, 90));
            }
            else if (Main.main.Player.SaveData.Level == 25
                && CheckNeedShowHelp(2, new string[] { "help_blackhole" }, -95, 60, () =>
                {
                    HideHelpMask();
                    HideArrowHelp();
                }))
            {
                Main.main.Player.GetPowerUpSave(LevelPowerUps.BlackHole).Unlock();
                LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.BlackHole).gameObject.SetActive(true);
                ShowHelpMask(new Vector2(-375f, 8f), new Vector2(250f, 250f));
                ShowArrowHelp(new Vector3(-375, -100, -1), new Vector2(0, -50), new Vector3(0, 0, 90));
            }
            else if (Main.main.Player.SaveData.Level == 26)
            {
                if(CheckNeedShowHelp(2, new string[] { "help_thorn" }, 0, 50, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        // Either thorn obstacle value selects the token, and the close callback
                        // uses the same two values so every highlighted token is restored.
                        if (token.PresoPattern == TabObstacle.Thorn1
                            || token.PresoPattern == TabObstacle.Thorn2)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.PresoPattern == TabObstacle.Thorn1
                            || token.PresoPattern == TabObstacle.Thorn2)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }
            }
            else if (Main.main.Player.SaveData.Level == 32)
            {
                if (CheckNeedShowHelp(2, new string[] { "help_metal" }, -395, 200, () =>
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Metal)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (var token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Metal)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            var allChildren = token.transform.GetComponentsInChildren<Transform>();
                            foreach (var child in allChildren)
                            {
                                child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only once per tag, and only on the given level. It saves the tag before
    /// returning, so a second call, or a later CheckNeedShowHelp with the same tag, sees it as
    /// already done.
    /// </summary>
    public bool NeedShowHelp(int Level, string Tag)
    {
        if (Main.main.Player.SaveData.Level == Level
            && !Main.main.Player.SaveData.Help.Contains(Tag))
        {
            Main.main.Player.SaveData.Help.Add(Tag);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the help form for Tags[0] the first time that tag is seen and saves the tag before
    /// showing, so the step never opens twice. Only the first tag is checked and saved; the whole
    /// array, Char, X, Y and onComplete go to formHelp.Show. Resetting LastHelpTickCount to 0
    /// starts the 2-second gap before the next step.
    /// </summary>
    public bool CheckNeedShowHelp(int Char, string[] Tags, float X, float Y, Action onComplete, bool FirstHelp = false)
    {
        if (!Main.main.Player.SaveData.Help.Contains(Tags[0]))
        {
            Main.main.Player.SaveData.Help.Add(Tags[0]);

            // ShowHelp's active state is written twice and the second write wins, so it ends
            // active exactly when FirstHelp is true. The Button on the form is enabled only when
            // FirstHelp is false.
            formHelp.ShowHelp.gameObject.SetActive(!FirstHelp);
            formHelp.GetComponent<Button>().enabled = !FirstHelp;

            formHelp.ShowHelp.gameObject.SetActive(FirstHelp);
            formHelp.formSkip.gameObject.SetActive(FirstHelp);
            if (FirstHelp)
            {
                // For the first step, the skip control snaps to y = -197 and, after 1 s, slides
                // over 2 s to y = -344 with an OutBack ease.
                formHelp.formSkip.anchoredPosition = new Vector2(0, -197f);
                formHelp.formSkip.DOAnchorPos(new Vector2(0, -344f), 2f).SetEase(Ease.OutBack).SetDelay(1f);
            }

            formHelp.Show(Char, Tags, X, Y, onComplete);

            LastHelpTickCount = 0;
            return true;
        }

        return false;
    }


    /// <summary>
    /// Turns masking off and moves the mask to y = -2000, where it covers nothing right away, then
    /// deactivates it after 0.5 s. SetActive(true) first ensures it is active before those changes.
    /// </summary>
    void HideHelpMask()
    {
        HelpMask.gameObject.SetActive(true);
        HelpMask.transform.position = new Vector3(0, -2000f, 0);
        HelpMask.GetComponent<ToJ.Mask>().isMaskingEnabled = false;
        DOVirtual.DelayedCall(0.5f, () =>
        {
            HelpMask.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Position and size are in the parent canvas's anchored units. Masking is switched back on
    /// here because HideHelpMask switched it off.
    /// </summary>
    public void ShowHelpMask(Vector2 _Pos, Vector2 _Size)
    {
        HelpMask.gameObject.SetActive(true);
        HelpMask.anchoredPosition = _Pos;
        HelpMask.sizeDelta = _Size;
        HelpMask.GetComponent<ToJ.Mask>().isMaskingEnabled = true;
    }

    void ShowArrowHelp(Vector3 _Pos, Vector2 _OffSet, Vector3 _Rotation)
    {
        ArrowHelp.Show(_Pos, _OffSet, _Rotation);
    }

    /// <summary>
    /// Shrinks the arrow to zero over 0.1 s and deactivates it only when the tween completes, so it
    /// stays active but invisible for that short time.
    /// </summary>
    void HideArrowHelp()
    {
        ArrowHelp.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        { ArrowHelp.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Hands the tutorial request to Main.ShowTutorial and does nothing else.
    /// </summary>
    public void Tutorial()
    {
        Main.main.ShowTutorial();
    }
}
