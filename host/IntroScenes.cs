/*
 * The cutscenes as the engine would load them: "intro" (Intro with its picture, its blurred copy,
 * the black covers, the caption and the skip button) and "intro2" (Intro2 with its pictures, the
 * two Sophie sprites, the four rocks, the caption and the skip button).
 */
using UnityEngine;
using static Scenes;

public static class IntroScenes
{
    public static void BuildIntro()
    {
        GameObject root = Root("Intro");
        var intro = root.AddComponent<Intro>();
        Transform t = root.transform;
        intro.Black = Picture("Black", t);
        intro.Intro01 = Picture("Intro01", t);
        intro.Intro01_Blur = Picture("Intro01_Blur", t);
        intro.IntroBlack = Picture("IntroBlack", t);
        intro.labelText = WorldLabel("labelText", t);
        intro.labelText.text = I2.Loc.LocalizationManager.GetTranslation("dialog01");
        intro.btSkip = Button("btSkip", t, intro.Skip).gameObject;
        root.SetActive(true);
    }

    public static void BuildIntro2()
    {
        GameObject root = Root("Intro2");
        var intro = root.AddComponent<Intro2>();
        Transform t = root.transform;
        intro.Black = Picture("Black", t);
        intro.Intro01 = Picture("Intro01", t);
        intro.Intro02 = Picture("Intro02", t);
        intro.IntroBlack = Picture("IntroBlack", t);
        intro.Sophie = Picture("Sophie", t);
        intro.Sophie2 = Picture("Sophie2", t);
        intro.Rock1 = Picture("Rock1", t);
        intro.Rock2 = Picture("Rock2", t);
        intro.Rock3 = Picture("Rock3", t);
        intro.Rock4 = Picture("Rock4", t);
        intro.labelText = WorldLabel("labelText", t);
        intro.btSkip = Button("btSkip", t, intro.Skip).gameObject;
        root.SetActive(true);
    }

    static SpriteRenderer Picture(string name, Transform parent)
    {
        return Child(name, parent).AddComponent<SpriteRenderer>();
    }
}
