/*
 * Drives one power-up slot on the level's power-up bar: it turns the saved token count into a fill
 * gauge, shows the level numeral and upgrade button, and once the gauge is full lets the player
 * use the power-up. Update recomputes the fill from PowerUpSave every frame, tweens the gauge, and
 * toggles the ready state with its looping glow and pulse tweens. Whirlwind fires on a press and
 * shuffles the board once it is idle. Every other kind is dragged onto the board, and on release a
 * coroutine works through LevelPowerUpBar.instance.TokensAfetados. Each coroutine zeroes the
 * tokens, which takes the slot out of its ready state on the next Update, and ends with
 * BackToStartPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vexe.Runtime.Extensions;
using Random = UnityEngine.Random;

public class LevelPowerUp : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler,
    IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Looping glow-alpha tween started on becoming ready; killed every frame while the slot is not
    /// full.
    /// </summary>
    public Tweener ActiveTween;
    public Tweener ActiveTween2;
    public Tweener ActiveTween3;

    /// <summary>
    /// True while a gauge size tween runs, so a fill change waits for it to finish before the next
    /// tween starts from the latest value.
    /// </summary>
    private bool AnimandoFill;

    public GameObject btUpgrade;

    public bool Draging;

    /// <summary>
    /// Set by FazFuracao; FixedUpdate clears it and runs the shuffle once the board has settled.
    /// </summary>
    public bool FazFuracaoQuandoTiverTudoParado;

    /// <summary>
    /// Gauge fraction: tokens / TokensToUnlock scaled by 0.94, forced to exactly 1 only when the
    /// count reaches the threshold, so a nearly full slot never shows as full.
    /// </summary>
    private float fillValue;

    /// <summary>
    /// Last fill value sent to the gauge tween; starting at -1 makes it differ from any real fill,
    /// so the first Update always tweens.
    /// </summary>
    private float currentfillValue = -1;

    public RectTransform GameCanvas;

    public Vector3 globalMousePos;

    public RectTransform GlowHalo;

    [Header("Base")]
    public Image ItemSprite;

    public RectTransform ItemSpriteRect;
    public TextMeshProUGUI labelLevel;

    /// <summary>
    /// Parent of the item sprite captured in Start, restored by BackToStartPosition after a drag
    /// reparents the sprite to GameCanvas.
    /// </summary>
    public RectTransform OldCanvas;

    public Image PowerFill;

    public Image PowerGlow;

    [Header("Config")]
    public LevelPowerUps PowerUp;

    public int PriceToUpgrade1 = 1500;

    public int PriceToUpgrade2 = 1500;

    public TextMeshProUGUI PorcentFillLabel;

    [Header("RunTime")]
    public PowerUpSave PowerUpSave;

    public GameObject PowerUpSprite;

    public bool ReadyForUse;

    public Sprite Sprite;

    /// <summary>
    /// Anchored position captured in Start that the sprite tweens back to after every use or
    /// cancelled drag.
    /// </summary>
    public Vector3 startPosition;

    /// <summary>
    /// Tokens needed to fill the gauge; Start cuts it to 80% from player level 36 (50 becomes 40)
    /// and then doubles it on Expert (40 becomes 80).
    /// </summary>
    public int TokensToUnlock = 50;

    /// <summary>
    /// True while a use coroutine runs, so hovering does not fade the sprite or show the percentage
    /// label mid-animation.
    /// </summary>
    private bool UsingPowerUp;

    /// <summary>
    /// Whirlwind is never dragged and an unfilled slot cannot be picked up, so only then does the
    /// sprite move to GameCanvas and become the bar's active power-up.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (PowerUp == LevelPowerUps.Whirlwind)
            return;

        if (fillValue < 1)
            return;
        LevelPowerUpBar.instance.ActivePowerUp = this;
        Draging = true;
        ItemSpriteRect.SetParent(GameCanvas);
        // Last sibling draws the sprite above everything else on GameCanvas while it is dragged.
        ItemSpriteRect.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (PowerUp == LevelPowerUps.Whirlwind)
            return;

        if (fillValue < 1)
            return;
        // Converts the pointer's screen point to a world point on GameCanvas; if the conversion
        // fails the sprite stays where it was this frame.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GameCanvas, eventData.position,
            eventData.pressEventCamera, out globalMousePos))
            ItemSpriteRect.position = globalMousePos;
        Draging = true;
        HideHelp();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Draging is only set by a begin or drag that passed the fill check, so releases of a
        // locked, unfilled or Whirlwind slot do nothing here.
        if (!Draging)
            return;
        LevelPowerUpBar.instance.ActivePowerUp = null;
        Draging = false;
        switch (PowerUp)
        {
            case LevelPowerUps.Dagger:
                // Each target kind uses the tokens collected in TokensAfetados; with none, the
                // drag is cancelled and the sprite simply returns home.
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                    StartCoroutine(UseDagger());
                else
                    BackToStartPosition();

                break;
            case LevelPowerUps.Shears:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                    StartCoroutine(UseShears());
                else
                    BackToStartPosition();
                break;
            case LevelPowerUps.Dreamcatcher:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                    StartCoroutine(UseDreamcatcher());
                else
                    BackToStartPosition();
                break;
            case LevelPowerUps.Hammer:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                    StartCoroutine(UseHammer());
                else
                    BackToStartPosition();
                break;
            case LevelPowerUps.BlackHole:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                    StartCoroutine(UseBlackHole());
                else
                    BackToStartPosition();
                break;
            // Unreachable through a drag because Whirlwind returns early in OnBeginDrag and
            // OnDrag; kept so the switch covers every kind.
            case LevelPowerUps.Whirlwind:
                BackToStartPosition();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // With cheats on, Left Shift cycles the level 1, 2, 3, 1 and refreshes the numeral, and
        // Left Control sets the saved tokens to 800.
        if (Main.main.IsCheatEnabled())
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                PowerUpSave.Level++;
                if (PowerUpSave.Level > 3)
                    PowerUpSave.Level = 1;
                ControlLevelUnlock();
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                PowerUpSave.Tokens = 800;
            }
        }

        if (fillValue < 1)
            return;
        // Whirlwind is used on a press rather than a drag; other kinds only grow to 1.1 as
        // feedback that they can be picked up.
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            FazFuracao();
            return;
        }

        ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering an unfilled slot swaps the icon for the percentage label; OnPointerExit
        // reverses it.
        if (fillValue < 1 && !UsingPowerUp)
        {
            PorcentFillLabel.DOFade(1, 1);
            ItemSprite.DOFade(0, 1);
        }

        if (Draging || LevelPowerUpBar.instance.Help.gameObject.activeSelf || !ReadyForUse)
            return;
        LevelPowerUpBar.instance.Help.gameObject.SetActive(true);
        LevelPowerUpBar.instance.Help.alpha = 0;
        // The panel sits 100 units right of the slot, 75 below it when the slot is above y -300
        // and 85 above it otherwise; z -1 keeps it in front.
        LevelPowerUpBar.instance.Help.transform.position = transform.position.y > -300
            ? new Vector3(transform.position.x + 100, transform.position.y - 75, -1)
            : new Vector3(transform.position.x + 100, transform.position.y + 85, -1);
        // Fades the help panel in to 0.95 over 0.3 s; HideHelp kills this tween if the pointer
        // leaves early.
        LevelPowerUpBar.instance.Help.DOFade(0.95f, 0.3f);
        switch (PowerUp)
        {
            case LevelPowerUps.Dagger:
                LevelPowerUpBar.instance.HelpDescription.text =
                    LocalizationManager.GetTranslation("help_dagger_mouseover");
                break;
            case LevelPowerUps.Shears:
                LevelPowerUpBar.instance.HelpDescription.text =
                    LocalizationManager.GetTranslation("help_shears_mouseover");
                break;
            case LevelPowerUps.Dreamcatcher:
                LevelPowerUpBar.instance.HelpDescription.text =
                    LocalizationManager.GetTranslation("help_dreamcatcher_mouseover");
                break;
            case LevelPowerUps.Whirlwind:
                LevelPowerUpBar.instance.HelpDescription.text =
                    LocalizationManager.GetTranslation("help_whirlwind_mouseover");
                break;
            case LevelPowerUps.Hammer:
                LevelPowerUpBar.instance.HelpDescription.text =
                    LocalizationManager.GetTranslation("help_hammer_mouseover");
                break;
            case LevelPowerUps.BlackHole:
                LevelPowerUpBar.instance.HelpDescription.text =
                    LocalizationManager.GetTranslation("help_blackhole_mouseover");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }


    /// <summary>
    /// Only fades back if the label was shown, tested by its alpha being above zero.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!UsingPowerUp && PorcentFillLabel.color.a > 0)
        {
            PorcentFillLabel.DOFade(0, 1);
            ItemSprite.DOFade(1, 1);
        }

        HideHelp();
    }

    private void Awake()
    {
        GlowHalo.gameObject.SetActive(false);
        // Percentage label starts invisible; OnPointerEnter fades it in for unfilled slots.
        PorcentFillLabel.color = new Color(PorcentFillLabel.color.r, PorcentFillLabel.color.g, PorcentFillLabel.color.b,
            0);
    }


    private void Start()
    {
        // The method does nothing outside play mode, where the runtime data it reads is not
        // loaded.
        if (!Application.isPlaying)
            return;

        OldCanvas = ItemSprite.transform.parent.GetComponent<RectTransform>();
        startPosition = ItemSpriteRect.anchoredPosition;
        ItemSprite.sprite = Sprite;
        if (Main.main.Player.SaveData.Level >= 36)
        {
            TokensToUnlock = Mathf.RoundToInt(TokensToUnlock * .8f);
        }

        if (Main.main.Player.SaveData.Difficulty == Difficulty.Expert)
        {
            TokensToUnlock *= 2;
        }

        // Save data must be fetched before ControlLevelUnlock and the direct Update call below,
        // which both read PowerUpSave.
        PowerUpSave = Main.main.Player.GetPowerUpSave(PowerUp);
        PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0);
        LevelPowerUpBar.instance.Help.transform.gameObject.SetActive(false);
        ControlLevelUnlock();
        Update();
        // Sets the gauge height immediately, without a tween; e.g. 25 tokens of 50 gives 0.47 and a
        // height of 30 + 71 * 0.47 ≈ 63.4.
        fillValue = (float)PowerUpSave.Tokens / TokensToUnlock * .94f;
        if (PowerUpSave.Tokens >= TokensToUnlock)
            fillValue = 1;

        PowerFill.GetComponent<RectTransform>().sizeDelta = new Vector2(94, 30 + 71 * fillValue);
        
        GlowHalo.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Shows the level badge only for unlocked slots and writes the Roman numeral; a level outside
    /// 1 to 3 leaves the previous text.
    /// </summary>
    public void ControlLevelUnlock()
    {
        labelLevel.transform.parent.gameObject.SetActive(PowerUpSave.Unlocked);

        switch (PowerUpSave.Level)
        {
            case 1:
                labelLevel.text = "I";
                break;
            case 2:
                labelLevel.text = "II";
                break;
            case 3:
                labelLevel.text = "III";
                break;
        }
    }

    private void FixedUpdate()
    {
        // The shuffle waits until the board has been idle for more than 0.5 on ParadoTickCount and
        // EstaTudoRealmenteParado confirms it; meanwhile Update keeps the UI blocked.
        if (FazFuracaoQuandoTiverTudoParado && Board.board.ParadoTickCount > 0.5f &&
            Board.board.EstaTudoRealmenteParado())
        {
            FazFuracaoQuandoTiverTudoParado = false;
            MasterAudio.PlaySound("sfx_power_tornado");
            // Level decides the first argument to FazShuffle: 0.5 at level 1, 0.3 at level 2, 0 at
            // level 3.
            Board.board.FazShuffle(
                PowerUpSave.Level == 1 ? .5f : (PowerUpSave.Level == 2 ? .3f : 0f), ItemSprite.transform.position);
        }
    }

    private void Update()
    {
        // Re-blocks the UI every frame while a Whirlwind is pending, so no other input lands
        // before the shuffle runs.
        if (FazFuracaoQuandoTiverTudoParado)
            Main.main.SetBlockedUITickCount(0.3f);
        GlowHalo.gameObject.SetActive(currentfillValue < 1);
        // When not playing, the method only renames the object after its power-up kind; nothing
        // below runs.
        if (!Application.isPlaying)
        {
            name = "PowerUp_" + PowerUp;
            return;
        }

        // CeilToInt rounds up, so 49 of 50 tokens (0.9212) reads 93%.
        if (fillValue < 1)
            PorcentFillLabel.text = string.Format("{0}%", Mathf.CeilToInt(fillValue * 100));
        ItemSprite.gameObject.SetActive(PowerUpSave.Unlocked);
        // The upgrade button is hidden until the slot unlocks, so the first unlocked frame
        // refreshes the numeral before the button appears.
        if (!btUpgrade.gameObject.activeSelf && PowerUpSave.Unlocked)
        {
            ControlLevelUnlock();
        }

        btUpgrade.gameObject.SetActive(PowerUpSave.Unlocked && PowerUpSave.Level < 3);
        // Grows the sprite while it is the bar's active power-up and shrinks it back otherwise,
        // skipping frames where a tween already runs on it.
        if (LevelPowerUpBar.instance.ActivePowerUp == this && ItemSpriteRect.transform.localScale.x <= 1 &&
            !DOTween.IsTweening(ItemSpriteRect))
            ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
        if (LevelPowerUpBar.instance.ActivePowerUp != this && ItemSpriteRect.transform.localScale.x > 1 &&
            !DOTween.IsTweening(ItemSpriteRect))
            ItemSpriteRect.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack);

        if (!PowerUpSave.Unlocked)
        {
            // A locked slot never keeps tokens; they are zeroed every frame.
            PowerUpSave.Tokens = 0;
        }

        fillValue = (float)PowerUpSave.Tokens / TokensToUnlock * .94f;
        if (PowerUpSave.Tokens >= TokensToUnlock)
            fillValue = 1;
        if (currentfillValue != fillValue && !AnimandoFill)
        {
            currentfillValue = fillValue;
            PowerFill.GetComponent<RectTransform>()
                .DOSizeDelta(new Vector2(94, 30 + 71 * fillValue), 0.4f).SetEase(Ease.OutSine)
                .OnComplete(() => { AnimandoFill = false; });
            AnimandoFill = true;
        }

        // Ready state flips only on transitions: looping tweens start once on reaching the
        // threshold, and the reset runs once on dropping below it.
        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            if (!ReadyForUse)
            {
                ReadyForUse = true;
                ActiveTween = DOTween.ToAlpha(() => { return PowerGlow.color; }, x => { PowerGlow.color = x; }, 0.3f, .5f)
                    .SetLoops(-1, LoopType.Yoyo);
                ActiveTween3 = ItemSpriteRect.DOScale(Vector3.one * 1.1f, 1f).SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.InOutSine);
                // The ready sound is skipped in the first half second of play, so a slot already
                // full at level start stays quiet.
                if (Board.board.Statistics.TimePlaying >= 0.5f)
                    MasterAudio.PlaySound("sfx-powerupready");
            }
        }
        else
        {
            // Runs every frame while unfilled, killing the loops started on becoming ready.
            if (ActiveTween != null)
                ActiveTween.Kill();
            if (ActiveTween2 != null)
                ActiveTween2.Kill();
            if (ActiveTween3 != null)
                ActiveTween3.Kill();
            if (ReadyForUse)
            {
                ReadyForUse = false;
                PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0);
                ItemSpriteRect.transform.DOScale(Vector3.one, .2f).SetEase(Ease.InBack);
            }
        }
    }

    /// <summary>
    /// Zeroing the tokens ends the ready state on the next Update; the shuffle itself is deferred
    /// to FixedUpdate through the flag.
    /// </summary>
    public void FazFuracao()
    {
        PowerUpSave.Tokens = 0;
        FazFuracaoQuandoTiverTudoParado = true;
        Main.main.SetBlockedUITickCount(0.1f);
    }

    private IEnumerator UseBlackHole()
    {
        // Blocks UI for the whole 4 s sequence: 0.5 s fade-in, 0.06 s per token, 3.5 s wait, then
        // the return.
        Main.main.SetBlockedUITickCount(4f);
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        ItemSprite.DOFade(0, .5f);
        MasterAudio.PlaySound("sfx_blackhole_show");
        var BlackHole = PoolManager.Pools["BoardItems"].Spawn("BlackHole", new Vector3(136, 0, 0), Quaternion.identity);
        BlackHole.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        BlackHole.GetComponent<SpriteRenderer>().DOFade(1, .5f);
        // Targets are copied so later changes to the bar's TokensAfetados list cannot alter this
        // sequence.
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        foreach (var Token in ToKill)
        {
            // Each target is marked blocked with the tag BlackHole before it starts to move.
            Token.SetBlocked("BlackHole");
        }

        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), .2f).SetEase(Ease.InOutBounce).SetLoops(4, LoopType.Yoyo);
        yield return new WaitForSeconds(.5f);
        MasterAudio.PlaySound("sfx_blackhole");
        MasterAudio.PlaySound("sfx_blackhole", 1, null, 1.5f);
        // Tokens go in reverse order, 0.06 s apart, each flying a 2 s curved path into the hole at
        // (136, 0, 0).
        for (var tokenIndex = ToKill.Count - 1; tokenIndex >= 0; tokenIndex--)
        {
            var Token = ToKill[tokenIndex];
            Token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
            // The path's midpoint is offset by a random 100 to 300 for tokens right of x 136 and
            // by -100 to -300 for the rest before it curves into the hole.
            Token.transform.DOPath(new[]
                {
                    Token.transform.position,
                    Utils.Translate(Token.transform.position,
                        Token.transform.position.x > 136 ? Random.Range(100, 300) : Random.Range(-300, -100)),
                    new Vector3(136, 0, 0)
                }, 2, PathType.CatmullRom, PathMode.Full3D)
                .SetEase(Ease.Linear)
                .OnComplete(() => { MasterAudio.PlaySound("sfx_blackhole_token"); });
            Token.transform.DOLocalRotate(new Vector3(0, 0, 720), 2, RotateMode.FastBeyond360);
            // The token grows to 1.3 over 1.5 s, then shrinks to zero in the last 0.5 s of its 2 s
            // flight.
            Token.transform.DOScale(Vector3.one * 1.3f, 1.5f).SetEase(Ease.OutBack);
            Token.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InSine).SetDelay(1.5f);
            Token.tokenSprite.sortingOrder = 1500;
            yield return new WaitForSeconds(.06f);
        }

        // The hole fades out after a 3 s delay, with its sound on fade start, and goes back to the
        // pool on completion.
        BlackHole.GetComponent<SpriteRenderer>().DOFade(0, .5f).OnComplete(() =>
            {
                PoolManager.Pools["BoardItems"].Despawn(BlackHole);
            }).SetDelay(
                3)
            .OnStart(() => { MasterAudio.PlaySound("sfx_blackhole_show"); });
        yield return new WaitForSeconds(3.5f);
        // Tokens return to the Board layer before Extermina, undoing the UIGlobal layer they flew
        // on.
        foreach (var t in ToKill)
        {
            t.gameObject.layer = LayerMask.NameToLayer("Board");
            t.Extermina();
        }

        BackToStartPosition();
        yield return new WaitForSeconds(1);
        ItemSprite.DOFade(1, .5f);
        UsingPowerUp = false;
    }

    /// <summary>
    /// Moves the hammer up and right, then strikes each target repeatedly until it breaks and
    /// leaves its tab.
    /// </summary>
    private IEnumerator UseHammer()
    {
        Main.main.SetBlockedUITickCount(0.5f);
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        ItemSprite.transform.DOLocalMove(new Vector3(200, 70), .3f).SetRelative();
        yield return new WaitForSeconds(.3f);
        foreach (var tokenToKill in ToKill)
        {
            var canKill = true;
            var kind = tokenToKill.Info.TipoToken;
            // Each strike takes 0.6 s; the condition is read only after the wait, so every target
            // gets at least one strike even with nothing attached.
            while (canKill)
            {
                ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, 70), 0.3f).SetEase(Ease.OutBounce);
                ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, 20, 30), .3f)
                    .OnComplete(() =>
                    {
                        if (tokenToKill != null && tokenToKill.Anexadoem != null)
                        {
                            // Resets NaoPodeChecarQuebraAgora before calling QuebraSeTiverAlgo on
                            // the attachment, which happens when the swing lands.
                            tokenToKill.Anexadoem.NaoPodeChecarQuebraAgora = 0;
                            tokenToKill.Anexadoem.QuebraSeTiverAlgo(0);
                        }
                    });
                ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.2f).SetDelay(0.4f).SetEase(Ease.OutSine);
                Main.main.SetBlockedUITickCount(0.6f);
                yield return new WaitForSeconds(0.6f);
                // A broken piece goes back to the pool, which may hand it out again as a refill
                // within the wait, so it is struck again only while it is still the kind struck.
                canKill = tokenToKill.Anexadoem != null && tokenToKill.Info.TipoToken == kind;
            }
        }
 

        Main.main.SetBlockedUITickCount(0.5f);
        yield return new WaitForSeconds(.5f);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    public void Upgrade()
    {
        LevelInterface.instance.formUpgradePowerUp.Show(this);
    }

    /// <summary>
    /// Relies on OnEndDrag having checked that TokensAfetados is not empty, since it reads
    /// ToKill[0].
    /// </summary>
    private IEnumerator UseDreamcatcher()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        ItemSprite.transform.DOMove(Utils.Translate(ToKill[0].transform.position, 0, 100), .3f);

        yield return new WaitForSeconds(.3f);
        // Per target the sprite dips from 100 to 50 units above the token, and on arrival spawns
        // Blood, plays the sound and calls KillImp; each target takes 0.9 s.
        foreach (var tokenToKill in ToKill)
        {
            ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, -30), 0.1f);
            ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, 0, 50), .25f)
                .OnComplete(() =>
                {
                    PoolManager.Pools["BoardItems"].Spawn("Blood", Utils.Translate(tokenToKill.transform.position, 10, 20), Quaternion.identity);
                    MasterAudio.PlaySound("sfx_kill_imp");
                
                    tokenToKill.KillImp();
                });
            ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, 0, 100), .3f).SetDelay(.3f);
            Main.main.SetBlockedUITickCount(0.9f);
            yield return new WaitForSeconds(0.9f);
        }

        // After the last target it waits 0.5 s, straightens the sprite and sends it home.
        yield return new WaitForSeconds(.5f);
        ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    /// <summary>
    /// Same sequence as UseDreamcatcher but calls Mata(1, true) on each token; it also needs a
    /// non-empty TokensAfetados.
    /// </summary>
    public IEnumerator UseDagger()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        ItemSprite.transform.DOMove(Utils.Translate(ToKill[0].transform.position, 0, 100), .3f);

        yield return new WaitForSeconds(.3f);
        foreach (var tokenToKill in ToKill)
        {
            ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, 140), 0.1f);
            MasterAudio.PlaySound("sfx_dagger");
            ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, 0, 50), .25f)
                .OnComplete(() => { tokenToKill.Mata(1, true); });
            ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, 0, 100), .3f).SetDelay(.3f);
            Main.main.SetBlockedUITickCount(0.9f);
            yield return new WaitForSeconds(0.9f);
        }

        yield return new WaitForSeconds(.5f);
        ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    /// <summary>
    /// Approaches from the left (offsets -200 and -50 on x) instead of from above.
    /// </summary>
    public IEnumerator UseShears()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        ItemSprite.transform.DOMove(Utils.Translate(ToKill[0].transform.position, -200, 0), .3f);

        yield return new WaitForSeconds(.3f);
        foreach (var tokenToKill in ToKill)
        {
            ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, -130), 0.1f);
            MasterAudio.PlaySound("sfx_shears");
            ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, -50, 0), .25f)
                .OnComplete(() =>
                {
                    // Mata runs only when QuebraSeTiverAlgo(0) returns false for the token's
                    // attachment.
                    if (tokenToKill != null && !tokenToKill.Anexadoem.QuebraSeTiverAlgo(0))
                        tokenToKill.Mata(1, true);
                });
            ItemSpriteRect.transform.DOMove(Utils.Translate(tokenToKill.transform.position, -200, 0), .3f)
                .SetDelay(.3f);
            Main.main.SetBlockedUITickCount(0.9f);
            yield return new WaitForSeconds(0.9f);
        }

        yield return new WaitForSeconds(.5f);
        ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    /// <summary>
    /// Reparents first so startPosition, an anchored position under OldCanvas, is tweened in the
    /// right space.
    /// </summary>
    private void BackToStartPosition()
    {
        ItemSpriteRect.SetParent(OldCanvas);
        ItemSpriteRect.DOAnchorPos(startPosition, .5f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                // Moves the upgrade button to last sibling so it draws above the returned sprite.
                btUpgrade.GetComponent<RectTransform>().SetAsLastSibling();

            }
        );
    }

    /// <summary>
    /// Static because the help panel belongs to the shared LevelPowerUpBar; its fade tween is
    /// killed before deactivation so it cannot run on a hidden panel.
    /// </summary>
    private static void HideHelp()
    {
        if (LevelPowerUpBar.instance.Help.gameObject.activeSelf)
        {
            LevelPowerUpBar.instance.Help.DOKill();
            LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        }
    }
}
