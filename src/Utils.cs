/*
 * Small helpers shared by the board and the dialogs: offsetting a position, shuffling a list,
 * writing seconds as minutes:seconds and closing every open dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    public static Vector3 Translate(this Vector3 v, float x, float y = 0, float z = 0)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// 75 gives "1:15"; a negative count keeps its sign in front, -5 gives "-0:05".
    /// </summary>
    public static string SecondsToTimeText(int seconds)
    {
        string sign = seconds < 0 ? "-" : "";
        seconds = Mathf.Abs(seconds);
        return string.Format("{0}{1}:{2:00}", sign, seconds / 60, seconds % 60);
    }

    public static void CloseModals()
    {
        foreach (Dialog dialog in new List<Dialog>(Dialogs.Modals))
            Dialogs.CloseDialog(dialog);
    }
}
