/*
 * Sets a board piece's PodeCair flag and sprite name from its TipoToken.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TokenInfo
{
	public TipoToken TipoToken;
	public bool PodeCair = true;
	public string TokenSprite;

	public void Configure(TipoToken _tipo)
	{
		TipoToken = _tipo;
		// Obstacles set PodeCair to false, and a plain Token clears the sprite name. Onboard
		// power-ups leave PodeCair as it was and, when a LevelInterface exists, set its
		// TemBonusPowerUp to 1. Types not listed here change nothing but TipoToken.
		switch (_tipo)
		{
			case TipoToken.Token:
				PodeCair = true;
				TokenSprite = "";
				break;
			case TipoToken.Rock:
				PodeCair = false;
				TokenSprite = "rock_01";
				break;
			case TipoToken.Metal:
				PodeCair = false;
				TokenSprite = "metal_01";
				break;
			case TipoToken.Grass:
				PodeCair = false;
				TokenSprite = "grass";
				break;
			case TipoToken.Imp:
				PodeCair = false;
				TokenSprite = "skull";
				break;
			case TipoToken.Ice:
				PodeCair = false;
				TokenSprite = "ice_obs_01";
				break;
			case TipoToken.OnboardPowerUp01:
				TokenSprite = "onboard_powerup_01";
				if (LevelInterface.instance) LevelInterface.instance.TemBonusPowerUp = 1;
				break;
			case TipoToken.OnboardPowerUp02a:
				TokenSprite = "onboard_powerup_02a";
				if (LevelInterface.instance) LevelInterface.instance.TemBonusPowerUp = 1;
				break;
			case TipoToken.OnboardPowerUp02b:
				TokenSprite = "onboard_powerup_02b";
				if (LevelInterface.instance) LevelInterface.instance.TemBonusPowerUp = 1;
				break;
			case TipoToken.OnboardPowerUp03:
				TokenSprite = "onboard_powerup_03";
				if (LevelInterface.instance) LevelInterface.instance.TemBonusPowerUp = 1;
				break;
		}
	}
}
