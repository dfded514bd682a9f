/*
 * Controls one piece on a match-three board, from pool spawn to despawn. A tap or drag selects a
 * piece, and TrocaPosicoes swaps it with an orthogonal neighbour by exchanging their Anexadoem
 * tabs and tweening both transforms. AcabouSwap then runs CheckCombinandoCom on both pieces and
 * either swaps back, detonates a special piece, or hands the runs to FazCombinacao, which scores
 * them and kills them or merges them into a special piece named in SpawnAoMorrer. Update fades
 * pieces in and out through Alpha and slides each piece toward its tab, so falling is just a
 * change of tab through Derruba or the Anexadoem setter. OnDespawned spawns any replacement and
 * updates the board lists, statistics and objectives, so every removal has to go through the
 * pool's Despawn.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using Thinksquirrel.CShake;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shares all board-wide state (tabs, lists, selection, statistics, objectives) through the
/// Board.board singleton, so many instances read and write the same fields every frame.
/// </summary>
public class Token : MonoBehaviour {

  [Header("Config")]
  public TokenInfo Info;
  public SpriteRenderer tokenSprite;
  public SpriteRenderer runeSprite;
  public ParticleSystem RuneParticle;
  /// <summary>
  /// Used only while an OnboardPowerUp01 explodes, to cross-fade to its empty sprite.
  /// </summary>
  public SpriteRenderer tokenSpriteUpLayer;
  /// <summary>
  /// Switched every fixed step in FixedUpdate from the power-up that LevelPowerUpBar has active.
  /// </summary>
  public GameObject FocoPoder, FocoPoderTop, NotValid;
  [Header("Obstacles")]
  public SpriteRenderer Obstacle;

  [Header("Runtime")]
  public bool Aparecendo = true;
  /// <summary>
  /// Set during the grow-in tweens of special pieces and imps and cleared in their OnComplete,
  /// which keeps PodeFocar and PodeCair false meanwhile; also set for OnboardPowerUp01's shrink, so
  /// Update's hover scaling leaves it alone.
  /// </summary>
  public bool AnimandoTween = false;
  /// <summary>
  /// Set by Derruba; when the piece lands in Update, it arms NeedCheckPrecisaQuicar for the landing
  /// bounce and is then cleared.
  /// </summary>
  public bool Caindo = false;
  public bool _Morrendo = false;
  /// <summary>
  /// Once set, it stops focus, falling and the Update slide. Only OnSpawned, KillToken's refusal
  /// paths and direct assignments clear or set it again.
  /// </summary>
  public bool Blocked = false;
  /// <summary>
  /// ExplodePowerUp stamps one shared random value on every piece a single blast blocks;
  /// QuebraAnexadoLaterais passes this piece's own value to the neighbouring tabs.
  /// </summary>
  public int BlockedID = 0;
  public string BlockedReason = "";
  /// <summary>
  /// Frame countdown that Update lowers by one per frame during play. The Anexadoem setter sets it
  /// to 5, OnSpawned to 2 and the slide to 1, and PodeFocar requires it to be 0.
  /// </summary>
  public int EmMovimento = 0;
  /// <summary>
  /// Multiplied into tokenSprite's alpha together with the tab's alpha each frame; reaching 0 while
  /// Morrendo removes the piece through Extermina.
  /// </summary>
  public float Alpha = 1;
  /// <summary>
  /// Scales the fade-out speed while Morrendo; Mata stores its argument here before any refusal.
  /// </summary>
  public float FadeOutMultiplier = 1;
  /// <summary>
  /// Tweened from 0 to 1 when a thorn grows onto this piece, so the obstacle fades in.
  /// </summary>
  private float ObstacleAlpha = 1;
  /// <summary>
  /// Counts down in FixedUpdate; while it is above zero, PodeCombinar and PodeCair refuse this
  /// piece.
  /// </summary>
  private float BlockedMatchTickCount;  
  /// <summary>
  /// Accumulates while the piece has no tab; FixedUpdate kills the piece once it passes 3 seconds.
  /// </summary>
  private float DesanexadoTickCount = 0;
  private int AcabouMatarThorn = -1;

  /// <summary>
  /// Setting this true makes Update fade Alpha down and remove the piece at zero; ExplodePowerUp
  /// and Mata also read it to refuse a second trigger.
  /// </summary>
  public bool Morrendo {
    get {
      
      return _Morrendo;
    }
    set {
      
      _Morrendo = value;
    }
  }

  /// <summary>
  /// Marks the piece blocked and records why; nothing in this class clears Blocked here, so each
  /// caller decides when to undo it.
  /// </summary>
  public void SetBlocked(string Reason) {
    Blocked = true;
    BlockedReason = Reason;
  }

  [SerializeField]
  private BoardTab _anexadoem = null;
  [SerializeField]
  private BoardTab _lastanexadoem = null;
  /// <summary>
  /// Keeps the two-way link between piece and tab. It stores the previous tab in _lastanexadoem
  /// (OnDespawned respawns there), clears the old tab's Token when it changes, and points the new
  /// tab back at this piece. Assigning a tab also sets EmMovimento to 5, so the piece stays
  /// unfocusable for five frames, and resets the board's LastMovementTickCount; assigning null does
  /// neither.
  /// </summary>
  public BoardTab Anexadoem {
    set {
      _lastanexadoem = _anexadoem;
      // The old tab's Token is cleared even if another piece has since been placed there, so swaps
      // null both sides first (see TrocaPosicoes).
      if (_anexadoem != null && _anexadoem != value)
        _anexadoem.Token = null;
      _anexadoem = value;
      if (_anexadoem != null) {
        _anexadoem.Token = this;
        EmMovimento = 5;
        Board.board.LastMovementTickCount = 0;
      }
    }
    get { return _anexadoem; }
  }

  [SerializeField]
  [Header("RuntimeConfig")]
  private List<Token> CombinandoCom;

  private List<Token> CombinandoComColuna;
  private List<Token> CombinandoComLinha;
  /// <summary>
  /// Shuffle partner; both pieces point at each other. FixedUpdate drops the link once it is no
  /// longer mutual or the partner is inactive. While the link is set, the Update slide and PodeCair
  /// are suspended.
  /// </summary>
  public Token FazendoShuffleCom;
  /// <summary>
  /// Swap partner during a player move, set in TrocaPosicoes and cleared on both sides at the end
  /// of AcabouSwap.
  /// </summary>
  public Token FazendoSwapCom;
  /// <summary>
  /// Frames left before the landing bounce check; set to 4 on landing and reset to 0 by Derruba.
  /// </summary>
  private int NeedCheckPrecisaQuicar;

  // Dados
  public int TokenID;
  private TokenSelecionadoEffect _TokenSelecionadoEffect;
  private Transform _transform;
  public string tokenname;

  /// <summary>
  /// With short runs discarded, a value of 2 means a plain three-in-a-row through this piece.
  /// </summary>
  public int CombinandoComTotal {
    get { return CombinandoCom.Count; }
  }

  // Prezão
  [SerializeField]
  private TabObstacle _presoPattern;

  /// <summary>
  /// Shows the Obstacle for any value from 1 up and picks its sprite. Thorns are added to ThornList
  /// and setting None removes the piece again; Liana never enters ThornList.
  /// </summary>
  public TabObstacle PresoPattern {
    get { return _presoPattern; }
    set {
      _presoPattern = value;
      Obstacle.gameObject.SetActive(_presoPattern >= TabObstacle.Liana);
      switch (_presoPattern) {
        case TabObstacle.None:
          Board.board.ThornList.Remove(this);
          break;
        case TabObstacle.Liana:
          Obstacle.sprite = Board.board.getTokenSprite("liana");
          break;
        case TabObstacle.Thorn1:
          Obstacle.sprite = Board.board.getTokenSprite("thorn_01");
          Board.board.ThornList.Add(this);
          break;
        case TabObstacle.Thorn2:
          Obstacle.sprite = Board.board.getTokenSprite("thorn_02");
          Board.board.ThornList.Add(this);
          break;
      }
    }
  }

  /// <summary>
  /// Set in BeforeDespawn and CheckPreso once this piece has broken something beneath or on it, and
  /// cleared by OnSpawned.
  /// </summary>
  private bool JaQuebrouCoisasEmbaixo = false;

  // Use this for initialization
  private void Awake() {
    // Components and lists are cached here because pooled instances reuse them; the three match
    // lists must exist before any CheckCombinandoCom call.
    _TokenSelecionadoEffect = gameObject.GetComponent<TokenSelecionadoEffect>();
    // Overwrites whatever tokenSprite was set to in the inspector with this object's own
    // SpriteRenderer.
    tokenSprite = gameObject.GetComponent<SpriteRenderer>();
    CombinandoCom = new List<Token>();
    CombinandoComLinha = new List<Token>();
    CombinandoComColuna = new List<Token>();
    _transform = transform;
  }

  private void Start() {
  }

  /// <summary>
  /// Grows while EmMovimento is above zero and decays back to 0 afterwards; the landing bounce only
  /// plays when it exceeds 0.1 s, so short nudges do not bounce.
  /// </summary>
  private float MovimentoTime = 0;

  /// <summary>
  /// Collects the target tabs for this special type, blocks each hit piece and hands its
  /// destruction to a trail or BombParticle effect, then runs this piece's own removal animation.
  /// Out-of-range coordinates are still passed to BoardTabinColunaLinha, and null results are
  /// skipped by the tab check in the loop.
  /// </summary>
  private void ExplodePowerUp() {
    if (Morrendo)
      return;
    List<BoardTab> BoardTabs = new List<BoardTab>();

    // OnboardPowerUp01 hits the four diagonal neighbours (eight on Expert, adding the ±2
    // diagonals). OnboardPowerUp03 hits up to three tabs in each orthogonal direction. 02a sweeps
    // columns 1 to TotalColunas of its row, and 02b sweeps rows 0 to TotalLinhas-1 of its column,
    // so both sweeps include this piece's own tab.
    switch (Info.TipoToken) {
      case TipoToken.OnboardPowerUp01:
        if (Main.main.Player.SaveData.Difficulty == Difficulty.Expert) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna - 2, Anexadoem.Linha - 2));
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna + 2, Anexadoem.Linha - 2));
        }
        BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna - 1, Anexadoem.Linha - 1));
        BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna + 1, Anexadoem.Linha - 1));
        BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna - 1, Anexadoem.Linha + 1));
        BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna + 1, Anexadoem.Linha + 1));
        if (Main.main.Player.SaveData.Difficulty == Difficulty.Expert) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna - 2, Anexadoem.Linha + 2));
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna + 2, Anexadoem.Linha + 2));
        }
        break;
      case TipoToken.OnboardPowerUp03:
        for (int i = Anexadoem.Coluna + 1; i <= Anexadoem.Coluna + 3; i++) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(i, Anexadoem.Linha));
        }
        for (int i = Anexadoem.Coluna - 1; i >= Anexadoem.Coluna - 3; i--) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(i, Anexadoem.Linha));
        }
        for (int i = Anexadoem.Linha + 1; i <= Anexadoem.Linha + 3; i++) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna, i));
        }
        for (int i = Anexadoem.Linha - 1; i >= Anexadoem.Linha - 3; i--) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna, i));
        }
        break;
      case TipoToken.OnboardPowerUp02a:
        for (int i = 1; i <= Board.board.Info.TotalColunas; i++) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(i, Anexadoem.Linha));
        }
        break;
      case TipoToken.OnboardPowerUp02b:
        for (int j = 0; j <= Board.board.Info.TotalLinhas - 1; j++) {
          BoardTabs.Add(Board.board.BoardTabinColunaLinha(Anexadoem.Coluna, j));
        }
        break;
    }

    float deltaXPositivo = 0;
    float deltaXNegativo = 0;
    float deltaYPositivo = 0;
    float deltaYNegativo = 0;
    float tempoAdicional = 0;
    // A local that hides the field, so this piece's own BlockedID is unchanged. Random.Range with
    // ints excludes the upper bound, giving 1 to 1999.
    int BlockedID = Random.Range(1, 2000);
    for (int i = 0; i < BoardTabs.Count; i++) {
      var T = BoardTabs[i];

      if (T)
        if (T.Visible) {
          var BoardToken = T.Token;
          if (BoardToken != null) {
            // Pieces already blocked by an earlier effect and runes are skipped.
            if (!BoardToken.Blocked && BoardToken.PodeSerMorto()) {

              // An obstructed piece stays unblocked here; for OnboardPowerUp01 that leaves its
              // fate to the trail, while the other types block it below regardless.
              if (BoardToken.PresoPattern == TabObstacle.None) {
                BoardToken.SetBlocked("ExploderPowerUp");

              }
              // Only ordinary, unobstructed targets shake, with speed 5: each 0.2 s shake repeats
              // 15 times (see Treme).
              if (Info.TipoToken == TipoToken.OnboardPowerUp01) {

                ExplodePowerUp01Trail.Spawn(this, BoardToken);
                // comuns são rachados
                if (BoardToken.Info.TipoToken == TipoToken.Token)
                  if (BoardToken.PresoPattern == TabObstacle.None) {
                    BoardToken.Treme(5);
                  }
              }

              // Staggers the particle delay by direction. Targets to the right step by 0.02 s (0,
              // 0.02, 0.04) and all other directions by 0.01 s (0, 0.01, 0.02), so the blast
              // ripples outward from the centre.
              if (Info.TipoToken == TipoToken.OnboardPowerUp03) {
                if (Anexadoem.Coluna < T.Coluna) {
                  tempoAdicional = deltaXPositivo;
                  deltaXPositivo += 0.02f;
                } else if (Anexadoem.Coluna > T.Coluna) {
                  tempoAdicional = deltaXNegativo;
                  deltaXNegativo += 0.01f;
                } else if (Anexadoem.Linha > T.Linha) {
                  tempoAdicional = deltaYPositivo;
                  deltaYPositivo += 0.01f;
                } else if (Anexadoem.Linha < T.Linha) {
                  tempoAdicional = deltaYNegativo;
                  deltaYNegativo += 0.01f;
                }

                Transform TE = PoolManager.Pools["BoardItems"].Spawn("BombParticle", transform.position, Quaternion.identity);
                var BombParticle = TE.GetComponent<BombParticle>();
                BombParticle.Play(BoardToken, tempoAdicional);

                BoardToken.SetBlocked("ExplodePowerUp - PowerUp");
                BoardToken.BlockedID = BlockedID;

                tempoAdicional += 0.01f;
              }

              // Row and column sweeps use the same directional stagger and particle hand-off as
              // OnboardPowerUp03.
              if (Info.TipoToken == TipoToken.OnboardPowerUp02a || Info.TipoToken == TipoToken.OnboardPowerUp02b) {
                if (Anexadoem.Coluna < T.Coluna) {
                  tempoAdicional = deltaXPositivo;
                  deltaXPositivo += 0.02f;
                } else if (Anexadoem.Coluna > T.Coluna) {
                  tempoAdicional = deltaXNegativo;
                  deltaXNegativo += 0.01f;
                } else if (Anexadoem.Linha > T.Linha) {
                  tempoAdicional = deltaYPositivo;
                  deltaYPositivo += 0.01f;
                } else if (Anexadoem.Linha < T.Linha) {
                  tempoAdicional = deltaYNegativo;
                  deltaYNegativo += 0.01f;
                }

                Transform TE = PoolManager.Pools["BoardItems"].Spawn("BombParticle", transform.position, Quaternion.identity);
                var BombParticle = TE.GetComponent<BombParticle>();
                BombParticle.Play(BoardToken, tempoAdicional);

                BoardToken.SetBlocked("ExplodePowerUp - PowerUp");
                BoardToken.BlockedID = BlockedID;
                tempoAdicional += 0.01f;
              }


            }
          }
        }
    }

    // OnboardPowerUp01 cross-fades to its empty sprite over 0.5 s, fades Alpha out, and shrinks
    // over 1 s. It returns early, so Morrendo is only set when the shrink completes.
    if (Info.TipoToken == TipoToken.OnboardPowerUp01) {
      MasterAudio.PlaySound("sfx-openbottle");
      MasterAudio.PlaySound("sfx_powerup1", 1f, null, 0.2f);
      tokenSpriteUpLayer.gameObject.SetActive(true);
      tokenSpriteUpLayer.sprite = Board.board.getTokenSprite("onboard_powerup_01_empty");
      tokenSpriteUpLayer.color = new Color(1, 1, 1, 0);
      PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1", transform.position, Quaternion.identity);

      DOTween.ToAlpha(() => tokenSpriteUpLayer.color, x => tokenSpriteUpLayer.color = x, 1f, 0.5f).OnComplete(() => {
        tokenSprite.sprite = Board.board.getTokenSprite("onboard_powerup_01_empty");
        tokenSpriteUpLayer.gameObject.SetActive(false);
        DOTween.To(() => Alpha, x => Alpha = x, 0f, 0.5f);
      });

      AnimandoTween = true;
      transform.DOScale(new Vector3(0, 0, 1), 1f).SetEase(Ease.InBounce).OnComplete(() => {
        // Morrendo is set just before Mata, so the nested ExplodePowerUp call that Mata makes for
        // special types returns at once; the Update fade then finishes the piece.
        if (!Morrendo) {
          Morrendo = true;
          Mata(1f, true);
        }
      });

      MasterAudio.PlaySound("sfx_powerup1");
      return;

    } else if (Info.TipoToken == TipoToken.OnboardPowerUp03) {
      // Set immediately so a repeated trigger during the 1.4 s shrink returns at the top; the
      // delayed Mata routes back here and also returns.
      Morrendo = true;

      PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp4", transform.position, Quaternion.identity);
      transform.DOScale(new Vector3(0, 0, 1), 1.4f).OnComplete(() => {
        Mata(1);
      });
      MasterAudio.PlaySound("sfx_powerup4");
      CameraShake.ShakeAll();

    }

    // Row and column specials reach this point and disappear through the Morrendo fade in Update.
    Morrendo = true;

  }

  /// <summary>
  /// Runes are never taken by blasts; they only leave by reaching the bottom (see FixedUpdate).
  /// </summary>
  private bool PodeSerMorto() {
    return (Info.TipoToken != TipoToken.Rune);
  }

  /// <summary>
  /// After the delay, the tab first gets a chance to break whatever it holds. Only when
  /// QuebraSeTiverAlgo returns false does the piece die and shrink. Every refusal unblocks the
  /// piece so it can be hit again. The shrink lasts 0.5 × Speed seconds, so Speed 2 gives 1 s.
  /// </summary>
  public IEnumerator KillToken(float _Delay, float Speed = 1f) {
    yield return new WaitForSeconds(_Delay);

    if (!Anexadoem.QuebraSeTiverAlgo()) {

      if (Mata(1, true)) {
        transform.DOScale(new Vector3(0, 0, 1), 0.5f * Speed);
      } else {
        Blocked = false;
      }
    } else {
      Blocked = false;
    }
  }

  /// <summary>
  /// Spawned by PoolManager.
  /// </summary>
  public void OnSpawned() {
    tokenSprite.sortingOrder = 0;
    gameObject.GetComponent<SpriteRenderer>().enabled = true;
    runeSprite.gameObject.SetActive(false);
    JaChecouLaterais = false;
    tokenSprite.color = Color.white;
    BlockedID = 0;
    // Restored here; FixedUpdate also restores it for an ordinary piece that has rested for a
    // second.
    Info.PodeCair = true;
    transform.eulerAngles = Vector3.zero;
    FadeOutMultiplier = 1f;
    transform.localScale = Vector3.one;
    tokenSprite.transform.localScale = Vector3.one;
    Board.board.ParadoTickCount = 0;
    EmMovimento = 2;
    TempoParado = 0;
    tokenSprite.GetComponent<SpriteRenderer>().sortingOrder = 5;
    Aparecendo = true;
    AnimandoTween = false;
    Morrendo = false;
    Blocked = false;
    tokenSprite.transform.localScale = Vector3.one;
    JaQuebrouCoisasEmbaixo = false;
    SpawnAoMorrer = "";
    Rotation = 0;


    PresoPattern = TabObstacle.None;
    GetComponent<Renderer>().enabled = true;
    Board.board.TokenList.Add(this);
  }

  /// <summary>
  /// Despawned by PoolManager. Meaning an powerup can be spawned
  /// </summary>
  public void OnDespawned() {
    // A tween still running on the piece, such as a special's shrink or a rune's endless sway,
    // ends with it, so it reaches no piece that reuses this one.
    transform.DOKill();
    runeSprite.transform.DOKill();
    // Despawn nulls Anexadoem just before despawning, which moves the current tab into
    // _lastanexadoem; the fallback covers a piece that never had an earlier tab.
    BoardTab RespawnIn = _lastanexadoem;
    if (!RespawnIn)
      RespawnIn = Anexadoem;
    if (SpawnAoMorrer == "OnboardPowerUp01") {
      Board.board.Tabs[RespawnIn.Coluna, RespawnIn.Linha].SpawnToken(true, TipoToken.OnboardPowerUp01);
    } else if (SpawnAoMorrer == "OnboardPowerUp02a") {
      Board.board.Tabs[RespawnIn.Coluna, RespawnIn.Linha].SpawnToken(true, TipoToken.OnboardPowerUp02a);
    } else if (SpawnAoMorrer == "OnboardPowerUp02b") {
      Board.board.Tabs[RespawnIn.Coluna, RespawnIn.Linha].SpawnToken(true, TipoToken.OnboardPowerUp02b);
    } else if (SpawnAoMorrer == "OnboardPowerUp03") {
      Board.board.Tabs[RespawnIn.Coluna, RespawnIn.Linha].SpawnToken(true, TipoToken.OnboardPowerUp03);
    } else if (SpawnAoMorrer == "skull") {
      Board.board.Tabs[RespawnIn.Coluna, RespawnIn.Linha].SpawnToken(true, TipoToken.Imp);
    } else if (SpawnAoMorrer != "") {
      Token token = Board.board.Tabs[RespawnIn.Coluna, RespawnIn.Linha].SpawnToken(true, TipoToken.Token);
      token.TrocaTipo(SpawnAoMorrer);
      token.transform.localScale = new Vector3(0, 0, 1);
      token.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
    }

    // If the tab already holds another piece, such as the replacement just spawned, only the
    // private field is cleared so the newcomer stays attached.
    if (Anexadoem) {
      if (Anexadoem.Token == this) {
        Anexadoem = null;
      } else {
        _anexadoem = null;
      }
    }
    CombinandoCom.Clear();
    CombinandoComColuna.Clear();
    CombinandoComLinha.Clear();
    Board.board.TokenList.Remove(this);
    Board.board.SkullList.Remove(this);
    Board.board.RunesList.Remove(this);

    // Every ordinary piece removed counts toward Statistics.Tokens and toward each unlocked
    // PowerUpSave.
    if (Info.TipoToken == TipoToken.Token) {
      Board.board.Statistics.Tokens++;
      foreach (PowerUpSave pus in Main.main.Player.SaveData.PowerUp) {
        if (pus.Unlocked) {
          pus.Tokens++;
        }
      }
    }
    // Outside editor mode, a rune reports its sprite name to LevelObjectives.
    if (!Board.board.EditorMode && Info.TipoToken == TipoToken.Rune) {
      LevelObjectives.instance.RuneFound(runeSprite.sprite.name);
    }

    // Only ordinary pieces, as Init counts them.
    if (Info.TipoToken == TipoToken.Token)
      Board.board.TotalTokensLivres--;

    // Removal objectives only count while the board is playing.
    if (Board.board.isPlaying()) {
      if (Info.TipoToken == TipoToken.Rock)
        Board.board.Objectives.Rock.QtdeCompleted++;
      if (Info.TipoToken == TipoToken.Grass)
        Board.board.Objectives.Grass.QtdeCompleted++;
      if (Info.TipoToken == TipoToken.Imp)
        Board.board.Objectives.Imp.QtdeCompleted++;
      if (Info.TipoToken == TipoToken.Metal)
        Board.board.Objectives.Metal.QtdeCompleted++;
    }
  }

  /// <summary>
  /// Picks uniformly among ordinary pieces that PodeCair allows (idle, unobstructed, not swapping
  /// or shuffling); returns null when there are none.
  /// </summary>
  public static Token RandomToken() {
    List<Token> Tokens = new List<Token>();
    foreach (Token t in Board.board.TokenList) {
      if (t) {
        if (t.PodeCair()) {
          if (t.Info.TipoToken == TipoToken.Token) {
            Tokens.Add(t);
          }
        }
      }
    }
    if (Tokens.Count > 0) {
      return Tokens[Random.Range(0, Tokens.Count)];
    } else {
      return null;
    }
  }

  /// <summary>
  /// Picks a random idle piece whose type is not Token, else an ordinary piece held by an obstacle
  /// or on a gold tile; returns null when neither candidate list has entries.
  /// </summary>
  public static Token RandomTokenPreso() {
    List<Token> Tokens = new List<Token>();
    List<Token> UpperLayerTokens = new List<Token>();
    foreach (Token t in Board.board.TokenList) {
      if (t) {
        if (t.Info.TipoToken != TipoToken.Token) {
          if (!t.Aparecendo && !t.AnimandoTween && !t.Morrendo && !t.Blocked && t.BlockedMatchTickCount <= 0 && !DOTween.IsTweening(t.transform)) {
            Tokens.Add(t);
          }
        } else {
          if (t)
            if (t.Info.TipoToken == TipoToken.Token)
              if (t.PresoPattern != TabObstacle.None || t.Anexadoem.GoldTile > 0) {
                UpperLayerTokens.Add(t);
              }
        }
      }
    }
    if (Tokens.Count > 0) {
      return Tokens[Random.Range(0, Tokens.Count)];
    } else if (UpperLayerTokens.Count > 0) {
      return UpperLayerTokens[Random.Range(0, UpperLayerTokens.Count)];
    } else {
      return null;
    }
  }

  /// <summary>
  /// Ignores input unless the board is playing, the UI is unblocked, moves and time remain, the
  /// pointer is off UI, and only one touch is down. Tapping the already-selected special piece
  /// detonates it. Otherwise the first tap selects, a tap on an orthogonal neighbour swaps and
  /// clears the selection, and any other tap moves the selection here.
  /// </summary>
  private void OnMouseDown() {
    if (Board.board.Status != BoardStatus.bsPlaying || Main.main.BlockedUITickCount > 0)
      return;

    if (!Board.board.HasMovementsAvailable()) {
      return;
    }
    if (!Board.board.HasTimeLeft()) {
      return;
    }
    if (EventSystem.current.IsPointerOverGameObject()) {
      return;
    }

    if (Input.touchCount > 1) {
      return;
    }

    if (Board.board.TokenSelecionado == this &&
        (Info.TipoToken == TipoToken.OnboardPowerUp01 ||
        Info.TipoToken == TipoToken.OnboardPowerUp02a ||
        Info.TipoToken == TipoToken.OnboardPowerUp02b ||
        Info.TipoToken == TipoToken.OnboardPowerUp03))
      ExplodePowerUp();

    if (PodeFocar(true)) {
      if (Board.board.TokenSelecionado == null) {
        Board.board.TokenSelecionado = this;
      } else {
        if (EstaDoLadinho(Board.board.TokenSelecionado)) {
          TrocaPosicoes(Board.board.TokenSelecionado);
          Board.board.TokenSelecionado = null;
        } else {
          //Switch token to this one
          Board.board.TokenSelecionado = this;
        }
      }
    }
  }
  /// <summary>
  /// Drag-to-swap: with the button held over another piece adjacent to the selection, the two swap.
  /// A non-adjacent drag returns without changing focus. TokenEmFoco drives the hover growth in
  /// Update.
  /// </summary>
  private void OnMouseEnter() {
    if (Board.board.Status != BoardStatus.bsPlaying || Main.main.BlockedUITickCount > 0)
      return;
    Board.board.TokenMouseOver = this;

    if (PodeFocar(true)) {
      if (Input.GetMouseButton(0) && Board.board.TokenSelecionado != null && Board.board.TokenSelecionado != this) {
        if (EstaDoLadinho(Board.board.TokenSelecionado)) {
          TrocaPosicoes(Board.board.TokenSelecionado);
          Board.board.TokenSelecionado = null;
        } else {
          return;
        }
      }
      Board.board.TokenEmFoco = this;
    }
  }
  private void OnMouseUp() {
  }
  /// <summary>
  /// Clears focus and hover even when the board is not playing, so no piece stays enlarged.
  /// </summary>
  private void OnMouseExit() {
    Board.board.TokenEmFoco = null;
    Board.board.TokenMouseOver = null;
  }

  /// <summary>
  /// Flood fill over the four orthogonal neighbours with the same TokenID. TokensSelecionados
  /// doubles as the visited set, so each piece is added once and the recursion ends. For example,
  /// an L of four same-ID pieces all end up selected, with recursion as deep as the group.
  /// </summary>
  public void SelecionaVizinhos() {
    if (!Board.board.TokensSelecionados.Contains(this)) {
      Board.board.TokensSelecionados.Add(this);
      Token VizinhoEsquerdo = Board.board.BoardTokenInColunaLinha(Anexadoem.Coluna - 1, Anexadoem.Linha);
      if (VizinhoEsquerdo)
        if (VizinhoEsquerdo.TokenID == TokenID)
          VizinhoEsquerdo.SelecionaVizinhos();

      Token VizinhoDireito = Board.board.BoardTokenInColunaLinha(Anexadoem.Coluna + 1, Anexadoem.Linha);
      if (VizinhoDireito)
        if (VizinhoDireito.TokenID == TokenID)
          VizinhoDireito.SelecionaVizinhos();

      Token VizinhoAcima = Board.board.BoardTokenInColunaLinha(Anexadoem.Coluna, Anexadoem.Linha - 1);
      if (VizinhoAcima)
        if (VizinhoAcima.TokenID == TokenID)
          VizinhoAcima.SelecionaVizinhos();

      Token VizinhoAbaixo = Board.board.BoardTokenInColunaLinha(Anexadoem.Coluna, Anexadoem.Linha + 1);
      if (VizinhoAbaixo)
        if (VizinhoAbaixo.TokenID == TokenID)
          VizinhoAbaixo.SelecionaVizinhos();
    }
  }

  /// <summary>
  /// TempoParado is set to -1 on both pieces to mark them as the most recently moved, which
  /// FazCombinacao uses to place a new special piece where the player acted. With Voltando true, no
  /// OnComplete is attached, so a swap back never triggers AcabouSwap again.
  /// </summary>
  private void TrocaPosicoes(Token trocaCom, bool Voltando = false) {
    if (!Board.board.HasMovementsAvailable()) {
      return;
    }
    if (!Board.board.HasTimeLeft()) {
      return;
    }

    trocaCom.TempoParado = -1;

    TempoParado = -1;
    Board.board.ParadoTickCount = 0;

    FazendoSwapCom = trocaCom;
    trocaCom.FazendoSwapCom = this;
    BoardTab myAnexadoem = trocaCom.Anexadoem;
    BoardTab tAnexadoem = Anexadoem;
    // Both tabs are detached first because the setter clears the old tab's Token; assigning
    // crosswise without this would wipe the first piece out of its new tab.
    trocaCom.Anexadoem = null;
    Anexadoem = null;
    Anexadoem = myAnexadoem;
    trocaCom.Anexadoem = tAnexadoem;

    if (!Voltando) {
      // Only this piece's tween calls AcabouSwap, so the match check runs once per swap. Both
      // tweens read positions before either piece has moved.
      transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnComplete(AcabouSwap);
    } else {
      transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine);
    }
    trocaCom.transform.DOMove(transform.position, 0.2f).SetEase(Ease.OutSine);

    MasterAudio.PlaySound("sfx-token-swap");
    MasterAudio.PlaySound("sfx-token-move");
  }

  /// <summary>
  /// Re-checks runs for both swapped pieces. With no run on either side, it detonates any special
  /// piece involved, or else swaps back with the wrong-move sound. Otherwise it detonates specials,
  /// resolves both runs, and reports a valid move.
  /// </summary>
  private void AcabouSwap() {
    Board.board.ParadoTickCount = 0;
    Board.board.CheckNoMoreMoves = 0;

    TempoParado = 0;
    FazendoSwapCom.TempoParado = 0;

    CheckCombinandoCom();
    FazendoSwapCom.CheckCombinandoCom();

    // Special pieces never form runs themselves, since their TokenID is -1 and PodeCombinar
    // rejects them, so a swap involving one usually lands here.
    if (CombinandoComTotal == 0 && FazendoSwapCom.CombinandoComTotal == 0) {

      if (Info.TipoToken == TipoToken.OnboardPowerUp01 || Info.TipoToken == TipoToken.OnboardPowerUp02a || Info.TipoToken == TipoToken.OnboardPowerUp02b || Info.TipoToken == TipoToken.OnboardPowerUp03) {
        ExplodePowerUp();
        if (FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp01 || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp02a || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp02b || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp03) {
          FazendoSwapCom.ExplodePowerUp();
        }
      } else if (FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp01 || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp02a || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp02b || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp03) {
        FazendoSwapCom.ExplodePowerUp();

      } else {

        // The swap back exchanges the tabs again, while FazendoSwapCom is still set.
        TrocaPosicoes(FazendoSwapCom, true);
        MasterAudio.PlaySound("sfx-wrong-move");
      }
      FazendoSwapCom.FazendoSwapCom = null;
      FazendoSwapCom = null;
      return;

    }

    // Reaching this point means a run exists on at least one side, so a special piece in the swap
    // detonates alongside its partner's match.
    if (Info.TipoToken == TipoToken.OnboardPowerUp01 || Info.TipoToken == TipoToken.OnboardPowerUp02a || Info.TipoToken == TipoToken.OnboardPowerUp02b || Info.TipoToken == TipoToken.OnboardPowerUp03) {
      ExplodePowerUp();
    }

    if (FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp01 || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp02a || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp02b || FazendoSwapCom.Info.TipoToken == TipoToken.OnboardPowerUp03) {
      FazendoSwapCom.ExplodePowerUp();
    }

    // Re-running CheckCombinandoCom on each member fills their own lists, so FazCombinacao can
    // merge a crossing run into an L or T shape.
    if (CombinandoComTotal > 1) {

      foreach (Token T in CombinandoCom) {
        T.CheckCombinandoCom();
      }

      // Verifica novamente
      FazCombinacao();
    }

    if (FazendoSwapCom.CombinandoComTotal > 1) {

      foreach (Token T in FazendoSwapCom.CombinandoCom) {
        T.CheckCombinandoCom();
      }

      // Verifica novamente
      FazendoSwapCom.FazCombinacao();
    }

    // Lists and partner links are cleared on both sides so the next swap starts fresh.
    FazendoSwapCom.CombinandoCom.Clear();
    CombinandoCom.Clear();
    FazendoSwapCom.FazendoSwapCom = null;
    FazendoSwapCom = null;
    // Only swaps that produced a run reach this call; swaps that only detonate specials return
    // above without it.
    Board.board.FezMovimentoValido();
  }

  /// <summary>
  /// True only for the four orthogonal neighbours. With this piece at (3,4), a selection at (3,3)
  /// gives true and one at (4,5) gives false; a null or detached selection gives false.
  /// </summary>
  private bool EstaDoLadinho(Token tokenSelecionado) {
    if (tokenSelecionado == null || !tokenSelecionado.Anexadoem) {
      return false;
    }
    if (tokenSelecionado.Anexadoem.Coluna == Anexadoem.Coluna && tokenSelecionado.Anexadoem.Linha == Anexadoem.Linha - 1) {
      return true;
    } else if (tokenSelecionado.Anexadoem.Coluna == Anexadoem.Coluna - 1 && tokenSelecionado.Anexadoem.Linha == Anexadoem.Linha) {
      return true;
    } else if (tokenSelecionado.Anexadoem.Coluna == Anexadoem.Coluna && tokenSelecionado.Anexadoem.Linha == Anexadoem.Linha + 1) {
      return true;
    } else if (tokenSelecionado.Anexadoem.Coluna == Anexadoem.Coluna + 1 && tokenSelecionado.Anexadoem.Linha == Anexadoem.Linha) {
      return true;
    } else {
      return false;
    }
  }

  /// <summary>
  /// Uses the partial focus check, so an obstructed piece can still be part of a run; the kill path
  /// then breaks its obstacle instead of removing it.
  /// </summary>
  public bool PodeCombinar() {
    return PodeFocar(false) && BlockedMatchTickCount <= 0 && Info.TipoToken == TipoToken.Token;
  }
  /// <summary>
  /// The full check, used for input, also requires no obstacle and Info.PodeCair.
  /// </summary>
  public bool PodeFocar(bool _ChecagemCompleta = true) {
    var ReturnValue = !Morrendo && Anexadoem != null && !Blocked && !Aparecendo && !AnimandoTween && !DOTween.IsTweening(transform) && EmMovimento == 0;
    if (_ChecagemCompleta)
      ReturnValue &=
            (PresoPattern == TabObstacle.None && Info.PodeCair);
    return ReturnValue;
  }

  /// <summary>
  /// Combinando is cleared every fixed step, so the mark FazCombinacao sets only shields
  /// TempoParado from the slide until then.
  /// </summary>
  public void FixedUpdate() {

    Combinando = false;

    if (!Anexadoem) {
      DesanexadoTickCount += Time.deltaTime;
      // A piece left without a tab for over 3 seconds is killed, which also covers a rune detached
      // at the bottom with no matching objective.
      if (DesanexadoTickCount > 3) {
        Mata(1, true);
      }
    }

    if (FazendoShuffleCom != null)
      if (!FazendoShuffleCom.gameObject.activeSelf || FazendoShuffleCom.FazendoShuffleCom != this)
        FazendoShuffleCom = null;

    if (Board.board.EditorMode) {
      GetComponent<Collider>().enabled = false;
    }

    if (BlockedMatchTickCount > 0)
      BlockedMatchTickCount -= Time.fixedDeltaTime;

    // Ordinary pieces that lost PodeCair get it back after one second at rest.
    if (Info.TipoToken == TipoToken.Token && !Info.PodeCair && TempoParado >= 1) {
      Info.PodeCair = true;
    }

    // Deactivate boosters focus when booster is null
    if (LevelPowerUpBar.instance) {
      if (LevelPowerUpBar.instance.ActivePowerUp == null) {
        FocoPoder.gameObject.SetActive(false);
        FocoPoderTop.gameObject.SetActive(false);
        NotValid.gameObject.SetActive(false);
      } else {
        FocoPoder.gameObject.SetActive((LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Bomb || LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.BlackHole) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
        FocoPoderTop.gameObject.SetActive((LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Bomb && LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.BlackHole) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
        NotValid.gameObject.SetActive(Board.board.TokenMouseOver == this && !LevelPowerUpBar.instance.TokensAfetados.Contains(this));
      }
    }

    // The selection effect runs for the single selected piece and for any piece in a
    // SelecionaVizinhos group.
    _TokenSelecionadoEffect.enabled = Anexadoem != null && (Board.board.TokenSelecionado == this || Board.board.TokensSelecionados.Contains(this));

    // Counter-rotates against the board so pieces stay upright; Rotation, set by TweenRotation, is
    // added on the z axis before negating.
    this._transform.localEulerAngles = -new Vector3(Board.board.cachedTransform.localEulerAngles.x, Board.board.cachedTransform.localEulerAngles.y, Board.board.cachedTransform.localEulerAngles.z + Rotation);

    // A settled rune that is not swapping and has no visible tab below it is detached. If a
    // LevelItem objective names its sprite, it plays the found effect and despawns; Despawn's
    // IsSpawned guard makes repeated calls in the loop harmless.
    if (Info.TipoToken == TipoToken.Rune && ChegouNoFinalDaTela() && EmMovimento == 0 && !FazendoSwapCom) {
      Desanexa();

      for (int i = 0; i < LevelObjectives.instance.Objectives.Count; i++) {
        var P = LevelObjectives.instance.Objectives[i];
        if (P.ObjectiveType == ObjectiveType.LevelItem && P.ObjectiveItem.Item == runeSprite.sprite.name) {
          // Creates Particle

          Transform TE = PoolManager.Pools["BoardItems"].Spawn("RuneFound", transform.position, Quaternion.identity);
          var RuneFoundEffect = TE.GetComponent<RuneFound>();

          RuneFoundEffect.Play(runeSprite.sprite);

          // Destrói a runa
          Despawn();
        }
      }
    }
  }

  /// <summary>
  /// True when no visible tab lies below the piece's tab in its column. Hidden tabs do not count:
  /// with rows 7 and 8 hidden, a rune on row 6 is already at the bottom.
  /// </summary>
  private bool ChegouNoFinalDaTela() {
    if (!Anexadoem)
      return false;
    bool RuneFound = true;
    for (int i = Anexadoem.Linha + 1; i <= Board.board.Info.TotalLinhas - 1; i++) {
      if (Board.board.Tabs[Anexadoem.Coluna, i].Visible) {
        RuneFound = false;
      }
    }
    return RuneFound;
  }

  private void Update() {

    if (Anexadoem != null) {
      // The piece's alpha follows its tab's sprite alpha times Alpha, and the obstacle and rune
      // copy that colour.
      tokenSprite.color = new Color(tokenSprite.color.r, tokenSprite.color.g, tokenSprite.color.b, Anexadoem.TabSprite.color.a * Alpha);
      Obstacle.color = tokenSprite.color * ObstacleAlpha;
      runeSprite.color = tokenSprite.color;

      // The hovered piece grows by 0.5 per second up to 1.1, which takes 0.2 s from 1.0; other
      // pieces shrink back to 1 at the same rate.
      if (!Morrendo && !Blocked && !Aparecendo && !AnimandoTween) {
        if (Board.board.TokenEmFoco == this) {
          transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime / 2, transform.localScale.y + Time.deltaTime / 2, transform.localScale.z);
          if (transform.localScale.x > 1.1f)
            transform.localScale = Vector3.one * 1.1f;
        }
        else {
          transform.localScale = new Vector3(transform.localScale.x - Time.deltaTime / 2, transform.localScale.y - Time.deltaTime / 2, transform.localScale.z);
          if (transform.localScale.x < 1f)
            transform.localScale = Vector3.one;
        }
      }
    }

    // Counts seconds since the piece last moved; the slide resets it to 0 and TrocaPosicoes sets
    // it to -1.
    TempoParado += Time.deltaTime;
    if (EmMovimento > 0) {
      MovimentoTime += Time.deltaTime;
    } else {
      if (MovimentoTime > 0) {
        MovimentoTime -= Time.deltaTime;
      } else {
        MovimentoTime = 0;
      }
    }

    
    // Everything below (bounce, frame countdown, fades and the slide) only runs while the board is
    // playing.
    if (!Board.board.isPlaying())
      return;


    // Four frames after landing, a piece that moved for over 0.1 s hops 10 units up over 0.08 s
    // and bounces back down.
    if (NeedCheckPrecisaQuicar > 0) {
      NeedCheckPrecisaQuicar--;
      if (NeedCheckPrecisaQuicar == 0) {
        if (MovimentoTime > 0.1f) {
          transform.DOLocalMoveY(10, 0.08f).SetEase(Ease.OutSine).SetRelative();
          transform.DOLocalMoveY(-10, 0.05f).SetRelative().SetEase(Ease.OutSine).SetDelay(0.08f).SetEase(Ease.OutBounce);
        }
      }
    }

    if (EmMovimento > 0)
      EmMovimento--;

    // Alpha drops by FadeOutSpeed × FadeOutMultiplier per second; with FadeOutSpeed 2 and a
    // multiplier of 1, the piece is gone in 0.5 s.
    if (Morrendo) {
      Alpha -= Time.deltaTime * Board.board.Configuration.FadeOutSpeed * FadeOutMultiplier;
      if (Alpha <= 0) {
        Extermina();
      }
    }
    // With FadeIn off, Init already set Alpha to 1, so this clears Aparecendo on the first playing
    // frame.
    if (Aparecendo) {
      Alpha += Time.deltaTime * Board.board.AparecendoSpeed;
      if (Alpha > 1) {
        Alpha = 1;
        Aparecendo = false;
      }
    }

    // The slide toward the tab only runs for an attached piece that is not blocked, shuffling or
    // tweening.
    if (_anexadoem != null && !Blocked && !FazendoShuffleCom && !DOTween.IsTweening(transform)) {
      if (_transform.position.y != Anexadoem.cachedTransform.position.y) {
        // Downward moves run at QuedaSpeed and snap onto the tab. Upward moves run at 300 units
        // per second and are held at 30 above the tab, after which the downward branch brings the
        // piece back, so a piece below its tab overshoots and then settles.
        if (_transform.position.y > Anexadoem.cachedTransform.position.y) {
          _transform.Translate(0, -Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0);
          Board.board.ParadoTickCount = 0;
          if (_transform.position.y < Anexadoem.cachedTransform.position.y) {
            _transform.position = new Vector3(_transform.position.x, Anexadoem.cachedTransform.position.y, _transform.position.z);
            if (Caindo) {
              NeedCheckPrecisaQuicar = 4;
            }
            Caindo = false;

            MasterAudio.PlaySound("sfx-token-move");

          }
        } else {
          _transform.Translate(0, Time.deltaTime * 300, 0);
          Board.board.ParadoTickCount = 0;
          if (_transform.position.y > Anexadoem.cachedTransform.position.y + 30) {
            _transform.position = new Vector3(_transform.position.x, Anexadoem.cachedTransform.position.y + 30, _transform.position.z);
          }
        }
        if (!Blocked && !Combinando) {
          TempoParado = 0;
        }
        EmMovimento = 1;
      }

      // Sideways moves run at QuedaSpeed in both directions and snap onto the tab's x.
      if (_transform.position.x != Anexadoem.cachedTransform.position.x) {
        if (_transform.position.x < Anexadoem.cachedTransform.position.x) {
          _transform.Translate(Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0, 0);
          Board.board.ParadoTickCount = 0;
          if (_transform.position.x > Anexadoem.cachedTransform.position.x) {
            _transform.position = new Vector3(Anexadoem.cachedTransform.position.x, _transform.position.y, _transform.position.z);
          }
        } else {
          _transform.Translate(-Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0, 0);
          Board.board.ParadoTickCount = 0;
          if (_transform.position.x < Anexadoem.cachedTransform.position.x) {
            _transform.position = new Vector3(Anexadoem.cachedTransform.position.x, _transform.position.y, _transform.position.z);
          }
        }
        EmMovimento = 1;
        Board.board.LastMovementTickCount = 0;
        if (!Blocked && !Combinando) {
          TempoParado = 0;
        }
      }
    }
  }

  /// <summary>
  /// Blocks the piece and resets the hint timer. An attached ordinary piece asks a gold tile to
  /// take its special token, counts toward token objectives, and breaks its neighbouring tabs once,
  /// guarded by JaChecouLaterais.
  /// </summary>
  public void BeforeDespawn(bool CriaPowerUp = true, bool QuebraLaterais = true) {
    SetBlocked("BeforeDespawn");
    Board.board.HintTickCount = 0;
    if (Info.TipoToken == TipoToken.Token && Anexadoem) {
      if (Anexadoem.GoldTile > 0)
        Anexadoem.KillSpecialTokenIfPossible(this);
      CheckObjectiveParticle();
      JaQuebrouCoisasEmbaixo = true;
    }
    if (Info.TipoToken == TipoToken.Token & QuebraLaterais)
      if (!JaChecouLaterais) {
        QuebraAnexadoLaterais();
      }
  }

  /// <summary>
  /// Only counts toward the five token objectives; no particle is spawned here.
  /// </summary>
  private void CheckObjectiveParticle() {
    SpawnParticleIfCan(Board.board.Objectives.Token1);
    SpawnParticleIfCan(Board.board.Objectives.Token2);
    SpawnParticleIfCan(Board.board.Objectives.Token3);
    SpawnParticleIfCan(Board.board.Objectives.Token4);
    SpawnParticleIfCan(Board.board.Objectives.Token5);
  }

  /// <summary>
  /// Counts only objectives that exist, are not complete, and whose spriteId equals this piece's
  /// sprite name.
  /// </summary>
  public void SpawnParticleIfCan(BoardObjective _objective) {
    if (_objective.ExistsAndNotCompleted() && Info.TokenSprite == _objective.spriteId) {
      _objective.QtdeCompleted++;
    }
  }

  /// <summary>
  /// The IsSpawned guard makes repeated calls harmless. Detaching first frees the tab and records
  /// it as _lastanexadoem for OnDespawned.
  /// </summary>
  public void Despawn() {
    if (PoolManager.Pools["BoardItems"].IsSpawned(transform)) {
      Anexadoem = null;
      PoolManager.Pools["BoardItems"].Despawn(transform);
    }
  }



  /// <summary>
  /// Called after the pool spawn. It configures the type, attaches the piece to its tab, places it
  /// 10 units nearer in z, and applies the sprite; an empty TokenSprite makes TrocaTipo pick a
  /// random available name.
  /// </summary>
  public void Init(BoardTab _startat, bool FadeIn, TipoToken _tipo, Sprite RuneSprite = null) {

    Info.Configure(_tipo);
    gameObject.transform.localScale = Vector3.one;
    Anexadoem = _startat;
    transform.position = new Vector3(Anexadoem.transform.position.x, Anexadoem.transform.position.y, Anexadoem.transform.position.z - 10);
    TrocaTipo(Info.TokenSprite);
    Alpha = 0;
    gameObject.transform.parent = Board.board.transform;
    Aparecendo = true;
    if (!FadeIn) {
      Alpha = 1;
    }

    // Caso seja uma skull ou onboard powerup...

    if (Info.TipoToken == TipoToken.OnboardPowerUp01 ||
        Info.TipoToken == TipoToken.OnboardPowerUp02a ||
        Info.TipoToken == TipoToken.OnboardPowerUp02b ||
        Info.TipoToken == TipoToken.OnboardPowerUp03) {
      AnimandoTween = true;

      tokenSprite.transform.localScale = new Vector3(0, 0, 1);
      tokenSprite.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
        AnimandoTween = false;
      });
    }

    // Imps grow the whole transform in and register in SkullList.
    if (Info.TipoToken == TipoToken.Imp) {
      AnimandoTween = true;
      MasterAudio.PlaySound("sfx_imp_grow");
      transform.localScale = new Vector3(0, 0, 1);
      transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() => {
        AnimandoTween = false;
      });
      Board.board.SkullList.Add(this);
    }

    // Runes hide the main sprite and show runeSprite, swaying between -8 and 8 degrees and pulsing
    // in scale until despawned, and register in RunesList.
    if (Info.TipoToken == TipoToken.Rune) {
      GetComponent<SpriteRenderer>().enabled = false;
      runeSprite.sprite = RuneSprite;
      runeSprite.gameObject.SetActive(true);
      Board.board.RunesList.Add(this);
      runeSprite.transform.localEulerAngles = new Vector3(0, 0, -8);
      runeSprite.transform.DOLocalRotate(new Vector3(0, 0, 8), 3).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
      runeSprite.transform.DOScale(new Vector3(85, 85, 85), 4).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    if (Info.TipoToken == TipoToken.Token)
      Board.board.TotalTokensLivres++;
  }

  /// <summary>
  /// Only checks lasting locks, unlike PodeCair, which also rejects transient animation states.
  /// </summary>
  public bool TemAlgumaTravaParaCair() {
    return (Blocked || !Info.PodeCair || PresoPattern != TabObstacle.None);
  }

  /// <summary>
  /// True only when no animation, fade, block, obstacle, shuffle or swap is holding the piece.
  /// </summary>
  public bool PodeCair() {
    // Usado no método CheckCair para indicar que esse Token pode cair.
    return (!Aparecendo && !AnimandoTween && !Morrendo && !Blocked && Info.PodeCair && PresoPattern == TabObstacle.None && !DOTween.IsTweening(transform) && BlockedMatchTickCount <= 0 && FazendoShuffleCom == null && FazendoSwapCom == null);
  }

  /// <summary>
  /// Requires a tab; it is dereferenced before the setter runs.
  /// </summary>
  public void Desanexa() {
    Anexadoem.Token = null;
    Anexadoem = null;
  }

  /// <summary>
  /// Merges this piece's runs with each member's own runs (one level deep) into TokensAMatar
  /// without duplicates, and marks them Combinando. The most recently moved unobstructed member
  /// becomes the place where the score and any special piece appear.
  /// </summary>
  public void FazCombinacao() {
    if (HintArrow.instance != null)
      HintArrow.instance.Hide();

    List<Token> TokensAMatar = new List<Token>();
    TokensAMatar.Add(this);

    Token MenosTempoParado = this;
    for (int i = 0; i < CombinandoCom.Count; i++) {
      var t = CombinandoCom[i];
      t.Combinando = true;
      // Swapped pieces start at TempoParado -1, so they usually win this comparison and the
      // special piece appears where the player moved.
      if (t.TempoParado < MenosTempoParado.TempoParado && t.PresoPattern == TabObstacle.None) {
        MenosTempoParado = t;
      }
      if (!TokensAMatar.Contains(t))
        TokensAMatar.Add(t);
      for (int j = 0; j < t.CombinandoCom.Count; j++) {
        var t2 = t.CombinandoCom[j];
        t2.Combinando = true;
        if (t2.TempoParado < MenosTempoParado.TempoParado && t2.PresoPattern == TabObstacle.None) {
          MenosTempoParado = t2;
        }
        if (!TokensAMatar.Contains(t2))
          TokensAMatar.Add(t2);
      }
    }
    Board.board.Statistics.Matchs++;

    CombinandoCom.Clear();

    // A special piece is made from 4 pieces on Expert or 5 or more otherwise. Sets that already
    // hold a special piece or an obstructed piece take the normal kill path, so obstacles break.
    if ((Main.main.Player.SaveData.Difficulty == Difficulty.Expert && TokensAMatar.Count == 4) || TokensAMatar.Count >= 5) {
      if (!TemPowerUp(TokensAMatar) && !TemPreso(TokensAMatar)) {

        // DEVE CRIAR POWERUP
        Token PegaPosicaoDoTokenComTempoMenorParado = MenosTempoParado;

        // Each member slides to the chosen spot, pops and despawns. The chosen member carries
        // SpawnAoMorrer, so its OnDespawned spawns the special piece in its last tab.
        foreach (Token T in TokensAMatar) {
          T.CombinandoCom.Clear();
          T.CombinandoComLinha.Clear();
          T.CombinandoComColuna.Clear();
          T.BeforeDespawn(false, false);
          // Ao invés de KillMatch, ele simplesmente vai na direção do combo e depois desaparece sem a brilha.
          T.transform.DOMove(PegaPosicaoDoTokenComTempoMenorParado.transform.position, 0.4f).SetEase(Ease.OutSine).SetDelay(0.2f);
          T.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).SetEase(Ease.InOutBounce);
          T.transform.DOScale(new Vector3(0, 0, 0), 0.3f).SetDelay(0.3f).SetEase(Ease.InBack).OnComplete(T.Despawn);
          T.QuebraAnexadoLaterais();
        }

        // default means 4
        bool PowerUp03 = false;
        // Any pair that differs in both row and column means the set is not one line, so it forms
        // an L or T. For example, (2,5),(3,5),(4,5) plus (4,6),(4,7): (2,5) against (4,7) gives
        // OnboardPowerUp03. Straight runs are needed on both arms, so a set of 4 is always a
        // single line.
        for (int j = 0; j < TokensAMatar.Count; j++) {
          Token t1 = TokensAMatar[j];
          for (int i = 0; i < TokensAMatar.Count; i++) {
            Token t2 = TokensAMatar[i];
            if (t2.Anexadoem.Linha != t1.Anexadoem.Linha && t2.Anexadoem.Coluna != t1.Anexadoem.Coluna) {
              PowerUp03 = true;
              break;
            }
          }
          if (PowerUp03) {
            break;
          }
        }
        if (PowerUp03) {
          PegaPosicaoDoTokenComTempoMenorParado.SpawnAoMorrer = "OnboardPowerUp03";
        } else {
          if (TokensAMatar.Count == 4) {
            PegaPosicaoDoTokenComTempoMenorParado.SpawnAoMorrer = "OnboardPowerUp01";
          } else if (TokensAMatar.Count >= 5) {
            // The first entry is this piece and the second is a neighbour in the same line, so
            // equal rows mean a horizontal line (02a) and otherwise a vertical one (02b).
            PegaPosicaoDoTokenComTempoMenorParado.SpawnAoMorrer = TokensAMatar[0].Anexadoem.Linha == TokensAMatar[1].Anexadoem.Linha ? "OnboardPowerUp02a" : "OnboardPowerUp02b";
          } else {
            PegaPosicaoDoTokenComTempoMenorParado.SpawnAoMorrer = tokenSprite.sprite.name;
          }
        }

        Board.board.Statistics.Bomb++;

        MasterAudio.PlaySound("sfx-token-match");

        MasterAudio.PlaySound("sfx_generate_powerup");
        
        // Score is 30 + 30 × (n − 3): 30 for 3, 60 for 4, 90 for 5, multiplied by the current
        // bonus, which then rises.
        ScoreEffect.Spawn((30 + (30 * (TokensAMatar.Count - 3))), PegaPosicaoDoTokenComTempoMenorParado.Anexadoem.transform.position, Board.board.Statistics.BonusMultiplier);
        Board.board.Statistics.AddBonusMultiplier();

        return;

      }
    }

    ScoreEffect.Spawn((30 + (30 * (TokensAMatar.Count - 3))), MenosTempoParado.Anexadoem.transform.position, Board.board.Statistics.BonusMultiplier);
    Board.board.Statistics.AddBonusMultiplier();

    // KillMatch turns obstructed members into an obstacle break and skips members already blocked.
    foreach (Token T in TokensAMatar) {
      T.KillMatch();
      T.CombinandoCom.Clear();
      T.CombinandoComLinha.Clear();
      T.CombinandoComColuna.Clear();
    }

    MasterAudio.PlaySound("sfx_break");
    MasterAudio.PlaySound("sfx-token-match");
  }

  /// <summary>
  /// Marks the piece so BeforeDespawn does not repeat this, then asks each existing neighbouring
  /// tab to break what it holds, passing this piece's BlockedID.
  /// </summary>
  private void QuebraAnexadoLaterais() {
    JaChecouLaterais = true;
    if (Anexadoem.Left) {
      Anexadoem.Left.QuebraSeTiverAlgo(BlockedID);
    }

    if (Anexadoem.Right) {
      Anexadoem.Right.QuebraSeTiverAlgo(BlockedID);
    }

    if (Anexadoem.Top) {
      Anexadoem.Top.QuebraSeTiverAlgo(BlockedID);
    }

    if (Anexadoem.Down) {
      Anexadoem.Down.QuebraSeTiverAlgo(BlockedID);
    }
  }

  private bool TemPowerUp(List<Token> tokensAMatar) {
    foreach (Token t in tokensAMatar) {
      if (t.Info.TipoToken == TipoToken.OnboardPowerUp01 || t.Info.TipoToken == TipoToken.OnboardPowerUp02a || t.Info.TipoToken == TipoToken.OnboardPowerUp02b ||
          t.Info.TipoToken == TipoToken.OnboardPowerUp03) {
        return true;
      }
    }
    return false;
  }

  private bool TemPreso(List<Token> tokensAMatar) {
    foreach (Token t in tokensAMatar) {
      if (t.PresoPattern != TabObstacle.None) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Stored offset that FixedUpdate adds to the counter-rotation.
  /// </summary>
  public void TweenRotation(float Value) {
    Rotation = Value;
  }

  /// <summary>
  /// An obstructed piece loses its obstacle and stays. An already blocked piece is skipped, so a
  /// piece in two runs dies once. Otherwise Alpha fades over 0.3 s before Mata, and a "token" +
  /// TokenID particle (such as "token3_particle") plays for 2.1 s.
  /// </summary>
  private void KillMatch() {
    if (CheckPreso()) {
      return;
    }
    if (Blocked)
      return;
    SetBlocked("KillMatch");

    QuebraAnexadoLaterais();

    DOTween.To(() => Alpha, x => Alpha = x, 0, 0.3f).OnComplete(() => {
      Mata(1, false);
    });
    PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("token" + TokenID.ToString() + "_particle", Anexadoem.transform.position, Quaternion.identity), 2.1f);
  }

  /// <summary>
  /// Breaking either obstacle clears it, plays its effect, scores 150, counts the matching
  /// objective, lowers TotalCurrentThorns and raises TotalTokensLivres. A broken thorn also stops
  /// regrowth on its tab: at Movements 10 it stores 11, and GrowThorn requires Movements above
  /// that, so regrowth waits until 12.
  /// </summary>
  public bool CheckPreso() {
    if (!Anexadoem)
      return false;
    if (PresoPattern != TabObstacle.None) {
      if (PresoPattern == TabObstacle.Liana) {
        PoolManager.Pools["BoardItems"].Spawn("prefab_lianabreak", transform.position, Quaternion.identity);
        MasterAudio.PlaySound("sfx_liana_break");
        PresoPattern = TabObstacle.None;
        ScoreEffect.Spawn(150, transform.position, 1f);
        Board.board.Objectives.Liana.QtdeCompleted++;
        Board.board.TotalCurrentThorns--;
        Board.board.TotalTokensLivres++;
        JaQuebrouCoisasEmbaixo = true;
        return true;
      } else if (PresoPattern == TabObstacle.Thorn1 || PresoPattern == TabObstacle.Thorn2) {
        PoolManager.Pools["BoardItems"].Spawn("prefab_thornbreak", transform.position, Quaternion.identity);
        MasterAudio.PlaySound("sfx_liana_break");
        PresoPattern = TabObstacle.None;
        ScoreEffect.Spawn(150, transform.position, 1f);
        Board.board.Objectives.Thorn.QtdeCompleted++;
        Board.board.TotalCurrentThorns--;
        Board.board.TotalTokensLivres++;
        Anexadoem.BlockGrowThornUntil = Board.board.Statistics.Movements + 1;
      }
      JaQuebrouCoisasEmbaixo = true;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Returns true only when the piece actually starts dying. An obstacle absorbs the hit, appearing
  /// or grow-tweening pieces refuse, and special pieces detonate instead. Ordinary pieces score 30
  /// before those refusals are checked.
  /// </summary>
  public bool Mata(float _fadeOutMultiplier = 1, bool PlaySound = true) {

    FadeOutMultiplier = _fadeOutMultiplier;

    if (CheckPreso()) {
      return false;
    }
    if (PlaySound && !Morrendo && Info.TipoToken == TipoToken.Token) {
      ScoreEffect.Spawn(30, transform.position, 1f);
    }
    if (Aparecendo || (EmMovimento > 0 && AnimandoTween)) {
      return false;
    }
    if (Info.TipoToken == TipoToken.OnboardPowerUp01 ||
         Info.TipoToken == TipoToken.OnboardPowerUp02a ||
         Info.TipoToken == TipoToken.OnboardPowerUp02b ||
         Info.TipoToken == TipoToken.OnboardPowerUp03
         ) {
      ExplodePowerUp();
      return false;
    }

    Morrendo = true;
    SetBlocked("Mata");
    if (PlaySound)
      MasterAudio.PlaySound("sfx-token-match");
    return true;
  }

  /// <summary>
  /// An empty name picks a random entry from AvailableTokens. Ordinary pieces get TokenID by
  /// removing "token" from the name ("token4" gives 4), and int.Parse throws a FormatException when
  /// the rest is not a number.
  /// </summary>
  public void TrocaTipo(string _tokenname = "") {
    tokenname = (_tokenname == "") ? Board.board.Info.AvailableTokens[Random.Range(0, Board.board.Info.AvailableTokens.Count)] : _tokenname;
    Info.TokenSprite = tokenname;
    gameObject.GetComponent<SpriteRenderer>().sprite = Board.board.getTokenSprite(tokenname);
    if (Info.TipoToken == TipoToken.Token) {
      TokenID = int.Parse(tokenname.Replace("token", ""));
    } else {
      TokenID = -1;
    }
  }


  /// <summary>
  /// Places the piece on the tab at once with no slide, at the tab's own z.
  /// </summary>
  public void MovePara(int coluna, int linha) {
    Anexadoem = Board.board.Tabs[coluna, linha];
    Board.board.Tabs[coluna, linha].Token = this;
    // Altura final...
    transform.position = new Vector3(Anexadoem.transform.position.x, Anexadoem.transform.position.y, Anexadoem.transform.position.z);
  }

  /// <summary>
  /// Reassigns the tab and lets the Update slide carry the piece down; Caindo arms the landing
  /// bounce.
  /// </summary>
  public void Derruba(int Col, int Row) {
    Anexadoem = Board.board.Tabs[Col, Row];
    Board.board.Tabs[Col, Row].Token = this;
    NeedCheckPrecisaQuicar = 0;
    Board.board.CheckNoMoreMoves = 0;
    Caindo = true;
  }

  /// <summary>
  /// Pairs two pieces, pulses their scale, and sends each along a Catmull-Rom path through four
  /// random points at z -500 to the other's position over 2 s. Coluna / 25 is integer division, so
  /// column 7 gives a 1 s delay. Only this piece's path calls EndShuffle, and pairing with itself
  /// animates once.
  /// </summary>
  public void FazShuffleCom(Token token2) {
    if (Anexadoem) {
      if (token2.Anexadoem) {
        FazendoShuffleCom = token2;
        token2.FazendoShuffleCom = this;
        float shuffleDelay = (1 + (Anexadoem.Coluna / 25));

        transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetDelay(shuffleDelay);
        if (token2 != this) {
          token2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetDelay(shuffleDelay);
        }

        Vector3[] Caminho = new Vector3[] { transform.position, new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), token2.transform.position };
        transform.DOPath(Caminho, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).OnComplete(EndShuffle).SetDelay(shuffleDelay);

        if (token2 != this) {
          Caminho = new Vector3[] { token2.transform.position, new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), transform.position };
          token2.transform.DOPath(Caminho, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).SetDelay(shuffleDelay);
        }
      }
    }
  }

  /// <summary>
  /// Swaps tabs when the path ends, unless the piece was paired with itself, and clears both
  /// links.
  /// </summary>
  private void EndShuffle() {
    if (FazendoShuffleCom != this)
      TrocaPosicaoCom(FazendoShuffleCom);
    FazendoShuffleCom.FazendoShuffleCom = null;
    FazendoShuffleCom = null;
  }


  /// <summary>
  /// Detaches both pieces and reattaches them crosswise. If a target tab was filled in the
  /// meantime, the piece that would go there is removed instead. It relies on FazendoShuffleCom
  /// being _token, as EndShuffle guarantees.
  /// </summary>
  public void TrocaPosicaoCom(Token _token) {
    var thisAnexadoEm = Anexadoem;
    var _tokenAnexadoEm = _token.Anexadoem;

    Desanexa();
    FazendoShuffleCom.Desanexa();

    if (_tokenAnexadoEm.Token == null) {
      Anexadoem = _tokenAnexadoEm;
    } else {
      Extermina();
    }
    if (_token.Anexadoem == null) {
      _token.Anexadoem = thisAnexadoEm;
    } else {
      _token.Extermina();
    }
  }

  /// <summary>
  /// True only when every entry is an ordinary piece with this TokenID; a null entry gives false.
  /// In help-swap mode only TokenID 7 qualifies, and the first success turns the mode off, moves
  /// the pieces and arrow to the UIGlobal layer and places the help form by this piece's height.
  /// </summary>
  public bool CombinaCom(Token[] boardTokens) {
    if (Board.board.ShowingHelpSwapMode && TokenID != 7)
      return false;
    foreach (Token bt in boardTokens) {
      if (bt)
        if (bt.Info.TipoToken == TipoToken.Token)
          if (bt.TokenID == TokenID) {
            continue;
          }
      return false;
    }

    if (Board.board.ShowingHelpSwapMode) {
      Board.board.ShowingHelpSwapMode = false;
      foreach (Token bt in boardTokens) {
        LevelInterface.instance.formHelp.HelpTokens.Add(bt);
        bt.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
      }
      LevelInterface.instance.formHelp.HelpTokens.Add(this);
      gameObject.layer = LayerMask.NameToLayer("UIGlobal");
      LevelInterface.instance.formHelp.GetComponent<RectTransform>().anchoredPosition = (transform.localPosition.y < 500) ? new Vector2(145, 236) : new Vector2(145, 0);
      LevelInterface.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
    }
    return true;
  }

  /// <summary>
  /// Each shake lasts 1/_speed seconds and repeats (int)(3 × _speed) times; speed 5 gives 0.2 s ×
  /// 15.
  /// </summary>
  public void Treme(float _speed = 1) {
    transform.DOShakeRotation(1 / _speed, new Vector3(0, 0, 15)).SetLoops((int)(3 * _speed), LoopType.Yoyo);
  }

  /// <summary>
  /// Exact comparison works because the Update slide snaps pieces onto their tab.
  /// </summary>
  public bool NaPosicaoAnexado() {
    return (_transform.position.x == Anexadoem.cachedTransform.position.x && _transform.position.y == Anexadoem.cachedTransform.position.y);
  }

  /// <summary>
  /// Walks left and right, then up and down, from the tab, stopping at the first tab without a
  /// matchable piece of the same TokenID. A direction pair with fewer than two hits is dropped, so
  /// only lines of three through this piece count: same ID at columns 2 and 3 with this piece at 4
  /// keeps both. The walk covers indices 1 to TotalColunas-2 (and rows likewise) and clears
  /// Aparecendo on each piece it accepts.
  /// </summary>
  public void CheckCombinandoCom() {
    CombinandoCom.Clear();
    CombinandoComColuna.Clear();
    CombinandoComLinha.Clear();
    if (!Anexadoem)
      return;
    // Verifica alteradas na coluna
    BoardTab Tab;
    CombinandoComColuna.Clear();
    for (int i = Anexadoem.Coluna - 1; i > 0; i--) {
      Tab = Board.board.Tabs[i, Anexadoem.Linha];
      if (Tab.TemAlgo() && Tab.Token.PodeCombinar() && Tab.Token.TokenID == TokenID) {
        CombinandoComColuna.Add(Tab.Token);
        if (Tab.Token.Aparecendo)
          Tab.Token.Aparecendo = false;
      } else {
        break;
      }
    }

    for (int i = Anexadoem.Coluna + 1; i < Board.board.Info.TotalColunas - 1; i++) {
      Tab = Board.board.Tabs[i, Anexadoem.Linha];
      if (Tab.TemAlgo() && Tab.Token.PodeCombinar() && Tab.Token.TokenID == TokenID) {
        CombinandoComColuna.Add(Tab.Token);
        if (Tab.Token.Aparecendo)
          Tab.Token.Aparecendo = false;
      } else {
        break;
      }
    }

    if (CombinandoComColuna.Count < 2)
      CombinandoComColuna.Clear();

    for (int i = Anexadoem.Linha - 1; i > 0; i--) {
      Tab = Board.board.Tabs[Anexadoem.Coluna, i];
      if (Tab.TemAlgo() && Tab.Token.PodeCombinar() && Tab.Token.TokenID == TokenID) {
        CombinandoComLinha.Add(Tab.Token);
        if (Tab.Token.Aparecendo)
          Tab.Token.Aparecendo = false;
      } else {
        break;
      }
    }
    for (int i = Anexadoem.Linha + 1; i < Board.board.Info.TotalLinhas - 1; i++) {
      Tab = Board.board.Tabs[Anexadoem.Coluna, i];
      if (Tab.TemAlgo() && Tab.Token.PodeCombinar() && Tab.Token.TokenID == TokenID) {
        CombinandoComLinha.Add(Tab.Token);
        if (Tab.Token.Aparecendo)
          Tab.Token.Aparecendo = false;
      } else {
        break;
      }
    }

    if (CombinandoComLinha.Count < 2)
      CombinandoComLinha.Clear();

    CombinandoCom.AddRange(CombinandoComColuna);
    CombinandoCom.AddRange(CombinandoComLinha);
  }

  // Ignora algumas coisas
  public void Extermina(bool GeraScore = false) {
    if (this == null)
      return;
    if (GeraScore) {
      ScoreEffect.Spawn(30, transform.position, 1);
    }
    BeforeDespawn(true, true);
    Despawn();
  }

  /// <summary>
  /// Tries only the left and right neighbours, passing this piece as the origin; it refuses while
  /// this piece is dying or tweening.
  /// </summary>
  public bool CheckGrowThorn() {
    if (Morrendo)
      return false;
    if (DOTween.IsTweening(transform))
      return false;
    if (Board.board.BoardTokenInColunaLinhaGrowThorn(Anexadoem.Coluna - 1, Anexadoem.Linha, this) ||
      Board.board.BoardTokenInColunaLinhaGrowThorn(Anexadoem.Coluna + 1, Anexadoem.Linha, this)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// The target must be an ordinary, fully focusable piece whose tab's regrowth block has passed.
  /// The new thorn alternates Thorn1 and Thorn2 from its origin and fades in over 1 s.
  /// </summary>
  public bool GrowThorn(Token origem) {
    if (this == null)
      return false;
    if (Info.TipoToken == TipoToken.Token && PodeFocar(true) && Board.board.Statistics.Movements > Anexadoem.BlockGrowThornUntil) {
      PresoPattern = (origem.PresoPattern == TabObstacle.Thorn1) ? TabObstacle.Thorn2 : TabObstacle.Thorn1;
      MasterAudio.PlaySound("sfx_thorngrow");
      ObstacleAlpha = 0;
      Obstacle.color = tokenSprite.color * ObstacleAlpha;
      DOTween.To(() => ObstacleAlpha, x => ObstacleAlpha = x, 1, 1).SetEase(Ease.Linear);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Tries up, down, left and right, then the diagonals, and short-circuiting stops at the first
  /// success. Two eye particles fly from beside the imp to the target, which is blocked at once; on
  /// arrival the target is marked "skull" and despawned, so OnDespawned spawns an Imp in its tab.
  /// </summary>
  public bool CheckGrowSkull() {
    if (Morrendo)
      return false;
    if (DOTween.IsTweening(transform))
      return false;
    Token tokenToGrowTo = null;
    if (Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna, Anexadoem.Linha - 1) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna, Anexadoem.Linha + 1) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna - 1, Anexadoem.Linha) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna + 1, Anexadoem.Linha) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna - 1, Anexadoem.Linha - 1) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna - 1, Anexadoem.Linha + 1) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna + 1, Anexadoem.Linha - 1) ||
      Board.board.BoardTokenInColunaLinhaGrowSkull(ref tokenToGrowTo, Anexadoem.Coluna + 1, Anexadoem.Linha + 1)) {

      var e1 = PoolManager.Pools["BoardItems"].Spawn("ImpEye", Utils.Translate(transform.position, -15, 2 * 1, 0), Quaternion.identity).GetComponent<ParticleSystem>();
      var e2 = PoolManager.Pools["BoardItems"].Spawn("ImpEye", Utils.Translate(transform.position, 15, 2 * 1, 0), Quaternion.identity).GetComponent<ParticleSystem>();

      tokenToGrowTo.Blocked = true;

      PoolManager.Pools["BoardItems"].Despawn(e1.transform, 2f);
      PoolManager.Pools["BoardItems"].Despawn(e2.transform, 2f);

      e1.transform.DOMove(tokenToGrowTo.transform.position, 0.5f).SetEase(Ease.InOutBack);
      e2.transform.DOMove(tokenToGrowTo.transform.position, 0.5f).SetEase(Ease.InOutBack).OnComplete(() => {
        tokenToGrowTo.SpawnAoMorrer = "skull";
        tokenToGrowTo.Despawn();
      });

      MasterAudio.PlaySound("sfx_impeye");

      return true;
    }
    return false;
  }
  /// <summary>
  /// Only an ordinary, fully focusable piece (no obstacle, idle) can be turned into an imp.
  /// </summary>
  public bool GrowSkull() {

    if (this == null)
      return false;
    if (Info.TipoToken == TipoToken.Token && PodeFocar(true)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Scores 200 and shrinks over 0.5 s before despawning; OnDespawned counts the Imp objective.
  /// </summary>
  public void KillImp() {
    Blocked = true;
    SetBlocked("KillImp");

    ScoreEffect.Spawn(200f, transform.position, 1f);
    transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBounce).OnComplete(() => {
      Despawn();
    });

    MasterAudio.PlaySound("sfx_imp_kill");
  }

  /// <summary>
  /// Seconds since the piece last moved; it stays at -1 during a swap and then rises, which
  /// FazCombinacao and FixedUpdate read.
  /// </summary>
  public float TempoParado = 0;
  /// <summary>
  /// Read by OnDespawned: a special type name, "skull" for an Imp, or any other sprite name for an
  /// ordinary piece.
  /// </summary>
  public string SpawnAoMorrer = "";
  private float Rotation;
  /// <summary>
  /// Set by QuebraAnexadoLaterais and cleared on spawn so neighbours break only once per life.
  /// </summary>
  private bool JaChecouLaterais = false;
  /// <summary>
  /// Marked by FazCombinacao and cleared each fixed step; while set, the slide leaves TempoParado
  /// alone.
  /// </summary>
  private bool Combinando = false;
}
