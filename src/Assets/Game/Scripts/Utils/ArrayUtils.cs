/*
 * Appends an item by growing the array by one slot, so a null array becomes a one-item array.
 */
using System;

namespace LorvaTor {
    public static class ArrayUtils {
        public static void AddItem<T>(ref T[] array, T item) {
            Array.Resize(ref array, array == null ? 1 : array.Length + 1);
            array[array.Length - 1] = item;
        }
    }
}
