/*
 * Serialized board tuning with two integer settings, defaulting to 5 and 400.
 */
using System;

[Serializable]
public class BoardConfiguration
{
    public int FadeOutSpeed = 5;
    public int QuedaSpeed = 400;
}
