/*
 * Rebuilds the load dialog each time it is enabled. It removes the old level buttons, then creates
 * one button per .txt file in the levels folder. An "e" in the file name puts the button in the
 * expert list; otherwise it goes in the normal list.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadLevel : MonoBehaviour
{
    public RectTransform Buttons;
    public RectTransform ButtonsExpert;
    public Sprite base_blue;
    public Sprite base_yellow;
    public Sprite base_black;


    private void OnEnable()
    {
        // Objects named after the containers are excluded, so only the generated buttons are
        // destroyed.
        foreach (var _bt in Buttons.GetComponentsInChildren<Button>())
            if (_bt.name != "Buttons")
                Destroy(_bt.gameObject);

        foreach (var _bt in ButtonsExpert.GetComponentsInChildren<Button>())
            if (_bt.name != "ButtonsExpert")
                Destroy(_bt.gameObject);

        var path = System.IO.Path.Combine(Main.main.SaveFolder, "levels/");
        if (!System.IO.Directory.Exists(path))
            System.IO.Directory.CreateDirectory(path);
        Debug.Log(path);

        foreach (var file in new System.IO.DirectoryInfo(path).GetFiles("*.txt"))
        {
            var name = System.IO.Path.GetFileNameWithoutExtension(file.Name);
            // Any "e" marks expert and all of them are stripped, so 042e becomes 042. The button
            // keeps the padded name, which ButtonSaveLoad parses back to 42.
            var expert = name.Contains("e");
            name = name.Replace("e", "");
            var obj = (GameObject) Instantiate(Resources.Load("Prefabs/btLoadLevel"));
            obj.transform.SetParent(expert ? ButtonsExpert.transform : Buttons.transform);
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            obj.GetComponent<Image>().sprite = base_blue;
            // Comparing parsed numbers ignores the zero padding when highlighting the current
            // level.
            if (Board.board.Info.Level.ToString() == int.Parse(name).ToString() && Board.board.Info.Expert == expert)
                obj.GetComponent<Image>().sprite = base_yellow;

            obj.GetComponent<ButtonSaveLoad>().Expert = expert;
            obj.name = name;
            obj.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = name;
        }
    }
}
