/*
 * Helpers for growing and resizing arrays, picking a random element, and turning a position among
 * non-null elements into a real array index.
 */
using System;

public static class ArrayExtensions
{
    public static T[] Append<T>(this T[] array, T obj)
    {
        // Array.Resize makes a new array, so callers must keep the returned one rather than the
        // array they passed in.
        Array.Resize(ref array, array.Length + 1);
        array[array.Length - 1] = obj;
        return array;
    }

    public static T[] AppendArray<T>(this T[] array, T[] objs)
    {
        Array.Resize(ref array, array.Length + objs.Length);
        for (var i = 0; i < objs.Length; i++)
        {
            array[array.Length - objs.Length + i] = objs[i];
        }

        return array;
    }

    public static T[,] ResizeArray<T>(this T[,] original, int rows, int cols)
    {
        var newArray = new T[rows, cols];
        // Only the overlapping top-left block is copied; e.g. 3x4 into 2x5 copies 2x4 and leaves
        // the new fifth column at default values.
        var minRows = Math.Min(rows, original.GetLength(0));
        var minCols = Math.Min(cols, original.GetLength(1));
        for (var i = 0; i < minRows; i++)
        for (var j = 0; j < minCols; j++)
            newArray[i, j] = original[i, j];
        return newArray;
    }
    
    public static T GetRandom<T>(this T[] array)
    {
        var rng = new Random();
        var index = rng.Next(0, array.Length);
        return array[index];
    }

    public static int GetIndexFromNullIgnoringIndex<T>(this T[] array, int index)
    {
        // Counts non-null entries seen so far; for [a, null, b] index 1 returns 2, and -1 comes
        // back when fewer non-null entries exist than needed.
        var currentIndex = -1;
        for (var i = 0; i < array.Length; i++)
        {
            if (array[i] != null)
            {
                currentIndex++;
            }

            if (currentIndex == index)
            {
                return i;
            }
        }

        return -1;
    }
}
