/*
 * Returns a random element using Unity's Random, and the IEnumerable overload copies into an array
 * first. Empty input gives index 0, so the lookup throws.
 */
using System.Linq;
using UnityEngine;

public static class ArrayExtensions
{
    public static T RandomElement<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

    public static T RandomElement<T>(this System.Collections.Generic.List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomElement<T>(this System.Collections.Generic.IEnumerable<T> source)
    {
        return source.ToArray().RandomElement();
    }
}
