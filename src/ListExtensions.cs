using System.Collections.Generic;

/// <summary>
/// Helpers on List.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Puts the items in a random order (Fisher-Yates, with UnityEngine.Random).
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            var item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
