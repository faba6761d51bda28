using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random choices on UnityEngine.Random, so a seeded run repeats.
/// </summary>
public static class RandomHelper
{
    /// <summary>
    /// True with probability rate: 0 never, 1 always.
    /// </summary>
    public static bool GetRandomRateResult(float rate)
    {
        return Random.value < rate;
    }

    /// <summary>
    /// A uniform value between range.from and range.to.
    /// </summary>
    public static float Range(Mai.Range range)
    {
        return Random.Range(range.from, range.to);
    }

    /// <summary>
    /// Shuffles the array in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (array[i], array[j]) = (array[j], array[i]);
        }
    }

    /// <summary>
    /// A random element other than prev while the array holds anything else; default when the
    /// array is empty.
    /// </summary>
    public static T RandomChoose<T>(T[] array, T prev)
    {
        if (array == null || array.Length == 0)
        {
            return default;
        }

        var comparer = EqualityComparer<T>.Default;
        var candidates = new List<T>();
        foreach (var item in array)
        {
            if (!comparer.Equals(item, prev))
            {
                candidates.Add(item);
            }
        }

        if (candidates.Count == 0)
        {
            return array[Random.Range(0, array.Length)];
        }
        return candidates[Random.Range(0, candidates.Count)];
    }
}
