/*
 * Sprites looked up by name (the language flags), loaded once from Resources/Flags and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameSpriteAtlas
{
    private Dictionary<string, Sprite> sprites;

    public void StartSpriteList()
    {
        if (sprites != null)
            return;

        sprites = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in Resources.LoadAll<Sprite>("Flags"))
            sprites[sprite.name] = sprite;
    }

    public Sprite GetSprite(string name)
    {
        StartSpriteList();
        Sprite sprite;
        sprites.TryGetValue(name, out sprite);
        return sprite;
    }
}
