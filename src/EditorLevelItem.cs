/*
 * One rune entry in the editor palette. Every FixedUpdate it counts the board runes that use its
 * sprite and reads the rune's placement quantity. Click makes its sprite the item to place.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItem : MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelToAppear;
    public TextMeshProUGUI labelName;
    public BoardRune item;
    public int Qtde;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        item = Board.board.Runes.GetItem(Image.sprite.name);
        Qtde = 0;
        // Board runes are matched by sprite reference, while item is looked up by sprite name.
        for (var i = 0; i < Board.board.RunesList.Count; i++)
            if (Board.board.RunesList[i].runeSprite.sprite == Image.sprite)
                Qtde++;

        labelName.text = Image.sprite.name;
        labelLevel.text = Qtde.ToString();
        labelLevel.gameObject.SetActive(Qtde > 0);


        labelToAppear.text = item.Qtde.ToString();
        labelToAppear.gameObject.SetActive(item.Qtde > 0);

        // The entry is dimmed to 30% opacity only when the rune is neither on the board nor set to
        // appear.
        Image.color = item.Qtde > 0 || Qtde > 0 ? new Color(1, 1, 1) : new Color(1, 1, 1, 0.3f);
    }

    public void Click()
    {
        BoardEditor.instance.ActiveOperation = EditorOperation.LevelItem;
        BoardEditor.instance.ActiveLevelItem = Image.sprite;
    }

    public void Plus()
    {
        item.Qtde++;
    }

    public void Minus()
    {
        item.Qtde--;
        if (item.Qtde < 0) item.Qtde = 0;
    }
}
