/*
 * A List<T> of IRandomItem entries with two extras: AddRange copies an array in order, and
 * GetRandomAndRemove takes the result of GetRandom and removes the first entry equal to it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public partial class RandomList<T> : List<T> where T : IRandomItem
{
    public void AddRange(T[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            this.Add(array[i]);
        }
    }

    public T GetRandomAndRemove()
    {
        T item = this.GetRandom();

        // Removal is skipped when GetRandom returns null.
        if (item != null)
        {
            this.Remove(item);
        }

        return item;
    }
}
