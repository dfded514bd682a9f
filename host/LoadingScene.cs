/*
 * The "loading" scene as the engine would load it: LoadingScreen with its label, progress bar,
 * the panel's CanvasGroup and its two particle systems, each with the renderer Unity gives it.
 */
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class LoadingScene
{
    public static void Build()
    {
        GameObject root = Root("LoadingScreen", true);
        var loading = root.AddComponent<LoadingScreen>();
        loading.CanvasGroup = root.AddComponent<CanvasGroup>();
        loading.label = Label("label", root.transform);
        loading.Progress = Child("Progress", root.transform, true).AddComponent<Image>();
        loading.ParticleSystem = Particles("ParticleSystem", root.transform);
        loading.ParticleSystem2 = Particles("ParticleSystem2", root.transform);
        root.SetActive(true);
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<Renderer>();
        return go.AddComponent<ParticleSystem>();
    }
}
