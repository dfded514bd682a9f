/*
 * Runs one level's board: a grid of tabs holding tokens, with a fixed sequence of setup, play and
 * completion. Setup goes NewBoard, then StartBoard (marks spawn tabs and fills them), then
 * StartGame (breaks up ready-made triples and starts play). While playing, a coroutine runs every
 * 0.1 s to apply falls, resolve matches and grow skulls and thorns. Update counts idle time, shows
 * hints, shuffles when no move is left and detects completion. Many methods read shared counters
 * on the static Board.board instance, such as ParadoTickCount, CheckNoMoreMoves and
 * LastMovementTickCount, so resetting one of them delays checks in other methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using DarkTonic.MasterAudio;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.Analytics;

public class Board : MonoBehaviour
{
	#region Static
	/// <summary>
	/// Set in Awake, so other code can reach the current board only after this component has
	/// awoken; a second Board would replace it.
	/// </summary>
	public static Board board;
	#endregion
	#region Properties
	/// <summary>
	/// Indexed as [column, row], sized Info.TotalColunas by Info.TotalLinhas in NewBoard; row
	/// indexes grow downward, as falls move tokens to higher row numbers.
	/// </summary>
	public BoardTab[,] Tabs { get; set; }
	public Camera BoardCamera;
	public Camera CameraBackground;
	[Header ("Config")]
	public float AparecendoSpeed = 8f;
	public BoardConfiguration Configuration;

	public List<Sprite> LevelSprites=new List<Sprite>();
	public List<Sprite> TokenSprites = new List<Sprite>();
	public List<Sprite> RuneSprites = new List<Sprite>();

	public bool SpawnActive = true;

	public bool EditorMode;

    public BoardEditor Editor;

    public string _Background;
	public string Background
	{
		get
		{
			return _Background;
		}
		set
		{
			_Background = value;
		}
	}
	private Token _tokenSelecionado;
	#endregion
	#region Properties
	[Header("Runtime")]
	public GameObject CurrentBackground;
	public float HintTickCount = 0f;
	public float CheckNoMoreMoves = 0f;
	public BoardStatus Status = BoardStatus.bsShowing;
	public BoardInfo Info;
	public BoardObjectives Objectives;
	public BoardStatistics Statistics;
	public Token TokenEmFoco = null;
	public Token TokenMouseOver = null;
	public List<Token> TokensSelecionados = new List<Token>();
	/// <summary>
	/// Every assignment, including the clearing to null in CheckQuedasCombinacoes, plays the click
	/// sound.
	/// </summary>
	public Token TokenSelecionado
	{
		get
		{
			return _tokenSelecionado;
		}
		set
		{
			_tokenSelecionado = value;
            MasterAudio.PlaySound("sfx-token-click");
		}
	}
	/// <summary>
	/// Valid moves count these down only while skulls or thorns exist; the coroutine grows one once
	/// the value reaches zero or less and then sets it back to 2.
	/// </summary>
	public int MovementsToGrowSkull = 1;
	public int MovementsToGrowThorn = 1;
	public float LastLevelItemTickCount = 0f;
	public float BonusMultiplierTickCount = 0f;
    public Transform cachedTransform;
    public GameObject[] taskButtons;
#endregion
#region Lyfecycle
	/// <summary>
	/// Runs before Start, so Statistics and Info.AvailableTokens exist before Start or the
	/// coroutine started in OnEnable use them.
	/// </summary>
	public void Awake()
	{
		board = this;
		Info.AvailableTokens = new List<string>();
		Statistics = new BoardStatistics();
        cachedTransform = transform;
		NextRuneMovementsCount = 0;
	}

	/// <summary>
	/// Both growth counters start at 2 moves; the Casual and non-Casual branches give the same
	/// value.
	/// </summary>
	void Start()
	{
		if (EditorMode)
		{
			LoadBackground();
		}
		TokenList.Clear();
		Statistics.TimePlaying = 0;
		MovementsToGrowSkull = (Main.main.Player.SaveData.Difficulty == Difficulty.Casual?MovementsToGrowSkullCasual:MovementsToGrowSkullExpert);
		MovementsToGrowThorn = (Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? MovementsToGrowThornCasual : MovementsToGrowThornExpert);
	}

	/// <summary>
	/// Removes every child of the background camera at once, then loads the prefab named "bk" plus
	/// Info.Background from Resources and places it at the origin under that camera.
	/// Info.Background is used here, not the Background property.
	/// </summary>
	public void LoadBackground()
	{
		while (CameraBackground.transform.childCount > 0)
		{
			DestroyImmediate(CameraBackground.transform.GetChild(0).gameObject);
		}
		CurrentBackground = (GameObject) Instantiate(Resources.Load("Prefabs/Backgrounds/bk"+Info.Background));
		CurrentBackground.transform.parent = CameraBackground.transform;
		CurrentBackground.transform.position = Vector3.zero;
	}

	/// <summary>
	/// Drives the per-frame timers, hints, the no-moves shuffle and completion; falls and matches
	/// are handled in CheckQuedasCombinacoes instead.
	/// </summary>
	void Update()
	{
		LastMovementTickCount += Time.deltaTime;
        board.ParadoTickCount += Time.deltaTime;

        // The multiplier falls back to 1 once this counter passes 3 seconds, and the counter
        // starts again from 0.
        BonusMultiplierTickCount += Time.deltaTime;
		if (BonusMultiplierTickCount > 3)
		{
			Statistics.BonusMultiplier = 1;
			BonusMultiplierTickCount = 0;
		}
		if (isPlaying())
		{
			LastSpawnTickCount += Time.deltaTime;
			// Hint time and play time only advance while playing with no modal open and the UI not
			// blocked.
			if (Status == BoardStatus.bsPlaying && Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0)
			{
				HintTickCount += Time.deltaTime;
                // The no-moves timer only builds up once the board has been idle for more than 0.2
                // s; any newer activity that lowers ParadoTickCount sets it back to 0.
                if (ParadoTickCount <= 0.2f)
                    CheckNoMoreMoves = 0;
                else
					CheckNoMoreMoves += Time.deltaTime;


                // Play time starts counting only after the first move, so a timed level does not
                // lose time before the player acts.
                if (board.Statistics.Movements > 0)
					Statistics.TimePlaying += Time.deltaTime;

			}
			
			if (Main.main.Player.SaveData.MatchHint)
			{
                // The hint appears after 10 s without a hint in casual game mode and after 16 s in
                // other modes; in the editor, H forces one.
                if (HintTickCount > ((Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed) ? 10 : 16) || (Application.isEditor && Input.GetKeyDown(KeyCode.H)))
				{
					ShowHint();
					HintTickCount = 0;
				}
			}
            // Requires 2 s of no-moves timer, 0.5 s of idle board, no shuffle already running and
            // more than 5 s of play time. For example, at 4 s of play time no shuffle can happen.
            if (CheckNoMoreMoves > 2f && ParadoTickCount > 0.5f && !FazendoShuffle && Statistics.TimePlaying > 5f)
            {
                // A token that cannot fall yet means the board has not settled; idle time is reset
                // and the rest of this frame, including the completion check, is skipped.
                if (!EstaTudoRealmenteParado())
                {
                    ParadoTickCount = 0;
                    return;
                }
                // ShowHint(true) only searches for a move without drawing the arrow; when it finds
                // none, the whole board is shuffled with no tokens held back, and the
                // no-valid-moves label grows in over 1 s and shrinks away after a 3 s delay.
                if (!ShowHint(true))
                {
                    
                    FazShuffle(0, Vector3.zero);
                    MasterAudio.PlaySound("sfx_power_tornado");
                    LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(true);
                    LevelInterface.instance.labelNoValidMoves.transform.localScale = new Vector3(0, 0, 1);
                    LevelInterface.instance.labelNoValidMoves.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
                    LevelInterface.instance.labelNoValidMoves.transform.DOScale(new Vector3(0, 0, 1), 1).SetEase(Ease.InBack).SetDelay(3).OnComplete(() =>
                    {
                        LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(false);
                    });
                   
                }
                CheckNoMoreMoves = 0;
            }
			// Play ends only when both objectives and runes are complete; the status change stops
			// this block from running again.
			if (Objectives.Completed() && Runes.Completed() && Status == BoardStatus.bsPlaying)
			{
				Status = BoardStatus.bsCompletedWaitFinish;
				JustCompletedEvents();
			}
		}
		// The bsCompletedWaitFinish phase lets leftover power-ups explode before the completion
		// dialog.
		if (Status == BoardStatus.bsCompletedWaitFinish)
		{
			// In challenge mode the flag is set once when moves were left over.
			if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge && !GerouPowerUpsLevelCompleted && board.Statistics.Movements < board.Info.MovementsLimit)
			{
				GerouPowerUpsLevelCompleted = true;
			}

			// ExplodePowerUpsFinais puts LastMovementTickCount back to -1 for each power-up it
			// triggers, so LevelCompleted runs only once a full second passes with none left to
			// set off.
			if (LastMovementTickCount>=0.5f)
				StartCoroutine(ExplodePowerUpsFinais());
			if (LastMovementTickCount >= 1f)
				LevelCompleted();
		}
    }
    /// <summary>
    /// Sets off every unblocked, living token whose type is at or after BombHorizLeft in the
    /// TipoToken order, 0.05 s apart, holding back level completion after each one.
    /// </summary>
    IEnumerator ExplodePowerUpsFinais()
    {
        foreach (BoardTab t in Tabs)
        {
            if (t.Token)
                if (t.Token.Info.TipoToken >= TipoToken.BombHorizLeft && !t.Token.Blocked && !t.Token.Morrendo)
                {
                    t.Token.Mata(1);
                    LastMovementTickCount = -1f;
                    yield return new WaitForSeconds(0.05f);

                }

        }
        yield return null;
    }

    /// <summary>
    /// Stores the completion snapshot. For example, with a limit of 30 moves and 22 made, 8 moves
    /// are left; time is cut to whole seconds.
    /// </summary>
    void JustCompletedEvents()
	{
		Statistics.MovementsLeftOnLevelCompleted = Info.MovementsLimit - Statistics.Movements;
		Statistics.MovementsOnLevelCompleted = Statistics.Movements;
		Statistics.TimeLeftOnLevelCompleted = Info.TimeLimit - (int)Statistics.TimePlaying;
		Statistics.TimeOnLevelCompleted = (int)Statistics.TimePlaying;
	}

	/// <summary>
	/// Runs for the component's whole enabled life at 0.1 s steps, doing work only while
	/// isPlaying() is true; Statistics.Update runs on every step either way.
	/// </summary>
	public IEnumerator CheckQuedasCombinacoes()
	{
		while (true)
		{
			if (isPlaying())
			{
				// Adds the fixed physics step, not the 0.1 s wait, so this counter does not track
				// real elapsed time.
				LastLevelItemTickCount += Time.fixedDeltaTime;
				VerificaQuedas();
				VerificaCombinadosCom();
				// Skulls grow only after the board has been idle for 0.2 s and while they number
				// fewer than 70% of TotalTokensLivres. For example, with 20 free tokens growth
				// stops at 14 skulls.
				if (MovementsToGrowSkull <= 0 && ParadoTickCount>=0.2f && SkullList.Count < TotalTokensLivres * 0.7f)
				{
					MovementsToGrowSkull = (Main.main.Player.SaveData.Difficulty == Difficulty.Casual?MovementsToGrowSkullCasual:MovementsToGrowSkullExpert);
					CresceSkull(); 
				}
				// Unlike skulls, thorns have no cap; CresceThorn sets the counter back to 0 when
				// no thorn could grow, so it retries on the next step.
				if (MovementsToGrowThorn <= 0 && ParadoTickCount >= 0.2f)
				{
					MovementsToGrowThorn = (Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? MovementsToGrowThornCasual : MovementsToGrowThornExpert);
					CresceThorn();
				}
				// Drops a selection whose token can no longer be focused, for example after it was
				// matched or blocked.
				if (TokenSelecionado !=null && !TokenSelecionado.PodeFocar(true))
					TokenSelecionado = null;
			}
			Statistics.Update();
			yield return new WaitForSeconds(0.1f);
		}
	}
	/// <summary>
	/// Each enable starts a new loop and keeps its handle so that OnDisable can stop it.
	/// </summary>
	public void OnEnable()
	{
		checkQuedasCoroutine = StartCoroutine(CheckQuedasCombinacoes());
	}
	public void OnDisable()
	{
		if (checkQuedasCoroutine != null)
			StopCoroutine(checkQuedasCoroutine);
		checkQuedasCoroutine = null;
	}
	#endregion
	#region Game
	/// <summary>
	/// Ends the level: hides the interface, fades the tabs, shows the completion dialog after 1.5
	/// s, then writes the optional CSV line and sends the analytics event.
	/// </summary>
	private void LevelCompleted()
	{
		Status = BoardStatus.bsCompleted;
		LevelInterface.instance.Hide();
		// FadeOut assigns bsNotCompleted to Status, which replaces the value set just above;
		// isPlaying() is false for both.
		FadeOut();
        MasterAudio.PlaySound("sfx-frame-show", 1f, null, 2f);
        Dialogs.ShowDialog(LevelInterface.instance.formLevelCompleted, 1.5f, ShowDialogEffect.Fade);
		// The log is rewritten whole each time: the old contents are read, a new line is added and
		// the whole file is written back.
		if (Main.main.Config.LogLevelsInfo)
		{
			string fullPath = Path.Combine(Main.main.SaveFolder, "log.csv");
			string strOutput = "";

			if (File.Exists(fullPath))
			{
				StreamReader sr = new StreamReader(fullPath);
				strOutput = sr.ReadToEnd();
				sr.Close();
			}
			else
			{
				// Add header
				strOutput = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}\r\n", "Level", "Time", "Moves", "Moves Left", "Score", "Stars", "Coins", "Game Mode", "Expert");
			}
			// Add line
			strOutput += Statistics.ToExcel();
			// Write
			StreamWriter sw = new StreamWriter(fullPath);
			sw.WriteLine(strOutput);
			sw.Close();
		}
		// The event name holds the level number, so each level reports as its own event.
		string evento = "LevelCompleted - " + Main.main.Player.SaveData.Level;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Movements", Statistics.MovementsOnLevelCompleted);
		data.Add("Score", Statistics.Score);
		data.Add("Stars", Statistics.Stars);
		Analytics.CustomEvent(evento, data);


	}
	/// <summary>
	/// Runs in two passes: every tab first works out its matches, then every token matched with
	/// more than one other is resolved. This way resolving one match cannot change what a later tab
	/// sees in the same call.
	/// </summary>
	public void VerificaCombinadosCom()
	{
		for (int AColuna = 0; AColuna < Info.TotalColunas - 1; AColuna++)
		{
			for (int ALinha = 0; ALinha < Info.TotalLinhas - 1; ALinha++)
			{
				if (Tabs[AColuna, ALinha] != null)
				{
					Tabs[AColuna, ALinha].CheckCombinadosCom();
				}
			}
		}
		for (int AColuna = 0; AColuna < Info.TotalColunas - 1; AColuna++)
		{
			for (int ALinha = 0; ALinha < Info.TotalLinhas - 1; ALinha++)
			{
				if (Tabs[AColuna, ALinha]!=null && Tabs[AColuna, ALinha].Token != null && Tabs[AColuna, ALinha].Token.CombinandoComTotal > 1)
                    Tabs[AColuna, ALinha].Token.FazCombinacao();
			}
		}
	}

	/// <summary>
	/// Sends any existing tabs and their tokens back to the BoardItems pool, then spawns one fresh
	/// tab per cell and gives it its column and row. Objectives are replaced too, so anything
	/// gathered before is lost.
	/// </summary>
	public void NewBoard()
	{
		if (Tabs != null)
		{
            foreach (var t in Tabs)
            {
                if (t)
                {
                    if (t.Token)
                        PoolManager.Pools["BoardItems"].Despawn(t.Token.transform);
                    PoolManager.Pools["BoardItems"].Despawn(t.transform);
                }
            }
		}
		Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];
		for (int col = 0; col < Info.TotalColunas; col++)
		{
			for (int row = 0; row < Info.TotalLinhas; row++)
			{
				var BoardTab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
				BoardTab.transform.parent = transform;
				BoardTab.Init(this, col, row);
				Tabs[col, row] = BoardTab;
			}
		}
		Objectives = new BoardObjectives();
	}

	/// <summary>
	/// Puts a plain token on each visible, empty tab that is not marked Emptyatstart; CreateSpawn
	/// should run first, as in StartBoard.
	/// </summary>
	private void FillWithTokens()
	{
		for (int AColuna = 0; AColuna < Info.TotalColunas - 1; AColuna++)
		{
			for (int ALinha = 0; ALinha < Info.TotalLinhas - 1; ALinha++)
			{
				if (Tabs[AColuna, ALinha].Visible && !Tabs[AColuna, ALinha].TemAlgo() && !Tabs[AColuna, ALinha].Emptyatstart)
				{
					Tabs[AColuna, ALinha].SpawnToken(false, TipoToken.Token, null);
				}
			}
		}
	}
	/// <summary>
	/// Returns null when the cell is outside the grid or its tab holds nothing; the bounds check
	/// comes first, so Tabs is never indexed out of range.
	/// </summary>
	public Token BoardTokenInColunaLinha(int col, int row)
	{
		if ((col >= 0) && (row >= 0) && (col <= Info.TotalColunas - 1) && (row <= Info.TotalLinhas - 1) && Tabs[col, row].TemAlgo())
		{
			return Tabs[col, row].Token;
		}
		else
        {
            return null;
		}
	}

    /// <summary>
    /// On success the token that grew is passed back through the ref argument; otherwise that
    /// argument is left as it was.
    /// </summary>
    public bool BoardTokenInColunaLinhaGrowSkull(ref Token TokenToGrowFrom, int col, int row)
    {
        var token = BoardTokenInColunaLinha(col, row);
        if (token != null)
        {
            if (token.GrowSkull())
            {
                TokenToGrowFrom = token;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the token at the cell accepts a thorn coming from _origem; empty or
    /// outside cells return false.
    /// </summary>
    public bool BoardTokenInColunaLinhaGrowThorn(int col, int row, Token _origem)
    {
        var token = BoardTokenInColunaLinha(col, row);
        if (token != null)
        {
            if (token.GrowThorn(_origem))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Out-of-grid or empty cells give false, so it can be used on neighbours without bounds
    /// checks.
    /// </summary>
    public bool CheckTipoTokenInColunaLinha(int col, int row, TipoToken _tipo)
	{
		return ((col >= 0) && (row >= 0) && (col <= Info.TotalColunas - 1) && (row <= Info.TotalLinhas - 1) && Tabs[col, row].TemAlgo() && (Tabs[col, row].Token.Info.TipoToken == _tipo));
	}
	/// <summary>
	/// Unlike BoardTokenInColunaLinha, this returns the tab even when it is empty or hidden.
	/// </summary>
	public BoardTab BoardTabinColunaLinha(int col, int row)
	{
		if ((col >= 0) && (row >= 0) && (col <= Info.TotalColunas - 1) && (row <= Info.TotalLinhas - 1))
		{
			return Tabs[col, row];
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Walks every visible token from the highest indexes down and, while it and the next two
	/// tokens along either axis share a TokenID, calls TrocaTipo("") on one of them. A plain Token
	/// origin changes its neighbour, while a special origin changes itself. The do-while repeats on
	/// the same cell until neither triple remains.
	/// </summary>
	public void TrocaRepetidos()
	{
		for (int AColuna = Info.TotalColunas - 1; AColuna >= 0; AColuna--)
		{
			for (int ALinha = Info.TotalLinhas - 1; ALinha >= 0; ALinha--)
			{
				if (Tabs[AColuna, ALinha].Visible && !Tabs[AColuna, ALinha].Emptyatstart && Tabs[AColuna, ALinha].TemToken())
				{
					bool repetiu;
					do
					{
						repetiu = false;
						if ((BoardTokenInColunaLinha(AColuna + 1, ALinha) != null) && (BoardTokenInColunaLinha(AColuna + 2, ALinha) != null) &&
							(BoardTokenInColunaLinha(AColuna + 1, ALinha).TokenID == Tabs[AColuna, ALinha].Token.TokenID) &&
							(BoardTokenInColunaLinha(AColuna + 2, ALinha).TokenID == Tabs[AColuna, ALinha].Token.TokenID))
						{
							if (Tabs[AColuna, ALinha].Token.Info.TipoToken == TipoToken.Token)
								Tabs[AColuna + 1, ALinha].Token.TrocaTipo("");
							else
								Tabs[AColuna, ALinha].Token.TrocaTipo("");
							repetiu = true;
						}
						if ((BoardTokenInColunaLinha(AColuna, ALinha + 1) != null) && (BoardTokenInColunaLinha(AColuna, ALinha + 2) != null) &&
							(BoardTokenInColunaLinha(AColuna, ALinha + 1).TokenID == Tabs[AColuna, ALinha].Token.TokenID) &&
							(BoardTokenInColunaLinha(AColuna, ALinha + 2).TokenID == Tabs[AColuna, ALinha].Token.TokenID))
						{
							if (Tabs[AColuna, ALinha].Token.Info.TipoToken == TipoToken.Token)
								Tabs[AColuna, ALinha + 1].Token.TrocaTipo("");
							else
								Tabs[AColuna, ALinha].Token.TrocaTipo("");
							repetiu = true;
						}
					}
					while (repetiu);
				}
			}
		}
	}
	/// <summary>
	/// Cells outside the grid count as empty, the same as hidden tabs.
	/// </summary>
	private bool EmptyTab(int Acol, int Arow)
	{
		if ((Acol > Info.TotalColunas - 1) || (Arow > Info.TotalLinhas - 1) || (Acol < 0) || (Arow < 0))
		{
			return true;
		}
		return !Tabs[Acol, Arow].Visible;
	}
    /// <summary>
    /// Matches the border name against Border1, Border2 or the tab's sprite name; outside cells
    /// always give false.
    /// </summary>
    private bool TemEstaBorda(string ABorda, int Acol, int Arow)
    {
        if ((Acol > Info.TotalColunas - 1) || (Arow > Info.TotalLinhas - 1) || (Acol < 0) || (Arow < 0))
        {
            return false;
        }
        return (Tabs[Acol, Arow].Border1 == ABorda) || 
                (Tabs[Acol, Arow].TabSprite.sprite !=null && Tabs[Acol, Arow].TabSprite.sprite.name == ABorda)
                || (Tabs[Acol, Arow].Border2 == ABorda);
    }


    public void CreateBorders()
	{
	}

    /// <summary>
    /// Clears Spawn on interior tabs, then in each column marks only the first visible tab (lowest
    /// row index) as a spawn point. The first row and column and the last row and column are left
    /// untouched.
    /// </summary>
    private void CreateSpawn()
	{
		bool firstfound = false;
		for (int Col = 1; Col < Info.TotalColunas - 1; Col++)
		{
			for (int Row = 1; Row < Info.TotalLinhas - 1; Row++)
			{
				Tabs[Col, Row].Spawn = false;
			}
		}
		for (int Col = 1; Col < Info.TotalColunas - 1; Col++)
		{
			firstfound = false;
			for (int Row = 1; Row < Info.TotalLinhas - 1; Row++)
			{
				if (!firstfound && Tabs[Col, Row].Visible)
				{
					if (!Tabs[Col, Row].NoSpawn)
					{
						Tabs[Col, Row].Spawn = true;
					}
					// Set even when the tab is NoSpawn, so a NoSpawn top tab leaves the whole
					// column with no spawn point.
					firstfound = true;
				}
			}
		}
	}
	/// <summary>
	/// True only for a visible tab holding a token that can fall both by its current state and by
	/// its Info; any exception is logged with the coordinates and gives false.
	/// </summary>
	private bool TemObjetoPodeCair(int AColuna, int ALinha)
	{
		bool result = false;
		try
		{
			if ((AColuna <= Info.TotalColunas - 1) && (ALinha <= Info.TotalLinhas - 1) && Tabs[AColuna, ALinha] != null)
			{
				BoardTab Tab = Tabs[AColuna, ALinha];

				result = Tab.Visible;
				result = result && Tab.TemAlgo();
				result = result && Tab.Token.PodeCair();
				result = result && Tab.Token.Info.PodeCair;
			}
		}
		catch
		{
			Debug.Log(AColuna + " - " + ALinha);
		}
		return result;
	}
    /// <summary>
    /// Phase one moves tokens straight down, phase two slides them diagonally, and each phase
    /// repeats full scans until one scan moves nothing. A move breaks only the column scan for that
    /// row; the next row is still scanned, and the outer while then starts again from row 0.
    /// </summary>
    private void VerificaQuedas()
    {
        int ALinha;
        int ACol;

		bool fezcombinado = true;

		while (fezcombinado)
		{

			fezcombinado = false;

            #region Corre Runas na Vertical
            // Runes may skip up to three hidden tabs straight below. For example, a rune at row 2
            // with rows 3 and 4 hidden and row 5 able to receive lands on row 5 through the third
            // branch. Other tokens, and runes with no hidden gap, only move to the tab directly
            // below.
            for (ALinha = 0; ALinha < Info.TotalLinhas - 2; ALinha++)
            {
                for (ACol = Info.TotalColunas - 1; ACol > 0; ACol--)
                {
                    if (TemObjetoPodeCair(ACol, ALinha))
                    {
                        if ((Tabs[ACol, ALinha].Token.Info.TipoToken == TipoToken.Rune)
                            && (BoardTabinColunaLinha(ACol, ALinha + 1) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 1).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 2) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 2).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 3) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 3).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 4) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 4).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 5) != null)
                            && (Tabs[ACol, ALinha + 5].PodeCairAqui()))
                        {
                            DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol, ALinha + 5);
                            fezcombinado = true;
                            break;
                        }
                        else if ((Tabs[ACol, ALinha].Token.Info.TipoToken == TipoToken.Rune)
                            && (BoardTabinColunaLinha(ACol, ALinha + 1) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 1).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 2) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 2).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 3) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 3).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 4) != null)
                            && (Tabs[ACol, ALinha + 4].PodeCairAqui()))
                        {
                            DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol, ALinha + 4);
                            fezcombinado = true;
                            break;
                        }
                        else if ((Tabs[ACol, ALinha].Token.Info.TipoToken == TipoToken.Rune)
                            && (BoardTabinColunaLinha(ACol, ALinha + 1) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 1).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 2) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 2).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 3) != null)
                            && (Tabs[ACol, ALinha + 3].PodeCairAqui()))
                        {
                            DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol, ALinha + 3);
                            fezcombinado = true;
                            break;
                        }
                        else if ((Tabs[ACol, ALinha].Token.Info.TipoToken == TipoToken.Rune)
                            && (BoardTabinColunaLinha(ACol, ALinha + 1) != null) && (!BoardTabinColunaLinha(ACol, ALinha + 1).Visible)
                            && (BoardTabinColunaLinha(ACol, ALinha + 2) != null)
                            && (Tabs[ACol, ALinha + 2].PodeCairAqui()))
                        {
                            DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol, ALinha + 2);
                            fezcombinado = true;
                            break;
                        }
                        else
                        {
                            // Runs exactly once, for the row just below, so only a one-cell drop
                            // is tried here.
                            for (int ARow = ALinha + 1; ARow <= ALinha + 1; ARow++)
                            {
                                if (Tabs[ACol, ARow].PodeCairAqui())
                                {
                                 
                                    DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol, ALinha + 1);
                                    fezcombinado = true;
                                    break;
                                }
                                if (Tabs[ACol, ARow].Visible && !Tabs[ACol, ARow].TemObjectoPodePular())
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            #endregion Corre Runas na Vertical


        }

        // Diagonal sliding starts only after straight falls have settled, so tokens fill the cell
        // below before spilling sideways.
        fezcombinado = true;

		while (fezcombinado)
		{
			fezcombinado = false;
            #region Corre Vertical Caindo nos Lados
            for (ALinha = 0; ALinha < Info.TotalLinhas - 2; ALinha++)
            {
                for (ACol = Info.TotalColunas - 1; ACol > 0; ACol--)
                {
                    if (TemObjetoPodeCair(ACol, ALinha))
                    {
                        // The left diagonal is tried first, so when both sides are free the token
                        // goes left.
                        if (Tabs[ACol - 1, ALinha + 1].PodeCairAqui() && Tabs[ACol - 1, ALinha + 1].PodeReceberEscorrendoLaterais())
                        {
                            // Only a token resting in its attached position slides, so a token
                            // still on its way does not change course partway through.
                            if (!Tabs[ACol, ALinha].Token || Tabs[ACol, ALinha].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol - 1, ALinha + 1);
                                fezcombinado = true;
                                break;
                            }
                        }
                        if (Tabs[ACol + 1, ALinha + 1].PodeCairAqui() && Tabs[ACol + 1, ALinha + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (!Tabs[ACol, ALinha].Token || Tabs[ACol, ALinha].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[ACol, ALinha].Token, ACol + 1, ALinha + 1);
                                fezcombinado = true;
                                break;
                            }
                        }
                    }
                }
            }
        #endregion
        }
    }


    /// <summary>
    /// Null tokens are ignored, so callers can pass Tabs[...].Token without checking it first.
    /// </summary>
    private void DerrubaObjeto(Token AToken, int Col, int Row)
    {
        if (AToken != null)
        {
            AToken.Derruba(Col, Row);
        }
    }


    private bool TemObjetoPodeEscorrerLaterais(int AColuna, int ALinha)
	{
		return TemObjetoPodeCair(AColuna, ALinha);
	}

	/// <summary>
	/// bsCompletedWaitFinish counts as playing, so falls, matches and final explosions go on after
	/// the objectives are met.
	/// </summary>
	public bool isPlaying()
	{
		return (Status == BoardStatus.bsPlaying) || (Status == BoardStatus.bsCompletedWaitFinish);
	}

	/// <summary>
	/// Gathers every token that can fall and swaps random pairs until at most one is left unpaired;
	/// with an odd count one token keeps its place. Drawing the same token twice just draws again.
	/// </summary>
	public void Shuffle()
	{
		List<Token> TokensToShuffle = new List<Token>();

        int AColuna;
		int ALinha;
		Statistics.Shuffle++;

		for (AColuna = Info.TotalColunas - 1; AColuna >= 0; AColuna--)
		{
			for (ALinha = Info.TotalLinhas - 1; ALinha >= 0; ALinha--)
			{
				if (Tabs[AColuna, ALinha].TemAlgo() && Tabs[AColuna, ALinha].Token.PodeCair())
				{
					TokensToShuffle.Add(Tabs[AColuna, ALinha].Token);
				}
			}
		}
		while (TokensToShuffle.Count > 1)
		{
			Token Source = TokensToShuffle[Random.Range(0, TokensToShuffle.Count)];
			Token Target = TokensToShuffle[Random.Range(0, TokensToShuffle.Count)];
			if (Source != Target)
			{
				TokensToShuffle.Remove(Source);
				TokensToShuffle.Remove(Target);
				Source.FazShuffleCom(Target);
			}
		}
	}


	/// <summary>
	/// Tries fixed swap patterns on each focusable token, judged from its attached position
	/// (Anexadoem), and stops at the first token with a matching move. With OnlyCheck the arrow is
	/// not drawn and only the result is returned. The arrow direction is the way this token should
	/// be moved.
	/// </summary>
	public bool ShowHint(bool OnlyCheck = false)
	{
		Token peca = null;
		for (int ALinha = 0; ALinha < Info.TotalLinhas - 1; ALinha++)
		{
			for (int AColuna = 0; AColuna < Info.TotalColunas - 1; AColuna++)
			{
                peca = Tabs[AColuna, ALinha].Token;
				if (peca != null && peca.PodeFocar(true))
				{
					
					if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha))
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 2, peca.Anexadoem.Linha),
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 3, peca.Anexadoem.Linha)}))
					{
						// First right-hand pattern: the neighbour at +1 must be free to move, and
						// this token must match the two tokens at +2 and +3 in its row. The
						// following branches swap with a focusable neighbour and test the pair
						// that would then lie beside the token's new cell.
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right,peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha) != null
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha + 1),
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha + 2)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha) != null
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha - 1),
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha + 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha) != null
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha - 1),
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha - 2)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, peca.transform.position);
						return true;
					}
					else if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha))
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 2, peca.Anexadoem.Linha), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 3, peca.Anexadoem.Linha)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha + 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha + 2)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha - 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha - 2)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha - 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha + 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, peca.transform.position);
						return true;
					}

					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha - 1) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha - 1).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha - 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 2, peca.Anexadoem.Linha - 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha - 1) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha - 1).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha - 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha - 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha - 1) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha - 1).PodeFocar(true) 
                        && peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha - 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 2, peca.Anexadoem.Linha - 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, peca.transform.position);
						return true;
					}

					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha + 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 2, peca.Anexadoem.Linha + 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1) != null && BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1).PodeFocar(true)
                        && peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha + 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna + 1, peca.Anexadoem.Linha + 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, peca.transform.position);
						return true;
					}
					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 1, peca.Anexadoem.Linha + 1), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna - 2, peca.Anexadoem.Linha + 1)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, peca.transform.position);
						return true;
					}

					else if (BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1) != null 
						&& BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 1).PodeFocar(true)
						&& peca.CombinaCom(new Token[]{BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 2), 
							BoardTokenInColunaLinha(peca.Anexadoem.Coluna, peca.Anexadoem.Linha + 3)}))
					{
						if (!OnlyCheck)
							LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, peca.transform.position);
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The first null check covers a plain null reference and the implicit bool covers a destroyed
	/// Unity object; the token must also fall normally and not be held by an obstacle.
	/// </summary>
	private bool TemAlgoLivraParaMover(Token boardTokenInColunaLinha)
	{
		return ((boardTokenInColunaLinha != null) && (boardTokenInColunaLinha && boardTokenInColunaLinha.Info.PodeCair 
                  && boardTokenInColunaLinha.PresoPattern == TabObstacle.None));
	}


	/// <summary>
	/// Each drawn tab, whether visible or carrying a border or corner, fades in with a delay of its
	/// distance from cell (1,7) divided by 10. For example, a tab at (4,3) is 5 away and starts
	/// after 0.5.
	/// </summary>
	public void FadeIn()
	{
		
		BoardCamera.enabled = true;
		foreach (BoardTab Tab in Tabs)
		{
			if (Tab.Visible || Tab.Border1 != "" || Tab.Border2 != "" || Tab.Quina1 || Tab.Quina2 || Tab.Quina3 || Tab.Quina4)
			{
				Tab.FadeIn(Vector2.Distance(new Vector2(Tab.Coluna, Tab.Linha), new Vector2(1, 7)) / 10);
			}
		}
	}

	/// <summary>
	/// Delays here are measured from (TotalColunas, 7), so tabs nearest that point fade first.
	/// </summary>
	public void FadeOut()
	{
		Status = BoardStatus.bsNotCompleted;
		foreach (BoardTab Tab in Tabs)
		{
			if (Tab.Visible || Tab.Border1 != "" || Tab.Border2 != "" || Tab.Quina1 || Tab.Quina2 || Tab.Quina3 || Tab.Quina4)
			{
				Tab.FadeOut(Vector2.Distance(new Vector2(Tab.Coluna, Tab.Linha), new Vector2(Info.TotalColunas, 7)) / 10);
			}
		}
	}

	/// <summary>
	/// The second TrocaRepetidos pass catches triples made by the first pass, since a changed
	/// neighbour at a higher index was already checked as a start.
	/// </summary>
	public void StartGame()
	{
		Status = BoardStatus.bsPlaying;
        MasterAudio.PlaySound("sfx-frame-show");
		TrocaRepetidos();
		TrocaRepetidos();
		LevelInterface.instance.Show();
	}

	/// <summary>
	/// CreateSpawn must come before FillWithTokens.
	/// </summary>
	public void StartBoard()
	{
		Statistics.Update();
		CreateSpawn();
		FillWithTokens();
	}

	/// <summary>
	/// Jumps to the completion phase with the current stats, so Update then runs the final
	/// explosions and LevelCompleted.
	/// </summary>
	public void Skip()
	{
		Status = BoardStatus.bsCompletedWaitFinish;
		JustCompletedEvents();
	}

	#endregion

	public Token RandomToken()
	{
		return Token.RandomToken();
	}

	/// <summary>
	/// Growth counters drop only while skulls or thorns exist, so they do not run down on a board
	/// without them.
	/// </summary>
	public void FezMovimentoValido()
	{
		if (ThornList.Count > 0)
			MovementsToGrowThorn--;
		if (SkullList.Count > 0)
			MovementsToGrowSkull--;
		Statistics.Movements++;
		NextRuneMovementsCount--;
	}

	/// <summary>
	/// Tries thorns in random order and stops at the first that grows. If none can grow, the
	/// counter is put back to 0 so the coroutine tries again on its next step.
	/// </summary>
	private bool CresceThorn()
	{
		List<Token> Tokens = new List<Token>();
		Tokens.AddRange(ThornList);
		Tokens.Shuffle();
		foreach (Token Token in Tokens)
		{
			if (Token.CheckGrowThorn())
				return true;
		}
		MovementsToGrowThorn = 0;
        return false;
    }

	/// <summary>
	/// Same random-order search as CresceThorn, but the counter was already reset by the caller, so
	/// a failed try waits a further full count.
	/// </summary>
	private void CresceSkull()
	{
		List<Token> Tokens = new List<Token>();
		Tokens.AddRange(SkullList);
		Tokens.Shuffle();
		foreach (Token Token in Tokens)
		{
			if (Token.CheckGrowSkull())
				return;
		}
    }


    /// <summary>
    /// Linear search by sprite name; the first match wins and an unknown name gives null.
    /// </summary>
    public Sprite RuneSprite(string token)
    {
        for (int i = 0; i < RuneSprites.Count; i++)
        {
            Sprite item = RuneSprites[i];
            if (item.name == token)
            {
                return item;
            }
        }
        return null;
    }

    public Sprite getTokenSprite(string spriteId)
	{
		for (int i = 0; i < TokenSprites.Count; i++)
		{
			Sprite item = TokenSprites[i];
			if (item.name == spriteId)
			{
				return item;
			}
		}
		return null;
	}

	public Sprite getLevelSprite(string spriteId)
	{
		for (int i = 0; i < board.LevelSprites.Count; i++)
		{
			Sprite item = LevelSprites[i];
			if (item.name == spriteId)
			{
				return item;
			}
		}
		return null;
	}
    #region Shuffle

    /// <summary>
    /// These lists are read as the live board contents by FazShuffle, EstaTudoRealmenteParado and
    /// the growth methods; Start clears TokenList.
    /// </summary>
    public List<Token> TokenList = new List<Token>();
    public List<Token> ThornList = new List<Token>();
    public List<Token> RunesList = new List<Token>();
    public List<Token> SkullList = new List<Token>();
	public int NextRuneMovementsCount = 1;
	public const int NextRuneMovementsToSpawn = 1;
	public const int MovementsToGrowSkullCasual = 2;
	public const int MovementsToGrowSkullExpert = 2;
	public const int MovementsToGrowThornCasual = 2;
	public const int MovementsToGrowThornExpert = 2;
	public BoardRunes Runes;
	public bool GerouPowerUpsLevelCompleted;

    /// <summary>
    /// PorcentagemTokensToRemove is the fraction of shufflable tokens left out. For example, 0.25
    /// of 20 tokens drops 5 and swaps the other 15.
    /// </summary>
    public void FazShuffle(float PorcentagemTokensToRemove, Vector3 OriginalPosition)
    {

		List<Token> TokensToShuffle = new List<Token>();
		FazendoShuffle = true;
		// The negative values keep Update's no-moves check from starting again while this shuffle
		// plays out.
		CheckNoMoreMoves = -5;
        ParadoTickCount = -3;

		for (int i = 0; i < TokenList.Count; i++)
        {
            Token token = TokenList[i];

			if (token.PodeCair())
			{
				TokensToShuffle.Add(token);
			}
        }

		TokensToShuffle.Shuffle();
		TokensToShuffle.RemoveRange(0, (int)(TokensToShuffle.Count * PorcentagemTokensToRemove));

		// The swaps happen only when the hurricane effect ends its 0.7 s move, not at once.
		Transform shuffleparticle = PoolManager.Pools["BoardItems"].Spawn("Furacao", OriginalPosition, Quaternion.identity);
		shuffleparticle.localScale = new Vector3(0, 0, 1);
		shuffleparticle.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
		shuffleparticle.DOScale(Vector3.one*1.1f, 0.1f).SetDelay(0.2f).SetLoops(30, LoopType.Yoyo).SetEase(Ease.InOutSine);
		shuffleparticle.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		DOTween.ToAlpha(() => shuffleparticle.GetComponent<SpriteRenderer>().color, x => shuffleparticle.GetComponent<SpriteRenderer>().color = x, 1, 1.5f);
		shuffleparticle.DOMove(new Vector3(136, 0, 0), 0.7f).OnComplete(() =>{
			// Pairs tokens from the end of the list; with an odd count, index 0 has no partner and
			// gets the back-and-forth move below instead.
			for (int i = TokensToShuffle.Count-1; i >= 0; i-=2)
			{
				Token token = TokensToShuffle[i];
				Token target = null;
				if (i>0)
					target = TokensToShuffle[i-1];
				if (token && target && !token.FazendoShuffleCom && !target.FazendoShuffleCom)
				{
					token.FazShuffleCom(target);
				}

			}
            if (TokensToShuffle.Count > 0 && !TokensToShuffle[0].FazendoShuffleCom)
            {
                TokensToShuffle[0].transform.DOMove(Vector3.zero, 1).SetLoops(2, LoopType.Yoyo).SetDelay(1);
            }

        });

		// After a 3 s delay the effect fades out over 1.5 s, and only then are FazendoShuffle and
		// every FazendoShuffleCom cleared. The 4.5 s UI block below covers exactly that span.
		DOTween.ToAlpha(() => shuffleparticle.GetComponent<SpriteRenderer>().color, x => shuffleparticle.GetComponent<SpriteRenderer>().color = x, 0, 1.5f).SetEase(Ease.InBack).SetDelay(3).OnComplete(() => {
			shuffleparticle.GetComponentInChildren<ParticleSystem>().Stop();
			PoolManager.Pools["BoardItems"].Despawn(shuffleparticle, 2);
			CheckNoMoreMoves = -1;
			foreach (Token token in TokenList)
			{
				token.FazendoShuffleCom = null;
			}
			FazendoShuffle = false;
		});

		Main.main.SetBlockedUITickCount(4.5f);
	}
    #endregion Shuffle

    /// <summary>
    /// Always true outside challenge mode; in challenge mode, 30 allowed and 30 made gives 0 and so
    /// false.
    /// </summary>
    public bool HasMovementsAvailable()
    {
        return (Main.main.Player.SaveData.GameMode != GameMode.gmChallenge
              || (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge && (board.Info.MovementsLimit - board.Statistics.Movements) > 0));

    }

    /// <summary>
    /// Always true outside timed mode; in timed mode, time counts only after the first move (see
    /// Update).
    /// </summary>
    public bool HasTimeLeft()
    {
        return (Main.main.Player.SaveData.GameMode != GameMode.gmTimed
              || (Main.main.Player.SaveData.GameMode == GameMode.gmTimed && (board.Info.TimeLimit - board.Statistics.TimePlaying) > 0));

    }

    public int TotalCurrentThorns;
    public int TotalTokensLivres;
    
	public bool ShowingHelpSwapMode;

    /// <summary>
    /// While true, Update skips the no-moves check so that a second shuffle cannot begin.
    /// </summary>
    private bool FazendoShuffle;
    private Coroutine checkQuedasCoroutine;
    public float LastMovementTickCount;
    public float LastSpawnTickCount;
    /// <summary>
    /// Seconds since the board last counted as active; FazShuffle and Update set it below zero to
    /// push idle-based checks later.
    /// </summary>
    public float ParadoTickCount;

    /// <summary>
    /// The board counts as settled only when every token that falls normally and is not held by an
    /// obstacle reports PodeCair() as true; the first that does not ends the scan with false.
    /// </summary>
    public bool EstaTudoRealmenteParado()
    {
        bool esta = true;
        for (int i = 0; i < board.TokenList.Count; i++)
        {
            Token token = board.TokenList[i];
            if (token.Info.PodeCair && token.PresoPattern == TabObstacle.None)
            {
                if (!token.PodeCair())
                {
                    esta = false;
                    break;
                }
            }
        }
        return esta;
    }
}
