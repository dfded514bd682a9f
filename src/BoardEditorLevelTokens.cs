/*
 * Shows up to six token icons for the current board in a level-editor panel. Update walks the
 * slots in order, giving slot n the n-th entry of Board.board.Info.AvailableTokens and hiding any
 * slot past the list's end. Entries beyond the sixth get no slot. Each shown slot looks up its
 * sprite by name in TokenSprites.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[Serializable]
public class BoardEditorLevelTokens
{
    public List<Sprite> TokenSprites = new List<Sprite>();
    public Image Token1, Token2, Token3, Token4, Token5, Token6;

    /// <summary>
    /// The class is not a MonoBehaviour, so Unity never calls this by itself. With three available
    /// tokens, slots 1 to 3 are shown and slots 4 to 6 are hidden.
    /// </summary>
    public void Update()
    {
        if (Board.board.Info.AvailableTokens.Count >= 1)
        {
            UpdateToken(Token1, Board.board.Info.AvailableTokens[0]);
        }
        else
        {
            Token1.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 2)
        {
            UpdateToken(Token2, Board.board.Info.AvailableTokens[1]);
        }
        else
        {
            Token2.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 3)
        {
            UpdateToken(Token3, Board.board.Info.AvailableTokens[2]);
        }
        else
        {
            Token3.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 4)
        {
            UpdateToken(Token4, Board.board.Info.AvailableTokens[3]);
        }
        else
        {
            Token4.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 5)
        {
            UpdateToken(Token5, Board.board.Info.AvailableTokens[4]);
        }
        else
        {
            Token5.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 6)
        {
            UpdateToken(Token6, Board.board.Info.AvailableTokens[5]);
        }
        else
        {
            Token6.gameObject.SetActive(false);
        }
    }

    private void UpdateToken(Image token, string _token)
    {
        token.gameObject.SetActive(true);
        // The first sprite whose name matches wins; if none matches, the slot stays visible with
        // whatever sprite it already had.
        foreach (var sp in TokenSprites)
        {
            if (sp.name == _token)
            {
                token.sprite = sp;
                return;
            }
        }
    }
}
