/*
 * A single board cell that owns at most one Token reference, refills itself from the BoardItems
 * pool on each physics tick when the board allows spawning, and answers fall-path questions by
 * walking up its column in Board.Tabs. Level loading goes through Init(Board, BoardTabSave), which
 * first runs the plain Init to reset borders, flags and position, and then spawns the saved piece
 * kind. Hits arrive through QuebraSeTiverAlgo, which steps obstacle sprites through damage stages
 * and starts the NaoPodeChecarQuebraAgora cooldown that FixedUpdate counts down. The static
 * TabFocused, the pointer handlers and spriteFocused together track the cell under the pointer.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;


public class BoardTab : MonoBehaviour {

	[Header("Config")]
	public SpriteRenderer TabSprite;

	public SpriteRenderer border1Sprite;
	public SpriteRenderer border2Sprite;
	public SpriteRenderer border2DotsLeftSprite;
	public SpriteRenderer border2DotsLeftSprite2;
	[Header("Runtime")]
	public Board Board;
	/// <summary>
	/// Seconds left during which PodeCairAqui refuses pieces; FixedUpdate counts it down while it
	/// is positive.
	/// </summary>
	public float FallBlockedTickCount;
	/// <summary>
	/// Cooldown in seconds. QuebraSeTiverAlgo sets it to 1 after an obstacle hit and ignores hits
	/// while it is above zero. FixedUpdate decrements it with no floor, so it keeps going negative
	/// while idle.
	/// </summary>
	public float NaoPodeChecarQuebraAgora = 0f;
	public bool NoSpawn;
	public SpriteRenderer SpriteTokenGold;
	public bool Wood;
	private string _border1;
	private string _border2;
	private bool _quina1;
	private bool _quina2;
	private bool _quina3;
	private bool _quina4;

	[SerializeField]
	private Token _token;
	private bool _visible;
	public Transform cachedTransform;
	public TextMeshPro labelEmptyEditor;
	public TextMeshPro labelNoSpawnEditor;
	public SpriteRenderer spriteFocused;

	public int BlockGrowThornUntil;

	/// <summary>
	/// Last TabSprite color copied to the child sprites; UpdateColors rewrites them only when
	/// TabSprite.color differs from this.
	/// </summary>
	Color OldColor = Color.black;



	/// <summary>
	/// Neighbours are looked up through Board.board by column and row. Top is row minus one, and
	/// Init places higher rows lower on screen, so row 0 is the top of the board.
	/// </summary>
	public BoardTab Left 	{ get { return Board.board.BoardTabinColunaLinha(this.Coluna - 1, this.Linha); } }
	public BoardTab Right 	{ get { return Board.board.BoardTabinColunaLinha(this.Coluna + 1, this.Linha); } }
	public BoardTab Top 	{ get { return Board.board.BoardTabinColunaLinha(this.Coluna, this.Linha - 1); } }
	public BoardTab Down  	{ get { return Board.board.BoardTabinColunaLinha(this.Coluna, this.Linha + 1); } }


	public Token Token {
		get { return this._token; }
		set { this._token = value; }
	}

	public bool Spawn {
		get;
		set;
	}

	/// <summary>
	/// Edge cells (see CanBeEdited) are forced invisible whatever is assigned. In editor mode the
	/// renderer stays on and the sprite switches between tile1 and tab_grid to show the state; in
	/// play the renderer simply follows the flag.
	/// </summary>
	public bool Visible {
		get { return this._visible; }
		set
		{
			if (!this.CanBeEdited())
			{
				this._visible = false;
			} else {
				this._visible = value;
			}

			if ( Board.board.EditorMode )
			{

				if (this._visible) {
					this.TabSprite.sprite = Board.board.getLevelSprite("tile1");
				}
				else {
					this.TabSprite.sprite = Board.board.getLevelSprite("tab_grid");
				}
				GetComponent<Renderer>().enabled = true;
			}
			else
				GetComponent<Renderer>().enabled = this._visible;
		}
	}

	/// <summary>
	/// Each corner flag adds its own border sprite through AddBorder when set true; setting it
	/// false does not remove a sprite already shown.
	/// </summary>
	public bool Quina1 {
		get { return this._quina1; }
		set { this._quina1 = value; if (this._quina1) AddBorder("b5"); }
	}

	public bool Quina2 {
		get { return this._quina2; }
		set { this._quina2 = value; if (this._quina2) AddBorder("b6"); }
	}

	public bool Quina3 {
		get { return this._quina3; }
		set { this._quina3 = value; if (this._quina3) AddBorder("b7"); }
	}

	public bool Quina4 {
		get { return this._quina4; }
		set { this._quina4 = value;if (this._quina4) AddBorder("b8"); }
	}

	/// <summary>
	/// A non-empty name replaces the tile sprite itself and forces the renderer on. An empty name
	/// restores tab_grid for hidden cells in editor mode and tile1 otherwise. PodeCairAqui treats
	/// any non-empty Border1 as closed to falling pieces.
	/// </summary>
	public string Border1 {
		get {
			return _border1;
		}
		set {
			_border1 = value;
			if (_border1 != "")
			{
				TabSprite.sprite = Board.board.getLevelSprite(_border1);
				GetComponent<Renderer>().enabled = true;
			}
			else
			{
				if (Board.board.EditorMode && !Visible)
					TabSprite.sprite = Board.board.getLevelSprite("tab_grid");
				else
					TabSprite.sprite = Board.board.getLevelSprite("tile1");
			}
		}
	}

	/// <summary>
	/// Uses border1Sprite, the same slot that AddBorder fills first; an empty name hides it.
	/// </summary>
	public string Border2 {
		get {
			return _border2;
		}
		set {

			_border2 = value;
			if (_border2 != "")
			{
				border1Sprite.sprite = Board.board.getLevelSprite(_border2);
				border1Sprite.gameObject.SetActive(true);
			}
			else
			{
				border1Sprite.gameObject.SetActive(false);
			}
		}
	}

	public Boolean Emptyatstart {
		get;
		set;
	}

	public int GoldTile {
		get;
		set;
	}

	public int Coluna {
		get;
		set;
	}

	public int Linha {
		get;
		set;
	}

	/// <summary>
	/// Fills up to two overlay slots. The first border goes to border1Sprite and later ones to
	/// border2Sprite; if border2Sprite was already showing, the new sprite overwrites it and
	/// border2DotsLeftSprite is shown. Example: setting Quina1, Quina2 and Quina3 in turn gives b5
	/// in slot 1, then b6 and b7 in slot 2 with the dots visible. An empty name only hides the
	/// dots.
	/// </summary>
	public void AddBorder( string _border ) {
		border2DotsLeftSprite.gameObject.SetActive(false);

		if (!border1Sprite.gameObject.activeSelf) {
			if (_border != "")
			{
				border1Sprite.sprite = Board.board.getLevelSprite(_border);
				border1Sprite.gameObject.SetActive(true);
			}
			
			return;
		}
		if (_border != "")
		{
			if (border2Sprite.gameObject.activeSelf)
			{
				border2DotsLeftSprite.gameObject.SetActive(true);
			}

			border2Sprite.sprite = Board.board.getLevelSprite(_border);
			border2Sprite.gameObject.SetActive(true);
		}
	}

	void Awake() {
		cachedTransform = transform;
	}

	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// Each physics tick counts down the timers, clears a stale highlight, refills an empty spawn
	/// cell, and syncs child colors and editor labels.
	/// </summary>
	void FixedUpdate()
	{
		NaoPodeChecarQuebraAgora -= Time.fixedDeltaTime;
		CheckFocoPoder ();
		if (FallBlockedTickCount > 0) FallBlockedTickCount -= Time.fixedDeltaTime;

		// Token SPAWN
		if (Board.SpawnActive && Spawn)
		{
			if (Token == null)
			{
				// A rune is tried only while fewer runes than Info.MaxLevelItems are on the board
				// and LastLevelItemTickCount has passed 2; otherwise an ordinary piece spawns.
				if ( Board.board.Info.MaxLevelItems > Board.board.RunesList.Count && Board.board.LastLevelItemTickCount > 2f )
				{
					// SpawnRune runs only when NextRuneMovementsCount is zero or less. On success
					// the counters reset and the method returns early, which skips the color and
					// label updates for this tick. If no rune is spawned, a normal piece spawns
					// instead.
					if (Board.board.NextRuneMovementsCount <= 0 && SpawnRune())
					{
						Board.board.NextRuneMovementsCount = Board.NextRuneMovementsToSpawn;
						Board.board.LastLevelItemTickCount = 0;
						return;
					}
					else
					{
						this.SpawnToken(true, TipoToken.Token);
					}
				}
				else
				{
					this.SpawnToken(true, TipoToken.Token);
				}
			}

		}
		UpdateColors ();
		if (Board.EditorMode) {
			labelNoSpawnEditor.gameObject.SetActive(NoSpawn);
			labelEmptyEditor.gameObject.SetActive(Emptyatstart);
		}
	}

	/// <summary>
	/// Copies TabSprite's color, including its fading alpha, to the gold marker, borders and focus
	/// sprite so that they fade with the tile.
	/// </summary>
	private void UpdateColors() {
		if ( TabSprite.color != OldColor)
		{
			SpriteTokenGold.color = TabSprite.color;
			border1Sprite.color = TabSprite.color;
			border2Sprite.color = TabSprite.color;
			border2DotsLeftSprite.color = TabSprite.color;
			border2DotsLeftSprite2.color = TabSprite.color;
			spriteFocused.color = TabSprite.color;
			OldColor = TabSprite.color;
		}
	}

	/// <summary>
	/// Only hides the highlight when the board has no TokenEmFoco; it never turns the highlight on.
	/// </summary>
	private void CheckFocoPoder() {
		if ( Board.board.TokenEmFoco == null ) {
			spriteFocused.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Takes a Token from the BoardItems pool and lets Token.Init attach it to this cell. The
	/// return value is this cell's Token property as it stands afterwards. Also resets the board's
	/// LastSpawnTickCount to 0.
	/// </summary>
	public Token SpawnToken(Boolean FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null)
	{
		Board.board.LastSpawnTickCount = 0;
		PoolManager.Pools["BoardItems"].Spawn("Token").gameObject.GetComponent<Token>().Init(this, FadeIn, _tipo, LevelItemSprite);

		return Token;
	}

	public void Init( Board _board, int _coluna, int _linha)
	{
		this.Board = _board;

		this.Coluna = _coluna;
		this.Linha = _linha;
		this.Border1 = "";
		this.Border2 = "";
		border2Sprite.gameObject.SetActive(false);
		this.Emptyatstart = false;
		this.GoldTile = 0;
		this.Visible = false;
		this.NoSpawn = false;

		// Rows are flipped so that row 0 sits highest. With TabHeight 1, row 13 lands at y 0 and
		// row 0 at y 13.
		this.transform.localPosition = new Vector3((Board.Info.TabWidth * this.Coluna), (Board.Info.TabHeight * (13 - this.Linha)), -10);
		this.name = "Tab" + Coluna + "_" + Linha;
		// Outside the editor the tile starts fully transparent so that FadeIn can animate it to
		// opaque.
		if ( !Board.board.EditorMode )
			this.TabSprite.color = new Color(1f, 1f, 1f, 0f);
		Configure();
	}

	/// <summary>
	/// Rebuilds a saved cell: the plain Init runs first, then the saved flags are applied, then a
	/// piece is spawned according to the saved type.
	/// </summary>
	public void Init(Board _board, BoardTabSave _save)
	{
		this.Init(_board, _save.Coluna, _save.Linha);
		this.Emptyatstart = _save.EmptyAtStart;
		this.GoldTile = _save.TokenSpecial;
		// This assignment still goes through CanBeEdited, so saved edge cells stay hidden.
		this.Visible = true;
		this.NoSpawn = _save.NoSpawn;
		Configure();


		// Token
		if (_save.TipoToken == TipoToken.Rune)
		{
			this.SpawnToken(false, TipoToken.Rune, Board.board.RuneSprite(_save.Token));
		}

		if (_save.TipoToken == TipoToken.Rock)
		{
			this.SpawnToken(false, TipoToken.Rock);
		}

		if (_save.TipoToken == TipoToken.Metal)
		{
			this.SpawnToken(false, TipoToken.Metal);
		}

		if (_save.TipoToken == TipoToken.Imp)
		{
			this.SpawnToken(false, TipoToken.Imp);
		}

		if (_save.TipoToken == TipoToken.Grass)
		{
			this.SpawnToken(false, TipoToken.Grass);
		}

		if (_save.TipoToken == TipoToken.Ice)
		{
			this.SpawnToken(false, TipoToken.Ice);
		}

		if (_save.TipoToken == TipoToken.OnboardPowerUp01)
		{
			this.SpawnToken(false, TipoToken.OnboardPowerUp01);
		}

		if (_save.TipoToken == TipoToken.OnboardPowerUp02a)
		{
			this.SpawnToken(false, TipoToken.OnboardPowerUp02a);
		}

		if (_save.TipoToken == TipoToken.OnboardPowerUp02b)
		{
			this.SpawnToken(false, TipoToken.OnboardPowerUp02b);
		}

		if (_save.TipoToken == TipoToken.OnboardPowerUp03)
		{
			this.SpawnToken(false, TipoToken.OnboardPowerUp03);
		}

		// A plain piece gets its saved kind through TrocaTipo. A non-None PresoPattern instead
		// spawns a plain piece and applies the pattern, without TrocaTipo.
		if (_save.TipoToken == TipoToken.Token && _save.PresoPattern == TabObstacle.None)
		{
			this.SpawnToken(false, TipoToken.Token);
			this.Token.TrocaTipo( _save.Token );
		}

		if (_save.PresoPattern != TabObstacle.None)
		{
			this.SpawnToken(false, TipoToken.Token);
			this.Token.PresoPattern = _save.PresoPattern;
		}

	}

	public void Configure() {
		// The marker is shown only when GoldTile equals exactly 1.
		SpriteTokenGold.gameObject.SetActive(this.GoldTile == 1);
	}

	/// <summary>
	/// Fades the marker from transparent to 0.7 alpha over 2 seconds and back again (two yoyo
	/// loops), leaving it active at alpha 0.
	/// </summary>
	public void GlowGoldTile() {
		if (this.GoldTile > 0) {
			this.SpriteTokenGold.gameObject.SetActive(true);
			this.SpriteTokenGold.color = new Color(1,1,1,0);
			DOTween.ToAlpha(()=> SpriteTokenGold.color, delegate(Color x) {
				SpriteTokenGold.color = x;
			}, 0.7f,2).SetLoops(2, LoopType.Yoyo);
		}
	}
	public Boolean TemTokenNaoPodeCair() {
		return (this.Token != null && !this.Token.PodeCair());
	}
	/// <summary>
	/// Walks from this cell's own row up to row 0 in the same column and answers at the first cell
	/// that decides the case. A hidden cell, a Grass, Ice, Rock or Metal piece, a piece that cannot
	/// fall, or one with a fall lock gives true. A blocked piece, a piece that can fall, or a spawn
	/// cell gives false. Reaching past row 0 gives false.
	/// </summary>
	public Boolean PodeReceberEscorrendoLaterais() 	{

		if (!Visible)
			return false;

		if (this.Linha > this.Board.Info.TotalLinhas - 1)
			return false;

		int _I = this.Coluna;
		for (int _L = this.Linha; _L >= 0; _L--) {
			if (!this.Board.Tabs[_I, _L].Visible) {
				return true;
			}
			
			if (this.Board.Tabs[_I, _L].Token) {
				if ( this.Board.Tabs[_I, _L].Token.Info.TipoToken == TipoToken.Grass || this.Board.Tabs[_I, _L].Token.Info.TipoToken == TipoToken.Ice || this.Board.Tabs[_I, _L].Token.Info.TipoToken == TipoToken.Rock || this.Board.Tabs[_I, _L].Token.Info.TipoToken == TipoToken.Metal )
					return true;
			}

			// This test comes before the PodeCair tests, so a blocked piece answers false even
			// when it could not fall.
			if (this.Board.Tabs[_I, _L].Token && this.Board.Tabs[_I, _L].Token.Blocked)
			{
				return false;
			}

			if (this.Board.Tabs[_I, _L].TemAlgo() && ( !this.Board.Tabs[_I, _L].Token.Info.PodeCair ) ) {
				return true;
			}

			if (this.Board.Tabs[_I, _L].TemAlgo() && ( this.Board.Tabs[_I, _L].Token.TemAlgumaTravaParaCair() ) ) {
				return true;
			}

			if (this.Board.Tabs[_I, _L].TemAlgo() && ( this.Board.Tabs[_I, _L].Token.Info.PodeCair ) ) {
				return false;
			}

			if (this.Board.Tabs[_I, _L].Spawn == true) {
				return false;
			}
		}

		return false;
	}
	/// <summary>
	/// A falling piece may land only on a visible, empty cell with no Border1 and no
	/// FallBlockedTickCount still running.
	/// </summary>
	public bool PodeCairAqui() {
		return this.Visible && this.Token == null && this.Border1 == "" && !TemTokenNaoPodeCair() && FallBlockedTickCount <= 0;
	}

	public bool TemAlgo()
	{
		return (this.Token != null);
	}

	public bool TemToken()
	{
		return (this.Token != null && this.Token.Info.TipoToken == TipoToken.Token);
	}

	public void CheckCombinadosCom()
	{
		if (this.Token != null && this.Token.PodeCombinar())
		{
			this.Token.CheckCombinandoCom();
		}
	}

	public Boolean IsBlocked()
	{
		return !this.Visible;
	}

	/// <summary>
	/// Converts the cell's world position to screen space with the board camera, then back to world
	/// space with the interface camera, so interface effects can be placed over the cell.
	/// </summary>
	public Vector3 PositionCameraInterface() {
		Vector3 _sPosition = Board.board.BoardCamera.WorldToScreenPoint(this.transform.position);
		_sPosition = LevelInterface.instance.CameraInterface.ScreenToWorldPoint(_sPosition);
		return _sPosition;
	}

	/// <summary>
	/// True only when every cell above in this column is visible and none is a spawn cell; for row
	/// 0 the loop does not run and the result is true.
	/// </summary>
	public bool PodeCairObjetoVerticalmente () {
		for (int _L = this.Linha-1; _L >= 0; _L--) {
			if (this.Board.Tabs[this.Coluna, _L].Spawn)
				return false;

			if (!this.Board.Tabs[this.Coluna, _L].Visible)
				return false;
		}
		return true;
	}

	public Boolean TemObjectoPodePular() {
		if (this.TemAlgo() && ( ! this.Token.Info.PodeCair ) )
			return true;
		else
			return false;
	}

	public void RotacionaDireita() {
		this.TabSprite.transform.eulerAngles = new Vector3(0,0, this.TabSprite.transform.eulerAngles.z - 90);
	}

	/// <summary>
	/// Applies one hit to the cell's obstacle and returns true when an obstacle layer was consumed.
	/// The hit is ignored during the cooldown, or when the piece's nonzero BlockedID equals the
	/// caller's id. An Imp gets KillImp and then continues to the checks below.
	/// </summary>
	public Boolean QuebraSeTiverAlgo(int _BlockedID = 0)
	{
		if (NaoPodeChecarQuebraAgora > 0 || (this.Token != null && this.Token.BlockedID > 0 && this.Token.BlockedID == _BlockedID)) 
			return false;
		if (this.Token && this.Token.Info.TipoToken == TipoToken.Imp)
		{
            this.Token.KillImp();
		}

		if (this.Token && this.Token.Info.TipoToken == TipoToken.Metal)
		{
			MasterAudio.PlaySound("sfx_metal");
			// Metal takes three hits, tracked by sprite name: metal_01 becomes metal_02, metal_02
			// becomes metal_03, and any other name despawns it for 200 points.
			if (this.Token.tokenSprite.sprite.name == "metal_01")
			{
				PoolManager.Pools["BoardItems"].Spawn("metal_smoke", this.transform.position, Quaternion.identity);
				this.Token.tokenSprite.sprite = Board.board.getTokenSprite("metal_02");
			}
			else if (this.Token.tokenSprite.sprite.name == "metal_02")
			{
				PoolManager.Pools["BoardItems"].Spawn("metal_smoke", this.transform.position, Quaternion.identity);
				this.Token.tokenSprite.sprite = Board.board.getTokenSprite("metal_03");
			}
			else
			{
				ScoreEffect.Spawn(200,  this.transform.position, 1f);
				PoolManager.Pools["BoardItems"].Spawn("metal_fall", this.transform.position, Quaternion.identity);
				this.Token.Despawn();
			}
			NaoPodeChecarQuebraAgora = 1.0f;
			return true;
		}

		if (this.Token && this.Token.Info.TipoToken == TipoToken.Rock)
		{
			MasterAudio.PlaySound("sfx_rock_break");
			// Rock takes two hits: rock_01 becomes rock_02, and any other sprite breaks it for 200
			// points.
			if (this.Token.tokenSprite.sprite.name == "rock_01")
			{
				PoolManager.Pools["BoardItems"].Spawn("rock_break", this.transform.position, Quaternion.identity);
				this.Token.tokenSprite.sprite = Board.board.getTokenSprite("rock_02");
			}
			else
			{
				ScoreEffect.Spawn(200,  this.transform.position, 1f);
				PoolManager.Pools["BoardItems"].Spawn("rock_break_small", this.transform.position, Quaternion.identity);
				this.Token.Despawn();
			}
			NaoPodeChecarQuebraAgora = 1.0f;
			return true;
		}

		if (this.Token && this.Token.Info.TipoToken == TipoToken.Grass)
		{
			ScoreEffect.Spawn(100, this.transform.position, 1f);
			MasterAudio.PlaySound("sfx_grass_break");
			PoolManager.Pools["BoardItems"].Spawn("grass_break", this.transform.position, Quaternion.identity);
			this.Token.Despawn();
			NaoPodeChecarQuebraAgora = 1.0f;
			return true;
		}


		// Ice takes two hits: ice_obs_01 becomes ice_obs_02, and any other sprite breaks it.
		if (this.Token && this.Token.Info.TipoToken == TipoToken.Ice) {
			PoolManager.Pools["BoardItems"].Spawn ("prefab_icebreak", this.PositionCameraInterface (), Quaternion.identity);
			PoolManager.Pools["BoardItems"].Spawn("ice_smoke", this.transform.position, Quaternion.identity);

			if (this.Token.tokenSprite.sprite.name == "ice_obs_01")
			{
				this.Token.tokenSprite.sprite = Board.board.getTokenSprite("ice_obs_02");
			}
			else
			{
				MasterAudio.PlaySound("sfx-breaking-ice-tile");
				this.Token.Despawn ();
			}
			NaoPodeChecarQuebraAgora = 1.0f;
			return true;
		}

		return false;
	}

	public void KillSpecialTokenIfPossible(Token _token)
	{
		if (this.GoldTile > 0)
		{
			this.KillGoldTile();
		}
	}

	public void KillGoldTile()
	{
		// Collects the gold cell: plays the effects, hides the marker, leaves GoldTile at 0,
		// increments the board's gold objective and records Level_Coluna_Linha in GoldCollected.
		// For example, level 4, column 3, row 7 gives "4_3_7".
		LevelObjective GoldTileObjective = LevelObjectives.instance.GetSpecialObjective(Board.board.Objectives.GoldTile);


		this.GoldTile--;

		CoinBonus.Spawn(50, this.transform.position);
		GoldTokenFound.Spawn(this.transform.position);
        MasterAudio.PlaySound("sfx_gold");

		this.SpriteTokenGold.gameObject.SetActive(false);
		this.GoldTile = 0;
		Board.board.Objectives.GoldTile.QtdeCompleted++;
		Main.main.Player.SaveData.GoldCollected.Add(Main.main.Player.SaveData.Level + "_" + Coluna + "_" + Linha);
	}

	/// <summary>
	/// Fades the tile from alpha 0 to 1 over 0.3 s after the delay. The piece is lifted 768 units
	/// and marked Blocked, then bounces down over 1 s once the tile fade ends, and is unblocked
	/// when the bounce completes.
	/// </summary>
	public void FadeIn(float _delay)
	{
		this.TabSprite.color = new Color(this.TabSprite.color.r, this.TabSprite.color.g, this.TabSprite.color.b, 0);
		DOTween.ToAlpha(()=> this.TabSprite.color, delegate(Color x) {
			this.TabSprite.color = x;
		}, 1f, 0.3f).SetDelay(_delay);

		if (this.Token) {
			this.Token.RuneParticle.Play();
		}

		// Copies the just-zeroed alpha to the child sprites at once; the later fade reaches them
		// through FixedUpdate.
		UpdateColors ();

		if (this.Token) {
			this.Token.Blocked = true;
			// The lift here is what the relative -768 tween below drops the piece back from.
			this.Token.transform.Translate(0,768,0);

			this.Token.transform.DOLocalMove (new Vector3 (0,-768,0), 1f, false).SetDelay(_delay + 0.3f).SetRelative().SetEase(Ease.OutBounce).OnComplete(
				() => {
					this.Token.Blocked = false;
					MasterAudio.PlaySound("sfx_bounce");
				}
			);
		}
	}

	/// <summary>
	/// Fades the tile to transparent over 0.3 s; borders and the marker follow through UpdateColors
	/// in FixedUpdate. The piece itself is not faded here; only its RuneParticle is stopped.
	/// </summary>
	public void FadeOut(float _delay)
	{
		DOTween.ToAlpha(()=> this.TabSprite.color, delegate(Color x) {
			this.TabSprite.color = x;
		}, 0f, 0.3f).SetDelay(_delay);
	
		spriteFocused.gameObject.SetActive(false);

		if (this.Token) {
			this.Token.RuneParticle.Stop();
		}

		UpdateColors ();
	}

	public Boolean CanBeEdited()
	{
		// False for the outermost ring of columns and rows; for example, on a 9-column board
		// columns 0 and 8 are excluded.
		return (Coluna != 0 && Coluna != Board.board.Info.TotalColunas - 1 && Linha != 0 && Linha != Board.board.Info.TotalLinhas - 1);
	}

	// ITEMS SPAWN
	bool SpawnRune()
	{
		// Shuffles the shared objective list in place, then spawns a rune for the first level-item
		// objective whose completed count plus the runes already on the board is still below its
		// target. Example: target 5, 3 completed and 2 on the board gives 5, so that objective is
		// skipped.
		Utils.Shuffle(LevelObjectives.instance.Objectives);

		foreach( LevelObjective _Item in LevelObjectives.instance.Objectives ) {
			if ( _Item.ObjectiveType == ObjectiveType.LevelItem && ( _Item.ObjectiveItem.QtdeCompleted < _Item.ObjectiveItem.Qtde ) )
			{
				int bonusInBoard = 0;
				for (int i = 0; i < Board.board.RunesList.Count; i++)
				{
					if (Board.board.RunesList[i].runeSprite.sprite.name == _Item.ObjectiveItem.Item)
					{
						bonusInBoard++;
					}
				}
				if (_Item.ObjectiveItem.QtdeCompleted + bonusInBoard < _Item.ObjectiveItem.Qtde)
				{
					this.SpawnToken(true, TipoToken.Rune, Board.board.RuneSprite(_Item.ObjectiveItem.Item));
					return true;
				}
			}
		}
		return false;
	}
	// END ITEMS SPAWN


	public void OnSpawned() {
		// Enables the collider only in editor mode, which gates the OnMouse handlers below.
		GetComponent<Collider>().enabled = Board.board.EditorMode;

		spriteFocused.gameObject.SetActive(false);

		if (Board.board.EditorMode) {
			TabSprite.sprite = Board.board.getLevelSprite("tab_grid");
		}
		else {
			TabSprite.sprite = Board.board.getLevelSprite("tile1");
		}

		// The renderers are re-enabled but the border objects stay hidden until Border2 or
		// AddBorder activates them.
		border1Sprite.GetComponent<Renderer>().enabled = true;
		border2Sprite.GetComponent<Renderer>().enabled = true;
		border1Sprite.gameObject.SetActive(false);
		border2Sprite.gameObject.SetActive(false);
		border2DotsLeftSprite.gameObject.SetActive(false);
	}

	public string TileSprite() {
		return "tile1";
	}

	public void OnMouseEnter() {
		// The highlight follows the pointer only while the board is playing or in editor mode;
		// TabFocused is shared by all cells.
		if ( Board.board.Status == BoardStatus.bsPlaying || this.Board.EditorMode ) {
			TabFocused = this;
			spriteFocused.gameObject.SetActive(true);
		}
	}

	public void OnMouseOver() {
		if ( Board.board.Status == BoardStatus.bsPlaying || this.Board.EditorMode ) {
			// Takes the focus back on each frame the pointer stays over this cell, in case another
			// cell took it.
			if (TabFocused != this) {
				TabFocused = this;
				this.spriteFocused.gameObject.SetActive (true);
			}
		}
	}

	public void OnMouseExit() {
		// Clears TabFocused only if this cell still holds it; the highlight is hidden regardless
		// of board status.
		if (TabFocused == this) {
			TabFocused = null;
		}
		this.spriteFocused.gameObject.SetActive(false);
	}

	public void OnDespawned()
	{
		// Despawn do Token
		if (this.Token) {
			// When the cell returns to the pool, its piece is despawned with it.
			this.Token.Despawn();
		}

	}

	// Local
	public static BoardTab TabFocused;
}
