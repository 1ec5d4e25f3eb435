using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using System.Runtime.CompilerServices;

public class BinSort
{


    // Returns bin number for a given position
    // using serpentine ordering
    //
    // e.g. n=4
    // 
    // 0  1  2  3
    // 7  6  5  4
    // 8  9  10 11
    // 15 14 13 12

    internal static int GetBinNumber(int i, int j, int n)
    {
        // odd
        if (i%2 != 0)
        {
            // Odd rows run right to left. For example, with n=4, i=1 and j=0 this gives 2*4-0-1 =
            // 7.
            return ((i + 1) * n) - j - 1;
        }
        else
        {
            return i * n + j;
        }
    }


    // Stable O(n) bin sort 
    internal static T[] Sort<T>(T[] input, int lastIndex, int binCount) where T : IBinSortable
    {
        var counts = new int[binCount];
        var result = new T[input.Length];

        // With one bin or fewer, the input array itself is returned unchanged rather than a copy.
        if (binCount <= 1) return input;

        if (lastIndex > input.Length) lastIndex = input.Length;
        // Count the number of items in each bin
        for (var i = 0; i < lastIndex; i++)
        {
            var b = input[i].bin;
            // bin must lie in [0, binCount), or this indexing throws.
            counts[b]++;
        }
        // Find the total of all previous bins at each bin
        // e.g. 
        // Initial: counts[0] = 2, counts[1] = 3, counts[2] = 1
        // After: counts[0] = 2, counts[1] = 5, counts[2] = 6
        // 

        for (var i = 1; i < binCount; i++)
        {
            counts[i] += counts[i - 1];
        }
        // For each item, insert into its bin starting at the back
        for (var i = lastIndex - 1; i >= 0; i--)
        {
            var b = input[i].bin;
            counts[b]--;
            result[counts[b]] = input[i];
        }

        // For all items > last index, add to end as is
        for (var i = lastIndex; i < result.Length; i++)
        {
            result[i] = input[i];
        }

        return result;
    }
}
