/*
 * Upgrade dialog for one power-up. Show fills the title, description, next-level labels, price,
 * sprite and lightning radius from the power-up's saved level, then opens the dialog. Buy either
 * charges the price and raises the level, or plays a "need more coins" animation. Only two price
 * tiers exist: level 1 uses PriceToUpgrade1 and shows the next level as II or 2, and any other
 * level uses PriceToUpgrade2 and shows III or 3. Show must run first, because Buy reads the
 * PowerUp it stores.
 */
using DarkTonic.MasterAudio;
using DigitalRuby.ThunderAndLightning;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpUpgrade : MonoBehaviour
{
    public RectTransform btBuy;

    public RectTransform Coin;

    public Image Image;
    public TMPro.TextMeshProUGUI labelCurrentLevel;

    public TMPro.TextMeshProUGUI labelDescription;

    public TMPro.TextMeshProUGUI labelLevel;

    public TMPro.TextMeshProUGUI labelPrice;

    public TMPro.TextMeshProUGUI labelTitle;

    public RectTransform NeedMoreCoins;

    [Header("Runtime")]
    public LevelPowerUp PowerUp;

    public LightningBoltShapeSphereScript Raio;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The price is picked by the same level test in all three places. For example, at level 1 with
    /// PriceToUpgrade1 of 120 and 150 coins, the player ends with 30 coins at level 2, and coins
    /// spawn from the buy button's position before the dialog closes.
    /// </summary>
    public void Buy()
    {
        if (Main.main.Player.SaveData.Coin >= (PowerUp.PowerUpSave.Level == 1
                ? PowerUp.PriceToUpgrade1
                : PowerUp.PriceToUpgrade2))
        {
            CoinUse.Spawn((PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2),
                btBuy.transform.position);

            Main.main.Player.SaveData.Coin -= PowerUp.PowerUpSave.Level == 1
                ? PowerUp.PriceToUpgrade1
                : PowerUp.PriceToUpgrade2;
            PowerUp.PowerUpSave.Level++;
            PowerUp.ControlLevelUnlock();
            Dialogs.CloseDialog(gameObject);

            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");

            PowerUp.PowerUpSave.Tokens = 1000;

        }
        else
        {
            // The first Button found among this object and its children is disabled while the
            // warning plays, so the purchase can't be retried mid-animation. The warning grows
            // over 0.5 s, holds, then shrinks from 1 s to 1.5 s. Only when it finishes are the
            // coin icon restored and the button enabled again.
            GetComponentInChildren<Button>().interactable = false;
            Coin.transform.DOScale(new Vector3(0, 0, 1), 0.2f);
            MasterAudio.PlaySound("sfx-needmorecoins");

            NeedMoreCoins.transform.localScale = new Vector3(0, 0, 1);
            NeedMoreCoins.gameObject.SetActive(true);

            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetDelay(1).SetEase(Ease.InBack).OnComplete(() =>
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                GetComponentInChildren<Button>().interactable = true;
            });
        }
    }
    
	 /// <summary>
	 /// The description key ends with the current level, so a level 2 hammer reads
	 /// "help_hammer_upgrade2". The level label's translated format gets the next level number. An
	 /// unknown power-up type throws before the dialog opens.
	 /// </summary>
	 public void Show(LevelPowerUp _PowerUp)
    {
        PowerUp = _PowerUp;
        labelCurrentLevel.text = (PowerUp.PowerUpSave.Level == 1) ? "II" : "III";
        labelPrice.text = (PowerUp.PowerUpSave.Level == 1) ? PowerUp.PriceToUpgrade1.ToString() :PowerUp.PriceToUpgrade2.ToString();
        Image.sprite = _PowerUp.Sprite;

        // A larger lightning sphere marks the upgrade to the top level.
        Raio.Radius = PowerUp.PowerUpSave.Level == 1 ? 2 : 5;

        switch (PowerUp.PowerUp)
        {
            case LevelPowerUps.Dagger:
                labelTitle.text = LocalizationManager.GetTranslation("dagger_upgrade");
                labelDescription.text = LocalizationManager.GetTranslation("help_dagger_upgrade" + PowerUp.PowerUpSave.Level);
                labelLevel.SetText(LocalizationManager.GetTranslation("dagger_upgrade_level"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
                break;
            case LevelPowerUps.Shears:
                labelTitle.text = LocalizationManager.GetTranslation("shears_upgrade");
                labelDescription.text = LocalizationManager.GetTranslation("help_shears_upgrade" + PowerUp.PowerUpSave.Level);
                labelLevel.SetText(LocalizationManager.GetTranslation("shears_upgrade_level"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
                break;
            case LevelPowerUps.Dreamcatcher:
                labelTitle.text = LocalizationManager.GetTranslation("dreamcatcher_upgrade");
                labelDescription.text = LocalizationManager.GetTranslation("help_dreamcatcher_upgrade" + PowerUp.PowerUpSave.Level);
                labelLevel.SetText(LocalizationManager.GetTranslation("dreamcatcher_upgrade_level"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
                break;
            case LevelPowerUps.Whirlwind:
                labelTitle.text = LocalizationManager.GetTranslation("whirlwind_upgrade");
                labelDescription.text = LocalizationManager.GetTranslation("help_whirlwind_upgrade" + PowerUp.PowerUpSave.Level);
                labelLevel.SetText(LocalizationManager.GetTranslation("whirlwind_upgrade_level"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
                break;
            case LevelPowerUps.Hammer:
                labelTitle.text = LocalizationManager.GetTranslation("hammer_upgrade");
                labelDescription.text = LocalizationManager.GetTranslation("help_hammer_upgrade" + PowerUp.PowerUpSave.Level);
                labelLevel.SetText(LocalizationManager.GetTranslation("hammer_upgrade_level"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
                break;
            case LevelPowerUps.BlackHole:
                labelTitle.text = LocalizationManager.GetTranslation("blackhole_upgrade");
                labelDescription.text = LocalizationManager.GetTranslation("help_blackhole_upgrade" + PowerUp.PowerUpSave.Level);
                labelLevel.SetText(LocalizationManager.GetTranslation("blackhole_upgrade_level"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        Dialogs.ShowDialog(gameObject);
    }
}
