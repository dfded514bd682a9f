/*
 * The "splash" scene as the engine would load it: the logo that Splash fades in and out before it
 * goes on to the main menu.
 */
using UnityEngine;
using static Scenes;

public static class SplashScene
{
    public static void Build()
    {
        GameObject root = Root("Splash");
        var splash = root.AddComponent<Splash>();
        splash.Logo = Child("Logo", root.transform).AddComponent<SpriteRenderer>();
        root.SetActive(true);
    }
}
