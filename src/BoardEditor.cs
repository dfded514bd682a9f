/*
 * Drives the level-editing screen. Each frame, Update reads the mouse and paints or erases the
 * focused board tab according to the active tool. Each physics step, FixedUpdate recounts the
 * visible tabs and their contents into the board's info and copies every value into the labels. UI
 * buttons call the public methods to pick a tool, step limits, star thresholds and backgrounds,
 * choose the available tokens, and save, browse or play a level. All edits go to the shared
 * Board.board. An Info.Level of -1 marks a board that has never been saved, and it sends Save,
 * Play and browsing to the Save As dialog. Saving records the level number in the player's save
 * data, and NextLevel, PriorLevel and Play then use that number.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class BoardEditor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. EditorNew, SetAvailableTokens and SaveOk reach UpdateBoardObjectives through
    /// it, but only once it exists.
    /// </summary>
    public static BoardEditor instance;

    /// <summary>
    /// Set to true only at the end of Start, after a level has been loaded or a new board created.
    /// Nothing in this class clears it.
    /// </summary>
    public static bool Running;
    /// <summary>
    /// SetOperation chooses it from the pressed button's name. Update's mouse handlers switch on it
    /// to decide what a click does to a tab.
    /// </summary>
    public EditorOperation ActiveOperation;
    public Board Board;
    /// <summary>
    /// SetOperation raises it so the click that picked a tool is not also painted onto a tab.
    /// Update clears it at the end of every pass.
    /// </summary>
    public bool IgnoreClick = false;
    /// <summary>
    /// The tab already handled during the current mouse press. Update skips a tab equal to it and
    /// resets it to null when no button is held, so each tab is edited once per press.
    /// </summary>
    public BoardTab LastTabEdited;
    public BoardTab LastTabFocused;

    /// <summary>
    /// The dialogs that Load and SaveAs open.
    /// </summary>
    public Dialog formLoad, formSave;

    public Toggle cbAutoCalculate;
    public Toggle cbAutoCalculateTime;

    [Header("Editor")]
    public RectTransform PanelStarsMoves, PanelStarsTime;
    public TextMeshProUGUI labelStarMoves, labelStarTime;

    [Header("Runtime")]
    public TextMeshProUGUI labelLevelSaved;
    public TextMeshProUGUI labelLevelName, labelLevelCasualExpert;
    public TextMeshProUGUI labelBackground;
    public TextMeshProUGUI labelAvailableTokens;
    public TextMeshProUGUI labelSize;
    public TextMeshProUGUI labelLevelItems;
    public TextMeshProUGUI labelMaxLevelItems;
    public TextMeshProUGUI labelMovimentsLimitValue;
    /// <summary>
    /// True while the time limit is being typed. Update then reads digit keys into EditingTimeText,
    /// and FixedUpdate blinks the time label.
    /// </summary>
    public bool EditingTime;
    public TextMeshProUGUI labelTimeLimitValue;
    public TextMeshProUGUI labelLevelGold;
    public TextMeshProUGUI labelLevelMetal, labelLevelLiana;
    public TextMeshProUGUI labelLevelRock, labelLevelThorn, labelLevelGrass;
    public TextMeshProUGUI labelImp;

    public TextMeshProUGUI label1Star, label2Star, label3Star;
    public TextMeshProUGUI label1StarTime, label2StarTime, label3StarTime;

    public GameObject btNew, btNext, btPrior, btSave;
    public BoardEditorLevelTokens LevelTokens;
    public GameObject AvailableTokens;
    /// <summary>
    /// The digits typed so far during time entry. EditTime and Return reset it.
    /// </summary>
    public string EditingTimeText = "";
    /// <summary>
    /// The sprite passed to SpawnToken by the LevelItem tool, so painted runes use whichever item
    /// was last chosen.
    /// </summary>
    public Sprite ActiveLevelItem;

    /// <summary>
    /// Makes sure a levels folder exists under the save folder before any save or load runs. Also
    /// hides the saved banner until SaveOk shows it.
    /// </summary>
    public void Awake()
    {
        instance = this;
        if (!Directory.Exists(Path.Combine(Main.main.SaveFolder, @"levels/")))
        {
            Directory.CreateDirectory(Path.Combine(Main.main.SaveFolder, @"levels/"));
        }

        labelLevelSaved.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the first board. It sets the tab size, starts the token panel rotated away, and
    /// rebuilds the available-token list from the toggles. It then tries to load the player's
    /// current level at the stored difficulty.
    /// </summary>
    private void Start()
    {
        Board.Info.TabWidth = 100;
        Board.Info.TabHeight = 100;
        AvailableTokens.transform.eulerAngles = new Vector3(0, -90, 0);
        SetAvailableTokens();

        Board.NewBoard();
        // A level of -1 means the last board was never saved, so browsing starts from level 1
        // instead.
        if (Main.main.Player.SaveData.Level == -1)
        {
            Main.main.Player.SaveData.Level = 1;
        }

        // When no saved level loads, a blank 12 by 12 board is made instead.
        if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, Main.main.Player.SaveData.Difficulty == Difficulty.Expert))
        {
            EditorNew();
        }

        Running = true;
    }

    /// <summary>
    /// Runs every physics step, so the counters and labels follow the board without the edit code
    /// having to refresh them.
    /// </summary>
    private void FixedUpdate()
    {
        labelBackground.text = Board.board.Info.Background.ToString();
        labelMovimentsLimitValue.text = Board.board.Info.MovementsLimit.ToString();
        labelTimeLimitValue.text = Board.board.Info.TimeLimit.ToString();
        labelMaxLevelItems.text = Board.board.Info.MaxLevelItems.ToString();

        // Outside time entry the label is plain orange. While typing, it is opaque white on even
        // whole seconds and fully transparent on odd ones, giving a one-second blink.
        if (EditingTime == false)
        {
            labelTimeLimitValue.color = new Color32(255, 142, 0, 255);
        }
        else
        {
            labelTimeLimitValue.color = ((int)Time.time % 2 == 0) ? new Color32(255, 255, 255, 255) : new Color32(255, 255, 255, 0);
        }

        // The checkboxes are forced to match the board's flags on every step, so loading a level
        // or pressing a star button updates them too.
        cbAutoCalculate.isOn = Board.board.Info.AutoCalculateScore;
        cbAutoCalculateTime.isOn = Board.board.Info.AutoCalculateScoreTime;
        
        var minx = -1;
        var miny = -1;
        var maxx = -1;
        var maxy = -1;
        // All totals are reset and recounted from scratch on every step, so removing an item from
        // the board lowers its count at once.
        Board.board.Info.TotalGold = 0;
        Board.board.Info.TotalMetal = 0;
        Board.board.Info.TotalLiana = 0;
        Board.board.Info.TotalGrass = 0;
        Board.board.Info.TotalSkull = 0;
        Board.board.Info.TotalThorn = 0;
        Board.board.Info.TotalRock = 0;
        Board.board.Info.TotalLevelItems = 0;

        var totaltabs = 0;
        // The first index runs below TotalColunas - 1 and the second below TotalLinhas - 1, which
        // is the same range EditorNew makes visible. Only visible tabs are counted, so a fresh 12
        // by 12 board gives 11 by 11 = 121 tiles.
        for (var ix = 0; ix < Board.board.Info.TotalColunas - 1; ix++)
        {
            for (var iy = 0; iy < Board.board.Info.TotalLinhas - 1; iy++)
            {
                if (Board.board.Tabs[ix, iy].Visible)
                {
                    // Any tile with a GoldTile value above zero counts once, whatever token it
                    // holds.
                    if (Board.board.Tabs[ix, iy].GoldTile > 0)
                    {
                        Board.board.Info.TotalGold++;
                    }

                    // Liana and thorns are stored as a PresoPattern on an ordinary token, not as a
                    // token type, so they are counted from that field. One tab can add to more
                    // than one total.
                    if (Board.board.Tabs[ix, iy].Token != null && Board.board.Tabs[ix, iy].Token.PresoPattern == TabObstacle.Liana)
                    {
                        Board.board.Info.TotalLiana++;
                    }

                    if (Board.board.Tabs[ix, iy].Token != null && Board.board.Tabs[ix, iy].Token.Info.TipoToken == TipoToken.Grass)
                    {
                        Board.board.Info.TotalGrass++;
                    }


                    if (Board.board.Tabs[ix, iy].Token != null)
                    {
                        if (Board.board.Tabs[ix, iy].Token.PresoPattern == TabObstacle.Thorn1 || Board.board.Tabs[ix, iy].Token.PresoPattern == TabObstacle.Thorn2)
                        {
                            Board.board.Info.TotalThorn++;
                        }
                    }

                    if (Board.board.Tabs[ix, iy].Token != null && Board.board.Tabs[ix, iy].Token.Info.TipoToken == TipoToken.Imp)
                    {
                        Board.board.Info.TotalSkull++;
                    }

                    if (Board.board.Tabs[ix, iy].Token != null && Board.board.Tabs[ix, iy].Token.Info.TipoToken == TipoToken.Rock)
                    {
                        Board.board.Info.TotalRock++;
                    }

                    if (Board.board.Tabs[ix, iy].Token != null && Board.board.Tabs[ix, iy].Token.Info.TipoToken == TipoToken.Metal)
                    {
                        Board.board.Info.TotalMetal++;
                    }

                    totaltabs++;

                    if (minx == -1 || ix < minx) minx = ix;
                    if (miny == -1 || iy < miny) miny = iy;
                    if (maxx == -1 || ix > maxx) maxx = ix;
                    if (maxy == -1 || iy > maxy) maxy = iy;
                }
            }
        }

        // Each rune entry adds both its own Qtde and its item's Qtde. For example, entries of 2+1
        // and 3+0 give 6.
        foreach (var i in EditorRunes.instance.LevelItems)
        {
            Board.board.Info.TotalLevelItems += i.Qtde + i.item.Qtde;
        }

        labelLevelItems.text = "Runes (" + Board.board.Info.TotalLevelItems + ")";
        labelSize.text = totaltabs + " Tiles";
        labelLevelGold.text = Board.board.Info.TotalGold.ToString();
        labelLevelMetal.text = Board.board.Info.TotalMetal.ToString();
        labelLevelLiana.text = Board.board.Info.TotalLiana.ToString();
        labelLevelGrass.text = Board.board.Info.TotalGrass.ToString();
        labelImp.text = Board.board.Info.TotalSkull.ToString();
        labelLevelThorn.text = Board.board.Info.TotalThorn.ToString();
        labelLevelRock.text = Board.board.Info.TotalRock.ToString();

        // Star thresholds are recomputed only after the totals above are refreshed, and only while
        // the matching auto flag is on. The manual star buttons turn that flag off, which stops
        // these calls.
        if (Board.board.Info.AutoCalculateScore)
        {
            Board.board.Info.CalculateScore();
        }

        if (Board.board.Info.AutoCalculateScoreTime)
        {
            Board.board.Info.CalculateScoreTime();
        }
        
        label1Star.text = Board.board.Info.Star1Moves.ToString();
        label2Star.text = Board.board.Info.Star2Moves.ToString();
        label3Star.text = Board.board.Info.Star3Moves.ToString();
        
        label1StarTime.text = Board.board.Info.Star1Time.ToString();
        label2StarTime.text = Board.board.Info.Star2Time.ToString();
        label3StarTime.text = Board.board.Info.Star3Time.ToString();
    }

    /// <summary>
    /// Each frame this handles typed time entry, arrow-key level browsing, the header labels and
    /// mouse painting.
    /// </summary>
    private void Update()
    {
        if (Input.anyKeyDown && EditingTime)
        {
            var digit = -1;
            // Each digit is appended and applied at once, so typing 4 then 5 sets TimeLimit to 4
            // and then to 45. Escape leaves the last applied value in place. If Return is pressed
            // before any digit, TryParse fails and sets TimeLimit to 0.
            if (Int32.TryParse(Input.inputString, out digit))
            {
                EditingTimeText += digit.ToString();
                Int32.TryParse(EditingTimeText, out Board.board.Info.TimeLimit);
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                Int32.TryParse(EditingTimeText, out Board.board.Info.TimeLimit);
                EditingTimeText = "";
                EditingTime = false;
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                EditingTime = false;
            }
        }

        // The arrow keys browse levels even while a time is being typed, and each step saves the
        // current board first.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            PriorLevel();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            NextLevel();
        }

        // Level -1 marks a board that has not been saved yet, and it is shown as New.
        labelLevelName.text = Board.board.Info.Level == -1 ? "New" : Board.board.Info.Level.ToString();
        labelLevelCasualExpert.text = Board.board.Info.Expert ? "EXPERT" : "CASUAL";
        labelLevelCasualExpert.color = Board.board.Info.Expert ? Color.red : Color.white;
        LevelTokens.Update();

        // Painting needs an editable focused tab and no tool-selection click in this pass. The
        // left button applies the tool and the right button removes what the tool places.
        if (!IgnoreClick)
        {
            if (BoardTab.TabFocused && BoardTab.TabFocused.CanBeEdited())
            {
                if (Input.GetMouseButton(0))
                {
                    // Only the first frame on a new tab acts. Dragging therefore paints each tab
                    // once, and holding still does not toggle Gold, NoSpawn or EmptyAtStart every
                    // frame.
                    if (LastTabEdited != BoardTab.TabFocused)
                    {
                        LastTabEdited = BoardTab.TabFocused;
                        switch (ActiveOperation)
                        {
                            // The tab tool clears the tile's gold and removes any token, leaving
                            // an empty visible tile.
                            case EditorOperation.CreateTab:
                                SetLastTabVisible();
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                break;
                            case EditorOperation.Gold:

                                // Gold toggles between 1 and 0. A tile holding any other value is
                                // set to 1.
                                if (LastTabEdited.GoldTile != 1)
                                {
                                    LastTabEdited.GoldTile = 1;
                                }
                                else
                                {
                                    LastTabEdited.GoldTile = 0;
                                }

                                LastTabEdited.Configure();
                                break;
                            case EditorOperation.Metal:
                                // The token tools pass false so gold painted on the tile is kept.
                                // Each tool removes the existing token before spawning its own.
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Metal);
                                break;
                            case EditorOperation.Token:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                                break;
                            // Liana, like the two thorn tools below, spawns an ordinary token and
                            // marks it with a PresoPattern, which FixedUpdate counts.
                            case EditorOperation.Liana:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                                LastTabEdited.Token.PresoPattern = TabObstacle.Liana;
                                break;
                            case EditorOperation.Rock:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Rock);
                                break;
                            case EditorOperation.Grass:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Grass);
                                break;
                            case EditorOperation.OnboardPowerUp1:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp01);
                                break;
                            
                            case EditorOperation.OnboardPowerUp2a:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp02a);
                                break;
                            
                            // Runes and ice clear the tile's gold, unlike the other token tools.
                            // The rune takes ActiveLevelItem as its sprite.
                            case EditorOperation.LevelItem:
                                SetLastTabVisible();
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Rune, ActiveLevelItem);
                                break;
                            
                            case EditorOperation.OnboardPowerUp2b:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp02b);
                                break;
                            
                            case EditorOperation.OnboardPowerUp3:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp03);
                                break;
                            case EditorOperation.Imp:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Imp);
                                break;
                            case EditorOperation.Thorn1:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }
                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                                LastTabEdited.Token.PresoPattern = TabObstacle.Thorn1;
                                break;
                            case EditorOperation.Thorn2:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                                LastTabEdited.Token.PresoPattern = TabObstacle.Thorn2;
                                break;
                            case EditorOperation.Ice:
                                SetLastTabVisible();
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                LastTabEdited.SpawnToken(false, TipoToken.Ice);
                                break;
                            // NoSpawn and EmptyAtStart flip only on visible tabs. Hidden tabs are
                            // left unchanged.
                            case EditorOperation.NoSpawn:
                                if (LastTabEdited.Visible == false) break;
                                LastTabEdited.NoSpawn = !LastTabEdited.NoSpawn;

                                break;
                            case EditorOperation.EmptyAtStart:
                                if (LastTabEdited.Visible == false) break;
                                LastTabEdited.Emptyatstart = !LastTabEdited.Emptyatstart;

                                break;
                        }
                    }

                    // Objectives are rebuilt on every frame a button is held over an editable tab,
                    // even when that tab was already handled.
                    UpdateBoardObjectives();
                }
                else if (Input.GetMouseButton(1))
                {
                    if (LastTabEdited != BoardTab.TabFocused)
                    {
                        LastTabEdited = BoardTab.TabFocused;
                        switch (ActiveOperation)
                        {
                            // With the tab tool, right-click hides the tile, removes its token and
                            // gold, and rebuilds borders. It does all this only when the tile was
                            // visible.
                            case EditorOperation.CreateTab:
                                if (LastTabEdited.Visible == true)
                                {
                                    LastTabEdited.Visible = false;
                                    if (LastTabEdited.Token)
                                    {
                                        LastTabEdited.Token.Despawn();
                                    }

                                    LastTabEdited.GoldTile = 0;
                                    LastTabEdited.Configure();
                                    Board.board.CreateBorders();
                                }

                                break;
                            // These tools only remove the token and keep the tab's gold and
                            // visibility.
                            case EditorOperation.Metal:
                            case EditorOperation.Rock:
                            case EditorOperation.Ice:
                            case EditorOperation.Imp:
                            case EditorOperation.Thorn1:
                            case EditorOperation.Thorn2:
                            case EditorOperation.Grass:
                            case EditorOperation.Token:
                            case EditorOperation.OnboardPowerUp1:
                            case EditorOperation.OnboardPowerUp2a:
                            case EditorOperation.OnboardPowerUp2b:
                            case EditorOperation.OnboardPowerUp3:
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                break;
                            case EditorOperation.LevelItem:
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                break;
                            case EditorOperation.Gold:
                                LastTabEdited.GoldTile = 0;
                                LastTabEdited.Configure();
                                break;
                            // This branch first makes a hidden tab visible, keeping its gold, and
                            // then removes the token.
                            case EditorOperation.Liana:
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn();
                                }

                                break;
                            // Right-click clears these flags instead of toggling them.
                            case EditorOperation.NoSpawn:
                                if (LastTabEdited.Visible == false) break;
                                LastTabEdited.NoSpawn = false;

                                break;
                            case EditorOperation.EmptyAtStart:
                                if (LastTabEdited.Visible == false) break;
                                LastTabEdited.Emptyatstart = false;

                                break;
                        }
                    }

                    UpdateBoardObjectives();
                }
                else
                {
                    // Releasing both buttons forgets the last tab, so the next press on the same
                    // tab acts again.
                    LastTabEdited = null;
                }
            }
        }

        // Cleared here so a tool-selection click blocks painting for only this pass.
        IgnoreClick = false;
    }

    /// <summary>
    /// Rebuilds the five objective slots from the first five available token names, in order. With
    /// three tokens, Token1 to Token3 get those names and Token4 and Token5 get an empty id.
    /// </summary>
    public void UpdateBoardObjectives()
    {
        Board.board.Objectives.Clear();

        Board.board.Objectives.Token1.spriteId = Board.board.Info.AvailableTokens.Count >= 1 ? Board.board.Info.AvailableTokens[0] : "";
        Board.board.Objectives.Token2.spriteId = Board.board.Info.AvailableTokens.Count >= 2 ? Board.board.Info.AvailableTokens[1] : "";
        Board.board.Objectives.Token3.spriteId = Board.board.Info.AvailableTokens.Count >= 3 ? Board.board.Info.AvailableTokens[2] : "";
        Board.board.Objectives.Token4.spriteId = Board.board.Info.AvailableTokens.Count >= 4 ? Board.board.Info.AvailableTokens[3] : "";
        Board.board.Objectives.Token5.spriteId = Board.board.Info.AvailableTokens.Count >= 5 ? Board.board.Info.AvailableTokens[4] : "";
    }

    /// <summary>
    /// Prepares LastTabEdited to hold a new item. It optionally clears the gold and reconfigures
    /// the tab. Borders are rebuilt only when a hidden tab becomes visible, matching the
    /// right-click hide path, which also rebuilds them only on a change.
    /// </summary>
    private void SetLastTabVisible(bool ClearGold = true)
    {
        if (ClearGold)
        {
            LastTabEdited.GoldTile = 0;
        }

        LastTabEdited.Configure();

        if (!LastTabEdited.Visible)
        {
            LastTabEdited.Visible = true;
            Board.board.CreateBorders();
        }
    }

    /// <summary>
    /// Kills every running tween without completing it, so no tween keeps animating editor objects
    /// after this component is disabled.
    /// </summary>
    public void OnDisable()
    {
        DOTween.KillAll(false);
    }

    /// <summary>
    /// Resets to a blank 12 by 12 board with smaller 68-unit tabs. Level -1 marks it unsaved both
    /// on the board and in the player's save data, so Save and Play open Save As. The Next, Save
    /// and New buttons stay hidden until Load or SaveOk shows them again.
    /// </summary>
    public void EditorNew()
    {
        Board.Info.TotalColunas = 12;
        Board.Info.TotalLinhas = 12;
        Board.Info.TabWidth = 68;
        Board.Info.TabHeight = 68;
        btNext.gameObject.SetActive(false);
        btSave.gameObject.SetActive(false);
        btNew.gameObject.SetActive(false);
        Board.NewBoard();
        Board.board.Info.Level = -1;
        Main.main.Player.SaveData.Level = -1;

        // Indices 0 to 10 on each axis are made visible, giving 121 tiles.
        for (int ix = 0; ix < Board.board.Info.TotalColunas - 1; ix++)
        {
            for (int iy = 0; iy < Board.board.Info.TotalLinhas - 1; iy++)
            {
                Board.board.Tabs[ix, iy].Visible = true;
            }
        }

        if (instance)
        {
            instance.UpdateBoardObjectives();
        }
    }

    /// <summary>
    /// Called from a UI event trigger, it maps the pressed button's GameObject name to a tool. A
    /// name not listed leaves the current tool unchanged, and IgnoreClick stops this same click
    /// from painting a tab.
    /// </summary>
    public void SetOperation(BaseEventData _item)
    {
        var item = (PointerEventData) _item;
        if (item.pointerPress.name == "btTab") ActiveOperation = EditorOperation.CreateTab;
        if (item.pointerPress.name == "btGold") ActiveOperation = EditorOperation.Gold;
        if (item.pointerPress.name == "btMetal") ActiveOperation = EditorOperation.Metal;
        if (item.pointerPress.name == "btToken") ActiveOperation = EditorOperation.Token;
        if (item.pointerPress.name == "btLiana") ActiveOperation = EditorOperation.Liana;
        if (item.pointerPress.name == "btRock") ActiveOperation = EditorOperation.Rock;
        if (item.pointerPress.name == "btGrass") ActiveOperation = EditorOperation.Grass;
        if (item.pointerPress.name == "btThorn1") ActiveOperation = EditorOperation.Thorn1;
        if (item.pointerPress.name == "btImp") ActiveOperation = EditorOperation.Imp;
        if (item.pointerPress.name == "btThorn2") ActiveOperation = EditorOperation.Thorn2;
        if (item.pointerPress.name == "btIce") ActiveOperation = EditorOperation.Ice;
        if (item.pointerPress.name == "btNoSpawn") ActiveOperation = EditorOperation.NoSpawn;
        if (item.pointerPress.name == "btEmpty") ActiveOperation = EditorOperation.EmptyAtStart;

        if (item.pointerPress.name == "btPowerUp1") ActiveOperation = EditorOperation.OnboardPowerUp1;
        if (item.pointerPress.name == "btPowerUp2a") ActiveOperation = EditorOperation.OnboardPowerUp2a;
        if (item.pointerPress.name == "btPowerUp2b") ActiveOperation = EditorOperation.OnboardPowerUp2b;
        if (item.pointerPress.name == "btPowerUp3") ActiveOperation = EditorOperation.OnboardPowerUp3;
        IgnoreClick = true;
    }

    /// <summary>
    /// Unity reports the hidden -90 rotation as 270, so exactly that angle means hidden and the
    /// panel swings open to 0. At any other angle, including partway through a tween, the panel
    /// swings back to -90.
    /// </summary>
    public void ShowHideAvailableTokens()
    {
        if (AvailableTokens.transform.eulerAngles.y == 270)
        {
            AvailableTokens.transform.DOLocalRotate(new Vector3(0, 0f, 0), 0.5f).SetEase(Ease.OutBounce);
        }
        else
        {
            AvailableTokens.transform.DOLocalRotate(new Vector3(0, -90f, 0), 0.5f).SetEase(Ease.InBounce);
        }
    }

    /// <summary>
    /// Copies the board's list into the toggles. A toggle is on when its GameObject name appears in
    /// AvailableTokens.
    /// </summary>
    public void LoadAvailableTokens()
    {
        foreach (var toggle in AvailableTokens.GetComponentsInChildren<Toggle>())
        {
            toggle.isOn = Board.board.Info.AvailableTokens.Contains(toggle.name);
        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
    }

    /// <summary>
    /// The reverse of LoadAvailableTokens: it rebuilds the list from the switched-on toggles in
    /// hierarchy order. That order also decides which token fills each objective slot.
    /// </summary>
    public void SetAvailableTokens()
    {
        Board.board.Info.AvailableTokens.Clear();
        foreach (var toggle in AvailableTokens.GetComponentsInChildren<Toggle>())
        {
            if (toggle.isOn)
            {
                Board.board.Info.AvailableTokens.Add(toggle.name);
            }
        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";

        if (instance)
        {
            instance.UpdateBoardObjectives();
        }
    }

    /// <summary>
    /// An unsaved board goes through the Save As dialog, while a numbered one saves straight away.
    /// </summary>
    public void Save()
    {
        UpdateBoardObjectives();
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }

        SaveOk();
    }

    public void SaveAs()
    {
        Dialogs.ShowDialog(formSave, 0, ShowDialogEffect.Fade);
    }

    public void Load()
    {
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btNew.gameObject.SetActive(true);
        Dialogs.ShowDialog(formLoad, 0, ShowDialogEffect.Fade);
    }

    /// <summary>
    /// Writes the board through BoardSaveLoad and records its level as the player's current level,
    /// so Start and browsing continue from there. It then shows the saved banner.
    /// </summary>
    public void SaveOk()
    {
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btNew.gameObject.SetActive(true);
        Main.main.Player.SaveData.Level = Board.board.Info.Level;
        new BoardSaveLoad(Board.board).Save();

        if (instance)
        {
            instance.UpdateBoardObjectives();
        }

        labelLevelSaved.gameObject.SetActive(true);
        labelLevelSaved.text = "Level " + (Board.board.Info.Level) + " Saved! \n" + (Board.board.Info.Expert ? "EXPERT" : "CASUAL");
        // The banner grows from zero to full size in 0.5 s, then after a 1 s delay shrinks back to
        // zero over 0.5 s. It stays active but invisible afterwards.
        labelLevelSaved.transform.localScale = new Vector3(0, 0, 1);
        labelLevelSaved.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        labelLevelSaved.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(1);
    }

    /// <summary>
    /// An unsaved board opens Save As instead. Otherwise it saves first so edits are kept, then
    /// tries the next level in the board's own difficulty. If that level does not load, the counter
    /// is stepped back to the current level.
    /// </summary>
    public void NextLevel()
    {
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }

        SaveOk();
        if (Board.board.Info.Expert)
        {
            Main.main.Player.SaveData.Level++;
            if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, true))
            {
                Main.main.Player.SaveData.Level--;
                return;
            }
        }
        else
        {
            Main.main.Player.SaveData.Level++;
            if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, false))
            {
                Main.main.Player.SaveData.Level--;
                return;
            }
        }
    }

    /// <summary>
    /// Mirror of NextLevel, stepping down. From level 1 it tries level 0, and if that fails to
    /// load, the counter returns to 1.
    /// </summary>
    public void PriorLevel()
    {
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }

        SaveOk();

        if (Board.board.Info.Expert)
        {
            Main.main.Player.SaveData.Level--;
            if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, true))
            {
                Main.main.Player.SaveData.Level++;
                return;
            }
        }
        else
        {
            Main.main.Player.SaveData.Level--;
            if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, false))
            {
                Main.main.Player.SaveData.Level++;
                return;
            }
        }
    }

    /// <summary>
    /// Play-testing needs a saved level, so an unsaved board opens Save As instead. Otherwise the
    /// board is saved, the player's difficulty is set from the board's Expert flag, and the level
    /// scene is loaded.
    /// </summary>
    public void Play()
    {
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }

        SaveOk();
        Main.main.Player.SaveData.Difficulty = Board.board.Info.Expert ? Difficulty.Expert : Difficulty.Casual;
        SceneManager.LoadScene("level");
    }

    /// <summary>
    /// Backgrounds cycle through 1 to 12. Stepping past 12 wraps to 1 and stepping below 1 wraps to
    /// 12, and the board then reloads its background.
    /// </summary>
    public void NextBackground()
    {
        Board.board.Info.Background++;
        if (Board.board.Info.Background > 12)
        {
            Board.board.Info.Background = 1;
        }

        Board.board.LoadBackground();
    }

    public void PriorBackground()
    {
        Board.board.Info.Background--;
        if (Board.board.Info.Background < 1)
        {
            Board.board.Info.Background = 12;
        }

        Board.board.LoadBackground();
    }

    /// <summary>
    /// The step is 100 with LeftAlt, 10 with LeftShift and 1 otherwise. Alt is checked first, so
    /// Alt+Shift gives 100. The matching decrease methods clamp at 0, so 7 minus 10 gives 0.
    /// </summary>
    public void MoreMovimentsLimit()
    {
        Board.board.Info.MovementsLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void LessMoviments()
    {
        Board.board.Info.MovementsLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.MovementsLimit < 0) Board.board.Info.MovementsLimit = 0;
    }

    public void MoreTime()
    {
        Board.board.Info.TimeLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void LessTime()
    {
        Board.board.Info.TimeLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.TimeLimit < 0) Board.board.Info.TimeLimit = 0;
    }

    public void MoreLevelGold()
    {
        Board.board.Info.LevelGold += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void LessLevelGold()
    {
        Board.board.Info.LevelGold -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.LevelGold < 0) Board.board.Info.LevelGold = 0;
    }

    /// <summary>
    /// Switches every toggle off, then switches on the first five after sorting them by fresh
    /// GUIDs, which gives a random pick. The panel must hold at least five toggles.
    /// </summary>
    public void ShuffleTokens()
    {
        Board.board.Info.AvailableTokens.Clear();
        var toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        foreach (var toggle in toggles)
        {
            toggle.isOn = false;
        }

        var allToggles = toggles.OrderBy((n) => Guid.NewGuid()).ToArray();
        for (int iy = 0; iy < 5; iy++)
        {
            allToggles[iy].isOn = true;
            Board.board.Info.AvailableTokens.Add(allToggles[iy].name);
        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
        UpdateBoardObjectives();
    }

    /// <summary>
    /// These store the flags that FixedUpdate reads to decide whether to recompute the star
    /// thresholds.
    /// </summary>
    public void AutoCalculateScore(bool _value)
    {
        Board.board.Info.AutoCalculateScore = _value;
    }

    public void AutoCalculateScoreTime(bool _value)
    {
        Board.board.Info.AutoCalculateScoreTime = _value;
    }

    /// <summary>
    /// A manual star edit turns auto-calculation off, so FixedUpdate stops calling CalculateScore.
    /// The step is 100 with LeftControl, 10 with LeftShift, 1000 with LeftAlt and 1 otherwise,
    /// checked in that order, so Control+Alt gives 100.
    /// </summary>
    public void Plus1Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star1Moves += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Plus2Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star2Moves += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Plus3Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star3Moves += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Minus1Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star1Moves -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Minus2Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star2Moves -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Minus3Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star3Moves -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }
    
    /// <summary>
    /// Steps the same way as the move thresholds, but turns off AutoCalculateScoreTime, which stops
    /// the CalculateScoreTime call in FixedUpdate.
    /// </summary>
    public void Plus1StarTime()
    {
        Board.board.Info.AutoCalculateScoreTime = false;
        Board.board.Info.Star1Time += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Plus2StarTime()
    {
        Board.board.Info.AutoCalculateScoreTime = false;
        Board.board.Info.Star2Time += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Plus3StarTime()
    {
        Board.board.Info.AutoCalculateScoreTime = false;
        Board.board.Info.Star3Time += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Minus1StarTime()
    {
        Board.board.Info.AutoCalculateScoreTime = false;
        Board.board.Info.Star1Time -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Minus2StarTime()
    {
        Board.board.Info.AutoCalculateScoreTime = false;
        Board.board.Info.Star2Time -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    public void Minus3StarTime()
    {
        Board.board.Info.AutoCalculateScoreTime = false;
        Board.board.Info.Star3Time -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 1;
    }

    /// <summary>
    /// The rune limit drops by one per call and is clamped so it never goes below 0.
    /// </summary>
    public void LessRunes()
    {
        Board.board.Info.MaxLevelItems--;
        if (Board.board.Info.MaxLevelItems < 0) Board.board.Info.MaxLevelItems = 0;
    }

    public void MoreRunes()
    {
        Board.board.Info.MaxLevelItems++;
        if (Board.board.Info.MaxLevelItems < 0) Board.board.Info.MaxLevelItems = 0;
    }

    /// <summary>
    /// Starts typed time entry with an empty buffer. Update collects digits until Return or Escape.
    /// </summary>
    public void EditTime()
    {
        EditingTime = true;
        EditingTimeText = "";
    }

    /// <summary>
    /// Squashes the panel's width to zero over 0.2 s, and the button label reads Show again.
    /// </summary>
    public void HideStarsMoves()
    {
        labelStarMoves.text = "Show";
        PanelStarsMoves.transform.DOScale(new Vector3(0, 1, 1), 0.2f).SetEase(Ease.InBack);
    }
    
    /// <summary>
    /// The button label doubles as state: Hide means the panel is open, so a second press closes
    /// it. Otherwise the panel scales back to full size over 0.2 s.
    /// </summary>
    public void ShowStarsMoves()
    {
        if (labelStarMoves.text == "Hide")
        {
            HideStarsMoves();
            return;
        }
        labelStarMoves.text = "Hide";
        PanelStarsMoves.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
    }
    
    public void HideStarsTime()
    {
        labelStarTime.text = "Show";
        PanelStarsTime.transform.DOScale(new Vector3(0, 1, 1), 0.2f).SetEase(Ease.InBack);
    }
    
    /// <summary>
    /// The same toggle for the time star panel, using labelStarTime as its state.
    /// </summary>
    public void ShowStarsTime()
    {
        if (labelStarTime.text == "Hide")
        {
            HideStarsTime();
            return;
        }
        labelStarTime.text = "Hide";
        PanelStarsTime.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
    }

}
