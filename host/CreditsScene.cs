/*
 * The "credits" scene as the engine would load it: Credits with the scrolling panel, the version
 * label, the logo's CanvasGroup, the scroll's length in seconds and its end height.
 */
using UnityEngine;
using static Scenes;

public static class CreditsScene
{
    public static void Build()
    {
        GameObject root = Root("Credits", true);
        var credits = root.AddComponent<Credits>();
        Transform t = root.transform;
        credits.CreditsTime = 60;
        credits.MaxY = 3000;
        credits.Scroll = (RectTransform)Child("Scroll", t, true).transform;
        credits.LabelVersion = WorldLabel("LabelVersion", t);
        credits.LogoGroup = Child("Logo", t, true).AddComponent<CanvasGroup>();
        root.SetActive(true);
    }
}
