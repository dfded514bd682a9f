/*
 * Serializable version number rendered as text, which drops the build part when it is zero or less
 * and tags major version zero as beta.
 */
using UnityEngine;
using System;

[Serializable]
public class GameVersion
{
    public int Major;
    public int Minor = 1;
    public int Build;

    public string GameVersionAsText
    {
        get
        {
            // With the defaults Major 0, Minor 1, Build 0 this yields "0.1", and the beta label
            // below turns it into "0.1 Beta".
            if (Build <= 0)
                return Major + "." + Minor;
            else
                return string.Format("{0}.{1}.{2}", Major, Minor, Build);

        }

    }

    public string GameVersionAsTextWithBetaLabel
    {
        get
        {
            if (Major <= 0 )
                return GameVersionAsText + " Beta";
            else
                return GameVersionAsText;

        }

    }
}
