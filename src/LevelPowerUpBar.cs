/*
 * Works out which board tokens the selected power-up would hit if used on the token under the
 * pointer, so the bar can mark them. The instance set in Awake exposes the bar's power-ups, the
 * active one and the list of hit tokens to other code. Update rebuilds that list only when the
 * hovered token changes while a power-up is active, and empties it whenever none is active. The
 * power-up's saved level widens the pattern: level 1 hits the hovered token, level 2 adds its left
 * and right neighbours, and level 3 adds the ones above and below as well. A cheat key cycles
 * every power-up's level.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPowerUpBar : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently woken bar; PowerUpUnlocked.Show reaches the
    /// bar through it.
    /// </summary>
    public static LevelPowerUpBar instance;
    /// <summary>
    /// Searched in order by GetPowerUp and walked by the cheat key, so each power-up type should
    /// appear once.
    /// </summary>
    public List<LevelPowerUp> LevelPowerUpList = new List<LevelPowerUp>();
    public LevelPowerUp ActivePowerUp;
    /// <summary>
    /// Tokens the active power-up would hit on the hovered token. The token above is inserted at
    /// the front and every other token is appended, so the list reads roughly from top to bottom.
    /// </summary>
    public List<Token> TokensAfetados = new List<Token>();
    public CanvasGroup Help;
    public TMPro.TextMeshProUGUI HelpDescription;
    /// <summary>
    /// The hovered token the list was last built for. Comparing it with Board.board.TokenMouseOver
    /// makes the rebuild run once per change of hover instead of every frame.
    /// </summary>
    public Token TokenEmFoco;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // With no power-up selected, nothing may stay marked from the last hover.
        if (!ActivePowerUp)
        {
            TokensAfetados.Clear();
        }
        // Each press of U unlocks every power-up and raises its level by one, wrapping after 3: 1
        // becomes 2, 2 becomes 3, and 3 becomes 4 and is then reset to 1. Each power-up is then
        // shown and ControlLevelUnlock runs after the save data changes.
        if (Main.main.IsCheatEnabled())
        {
            if (Input.GetKeyDown(KeyCode.U))
            {
                foreach (LevelPowerUp levelPowerUp in LevelPowerUpList)
                {
                    levelPowerUp.PowerUpSave.Unlocked = true;
                    levelPowerUp.PowerUpSave.Level++;
                    if (levelPowerUp.PowerUpSave.Level > 3)
                    {
                        levelPowerUp.PowerUpSave.Level = 1;
                    }
                    levelPowerUp.gameObject.SetActive(true);
                    levelPowerUp.ControlLevelUnlock();

                }
            }
        }

        // The old list is dropped as soon as the hover changes. If the pointer is over no token,
        // the list stays empty until it lands on one.
        if (Board.board.TokenMouseOver != TokenEmFoco && ActivePowerUp)
        {
            TokensAfetados.Clear();

            TokenEmFoco = Board.board.TokenMouseOver;
            if (TokenEmFoco)
            {
                // Each case first checks that the hovered token suits the power-up and marks
                // nothing otherwise. Each neighbour must pass the same test, and a null lookup
                // result is skipped.
                switch (ActivePowerUp.PowerUp)
                {
                    // Dagger hits plain tokens whose PresoPattern is None. At level 3 both level
                    // blocks run: after level 2 the list is [centre, left, right], and level 3
                    // makes it [up, centre, left, right, down].
                    case LevelPowerUps.Dagger:
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None)
                        {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna - 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && token.Info.TipoToken == TipoToken.Token && token.PresoPattern == TabObstacle.None)
                                {
                                    TokensAfetados.Add(token);
                                }
                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna + 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && token.Info.TipoToken == TipoToken.Token && token.PresoPattern == TabObstacle.None)
                                {
                                    TokensAfetados.Add(token);
                                }
                                
                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha - 1);
                                if (token != null && token.Info.TipoToken == TipoToken.Token && token.PresoPattern == TabObstacle.None)
                                {
                                    TokensAfetados.Insert(0, token);
                                }
                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha + 1);
                                if (token != null && token.Info.TipoToken == TipoToken.Token && token.PresoPattern == TabObstacle.None)
                                {
                                    TokensAfetados.Add(token);

                                }
                                
                            }
                        }
                        break;
                    // Shears uses the same cross shape, but every token must pass
                    // TokenIsVegetacao.
                    case LevelPowerUps.Shears:
                        if (TokenIsVegetacao(TokenEmFoco))
                        {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(
                                    TokenEmFoco.Anexadoem.Coluna - 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && TokenIsVegetacao(token))
                                {
                                    TokensAfetados.Add(token);
                                }

                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna + 1,
                                    TokenEmFoco.Anexadoem.Linha);
                                if (token != null && TokenIsVegetacao(token))
                                {
                                    TokensAfetados.Add(token);
                                }

                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(
                                    TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha - 1);
                                if (token != null && TokenIsVegetacao(token))
                                {
                                    TokensAfetados.Insert(0, token);
                                }

                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna,
                                    TokenEmFoco.Anexadoem.Linha + 1);
                                if (token != null && TokenIsVegetacao(token))
                                {
                                    TokensAfetados.Add(token);

                                }

                            }
                        }
                        break;
                    // Dreamcatcher uses the cross shape on Imp tokens only.
                    case LevelPowerUps.Dreamcatcher:
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Imp)
                        {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna - 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && token.Info.TipoToken == TipoToken.Imp)
                                {
                                    TokensAfetados.Add(token);
                                }
                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna + 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && token.Info.TipoToken == TipoToken.Imp)
                                {
                                    TokensAfetados.Add(token);
                                }

                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha - 1);
                                if (token != null && token.Info.TipoToken == TipoToken.Imp)
                                {
                                    TokensAfetados.Insert(0, token);
                                }
                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha + 1);
                                if (token != null && token.Info.TipoToken == TipoToken.Imp)
                                {
                                    TokensAfetados.Add(token);

                                }
                            }
                        }
                        break;
                    // Hammer uses the cross shape and accepts either Rock or Metal, so one hit can
                    // mix both kinds.
                    case LevelPowerUps.Hammer:
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Rock || TokenEmFoco.Info.TipoToken == TipoToken.Metal)
                        {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna - 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && (token.Info.TipoToken == TipoToken.Rock || token.Info.TipoToken == TipoToken.Metal))
                                {
                                    TokensAfetados.Add(token);
                                }
                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna + 1, TokenEmFoco.Anexadoem.Linha);
                                if (token != null && (token.Info.TipoToken == TipoToken.Rock || token.Info.TipoToken == TipoToken.Metal))
                                {
                                    TokensAfetados.Add(token);
                                }

                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3)
                            {
                                var token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha - 1);
                                if (token != null && (token.Info.TipoToken == TipoToken.Rock || token.Info.TipoToken == TipoToken.Metal))
                                {
                                    TokensAfetados.Insert(0, token);
                                }
                                token = Board.board.BoardTokenInColunaLinha(TokenEmFoco.Anexadoem.Coluna, TokenEmFoco.Anexadoem.Linha + 1);
                                if (token != null && (token.Info.TipoToken == TipoToken.Rock || token.Info.TipoToken == TipoToken.Metal))
                                {
                                    TokensAfetados.Add(token);

                                }
                            }
                        }
                        break;
                    // Whirlwind marks nothing here, so its list stays empty.
                    case LevelPowerUps.Whirlwind:
                        break;
                    // Black Hole gathers every free plain token on the board that has the hovered
                    // token's TokenID, shuffles them, and then trims from the front. Level 1 keeps
                    // about half: with 7 matches it removes 7/2 = 3 and keeps 4. Level 2 removes
                    // 30%, rounded down: with 10 matches it removes 3 and keeps 7. Level 3 keeps
                    // them all.
                    case LevelPowerUps.BlackHole:
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None)
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                // Null entries in TokenList are skipped. The hovered token itself
                                // also passes this test, so it is gathered too.
                                if(token!=null && token.TokenID == TokenEmFoco.TokenID && token.Info.TipoToken == TipoToken.Token && token.PresoPattern == TabObstacle.None)
                                TokensAfetados.Add(token);
                            }
                            Utils.Shuffle(TokensAfetados);

                            if (ActivePowerUp.PowerUpSave.Level == 1)
                            {
                                TokensAfetados.RemoveRange(0, TokensAfetados.Count / 2);

                            }
                            else if (ActivePowerUp.PowerUpSave.Level == 2)
                            {
                                TokensAfetados.RemoveRange(0, (int)(TokensAfetados.Count * 0.3f));
                            }

                            // Trimming may have removed the hovered token, so it is added back and
                            // is always marked.
                            if (!TokensAfetados.Contains(TokenEmFoco))
                            {
                                TokensAfetados.Add(TokenEmFoco);
                            }
                        }
                        break;

                }
            }
        }



    }

    /// <summary>
    /// Grass tokens count as vegetation whatever holds them. Plain tokens count only while held by
    /// Liana, Thorn1 or Thorn2.
    /// </summary>
    bool TokenIsVegetacao(Token _token)
    {
        return (_token.Info.TipoToken == TipoToken.Token &&
               (_token.PresoPattern == TabObstacle.Liana || _token.PresoPattern == TabObstacle.Thorn1 ||
                _token.PresoPattern == TabObstacle.Thorn2)) || _token.Info.TipoToken == TipoToken.Grass;
    }

    /// <summary>
    /// Linear search that returns the first entry of that type, or null if the bar has none.
    /// PowerUpUnlocked.Show uses the result without a null check.
    /// </summary>
    public LevelPowerUp GetPowerUp(LevelPowerUps powerup)
    {
        foreach (LevelPowerUp powerUp in LevelPowerUpList)
        {
            if (powerUp.PowerUp == powerup)
                return powerUp;
        }
        return null;
    }

}
