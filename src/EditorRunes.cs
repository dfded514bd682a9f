/*
 * Builds the editor's rune palette from Sprites at start and slides it on or off screen. Show and
 * Hide move it 500 units along local X with DOTween. The Visible flag keeps the moves paired, so
 * the panel only ever alternates between two positions.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditorRunes : MonoBehaviour
{
    public GameObject Prefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    public List<Sprite> Sprites = new List<Sprite>();
    public bool Visible = true;
    public List<EditorLevelItem> LevelItems = new List<EditorLevelItem>();
    public static EditorRunes instance;

    private void Awake()
    {
        instance = this; 
    }

    private void Start()
    {
        gameObject.SetActive(true);
        // Start marks the panel hidden, so the first Show slides it in.
        Visible = false;
        var xpos = -68;
        var ypos = -28;
        foreach (var _spr in Sprites)
        {
            var newItem = Instantiate(Prefab);
            newItem.name = "btLevelItem";
            newItem.GetComponent<RectTransform>().SetParent(Content);
            newItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(xpos, ypos);
            newItem.GetComponent<EditorLevelItem>().Image.sprite = _spr;
            newItem.GetComponent<Toggle>().group = ToggleGroup;

         
            LevelItems.Add(newItem.GetComponent<EditorLevelItem>());

            // Items fill two columns at x -68 and 71, dropping 54 after each right-hand item, so
            // the third sprite lands at (-68, -82).
            if (xpos == -68)
            {
                xpos = 71;
            }
            else
            {
                ypos -= 54;
                xpos = -68;
            }
        }
    }

    public void Show()
    {
        if (!Visible)
        {
            transform.DOLocalMoveX(500f, 0.5f).SetRelative().SetEase(Ease.OutBack);
            Visible = true;
        }
    }

    public void Hide()
    {
        if (Visible)
        {
            transform.DOLocalMoveX(-500f, 0.5f).SetRelative().SetEase(Ease.InBack);
            Visible = false;
        }
    }

    private void Update()
    {
    }
}
