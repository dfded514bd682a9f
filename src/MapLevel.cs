/*
 * Drives one level button on the map: it shows stars and lock state from the save record,
 * highlights the current level, and handles clicks and hover. All buttons share the static
 * ActiveMapLevelButton, so only one glow shows at a time. A click on a locked level only plays
 * feedback, a first click on an unlocked level selects it, and a second click on the selected
 * level starts it through Map.instance.Play. In the editor it keeps its object name and label in
 * step with Level.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MapLevel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[Header("Config")]
    public Sprite SpriteSelected;
    public Sprite SpriteSelectedFlipped;

    public Image GlowImage;
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;

    public Image LevelSprite;
    public TextMeshProUGUI labelLevel;

    [Header("Info")]
    public int Level;

	[Header("Runtime")]
	public LevelInfo LevelInfo;
	public Tweener Shake;

    private void Start()
    {
        // The component also runs in edit mode, so the save lookups below only happen in play
        // mode.
        if (!Application.isPlaying)
            return;


        LevelSprite = transform.Find("Map").GetComponent<Image>();

		// If the save has no entry for this level, one is created and stored.
		LevelInfo = Main.main.Player.SaveData.LevelInfo(Level);

		Star1.gameObject.SetActive(LevelInfo.Completed);

		Star2.gameObject.SetActive(LevelInfo.Stars >= 2);

		Star3.gameObject.SetActive(LevelInfo.Stars >= 3);
		
		// Locked levels are dimmed but still receive clicks, which Click answers with a locked
		// sound.
		if(Main.main.Player.SaveData.UnlockedLevel < Level)
			this.GetComponent<CanvasGroup>().alpha = 0.4f;

       

		// D2 pads to two digits, so level 7 shows as 07.
		labelLevel.text = Level.ToString("D2");

		GlowImage.gameObject.SetActive(false);

        if (Main.main.Player.SaveData.Level== Level)
        {
            ActiveMapLevelButton = this;
            GlowImage.gameObject.SetActive(true);
        }

        // Even levels use SpriteSelected and odd levels use SpriteSelectedFlipped.
        LevelSprite.sprite = Level % 2 == 0 ? SpriteSelected : SpriteSelectedFlipped;
    }

    void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            name = "MapLevel" + Level;
            labelLevel.text = Level.ToString("D2");
        }
    }

    public void Click()
    {
        if(Main.main.Player.SaveData.UnlockedLevel < Level)
        {
            MasterAudio.PlaySound("sfx-levellocked");

         

            transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetLoops(2, LoopType.Yoyo);
           
            return;
        }

        // The previous selection loses its glow and its tweens so that only this button is
        // highlighted.
        if(ActiveMapLevelButton != null)
        { 
            ActiveMapLevelButton.GlowImage.gameObject.SetActive(false);
            DOTween.Kill(ActiveMapLevelButton.transform);
        }

        ActiveMapLevelButton = this;

        GlowImage.gameObject.SetActive(true);
        transform.DOScale(new Vector3 (0.9f, 0.9f, 0.9f), 0.1f).SetLoops(2, LoopType.Yoyo);

        MasterAudio.PlaySound("sfx-levelselect");

        Map.instance.labelLevel.transform.localScale = Vector3.one;

        Map.instance.labelLevel.transform.DOScale( Vector3.one , 0.5f).SetEase(Ease.OutBounce);

        // This is compared before SaveData.Level is overwritten below, so only a click on the
        // level that is already selected starts play.
        if(Main.main.Player.SaveData.Level == Level)
        { 
            Map.instance.Play();
        }

		Main.main.Player.SaveData.Level = Level;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Running tweens are completed first so the pulse starts from a settled scale.
		transform.DOKill(true);

		Shake = transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);
    }

	public void OnPointerExit(PointerEventData eventData)
	{
		// The scale is reset to 1 so that leaving mid-pulse does not leave the button enlarged.
		transform.DOKill(true);
		
		Shake.Kill(true);

		transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Shared by every MapLevel and null until a level is current or clicked.
    /// </summary>
    public static MapLevel ActiveMapLevelButton;
}
