/*
 * Rebuilds the save dialog whenever it is enabled, giving each level number from 1 to 150 one
 * normal and one expert button. Each button's colour shows its state: yellow for the level and
 * variant now being edited, blue when a file for it already exists, and black otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorSaveLevel : MonoBehaviour
{
    public RectTransform Buttons;
    public RectTransform ButtonsExpert;
    public Sprite base_blue;
    public Sprite base_yellow;
    public Sprite base_black;


    private void OnEnable()
    {
        foreach (var _bt in Buttons.GetComponentsInChildren<Button>())
            if (_bt.name != "Buttons")
                Destroy(_bt.gameObject);

        foreach (var _bt in ButtonsExpert.GetComponentsInChildren<Button>())
            if (_bt.name != "ButtonsExpert")
                Destroy(_bt.gameObject);


        // The path ends with a separator, so the padded name can be appended directly; level 9,
        // for example, checks levels/009.txt and levels/009e.txt.
        var path = System.IO.Path.Combine(Main.main.SaveFolder, "levels/");
        if (!System.IO.Directory.Exists(path))
            System.IO.Directory.CreateDirectory(path);

        // Button names hold the unpadded number, which ButtonSaveLoad parses as the level to save.
        for (var i = 1; i <= 150; i++)
        {
            var obj = (GameObject) Instantiate(Resources.Load("Prefabs/btSaveLevel"));
            obj.transform.SetParent(Buttons.transform);
            obj.GetComponent<RectTransform>().localScale = Vector3.one;


            if (Board.board.Info.Level == i && !Board.board.Info.Expert)
                obj.GetComponent<Image>().sprite = base_yellow;
            else if (System.IO.File.Exists(path + (i < 10 ? "00" : i < 100 ? "0" : "") + i + ".txt"))
                obj.GetComponent<Image>().sprite = base_blue;
            else
                obj.GetComponent<Image>().sprite = base_black;

            obj.name = i.ToString();
            obj.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = i.ToString();


            obj = (GameObject) Instantiate(Resources.Load("Prefabs/btSaveLevel"));
            obj.transform.SetParent(ButtonsExpert.transform);
            obj.GetComponent<RectTransform>().localScale = Vector3.one;


            if (Board.board.Info.Level == i && Board.board.Info.Expert)
                obj.GetComponent<Image>().sprite = base_yellow;
            else if (System.IO.File.Exists(path + (i < 10 ? "00" : i < 100 ? "0" : "") + i + "e.txt"))
                obj.GetComponent<Image>().sprite = base_blue;
            else
                obj.GetComponent<Image>().sprite = base_black;

            // Only the expert buttons set Expert here; the normal ones keep the prefab's value.
            obj.GetComponent<ButtonSaveLoad>().Expert = true;
            obj.name = i.ToString();
            obj.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = i.ToString();
        }
    }
}
