/*
 * Each frame, writes one stat of the current player onto its TextMeshPro label. The Info setting
 * chooses level, formatted level, score or gold.
 */
using System;
using DG.Tweening.Plugins.Options;
using I2.Loc;
using UnityEngine;

public class PlayerLabel : MonoBehaviour {

    public PlayerLabelInfo Info;
    TMPro.TextMeshPro label;
    public string LevelText;
	void Start ()
    {
        label = gameObject.GetComponent<TMPro.TextMeshPro>();
        // The translated "level" text is fetched once at start. Later language changes do not
        // reach this label.
        LevelText =  LocalizationManager.GetTranslation("level"); //Language
    }
	
	void Update ()
    {
        
		switch (Info)
        {
            case PlayerLabelInfo.Level:
                label.text = Main.main.Player.SaveData.Level.ToString();
                break;
            case PlayerLabelInfo.LevelFormatted:
                // Uses the translated text as a format and fills in the level as a number.
                label.SetText(LevelText, Main.main.Player.SaveData.Level);
                break;
            case PlayerLabelInfo.Score:
                label.text = Main.main.Player.SaveData.Score.ToString();
                break;
            case PlayerLabelInfo.Gold:
                label.text = Main.main.Player.SaveData.Coin.ToString();
                break;
            default:
                // Any Info value not handled above throws on every frame.
                throw new ArgumentOutOfRangeException();
        }
    }
}
