using System;
using System.Collections.Generic;

/// <summary>
/// Orders items by their text the way people count: runs of digits compare as numbers, so "Marker 2" comes
/// before "Marker 10". Letters compare without regard to case.
/// </summary>
public class NaturalSortComparer<T> : IComparer<T>
{
    private readonly bool ascending;

    public NaturalSortComparer(bool inAscendingOrder)
    {
        ascending = inAscendingOrder;
    }

    public int Compare(T x, T y)
    {
        int result = CompareNatural(x == null ? null : x.ToString(), y == null ? null : y.ToString());
        return ascending ? result : -result;
    }

    private static int CompareNatural(string a, string b)
    {
        if (a == null || b == null)
        {
            return a == null ? (b == null ? 0 : -1) : 1;
        }

        int i = 0, j = 0;
        while (i < a.Length && j < b.Length)
        {
            if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
            {
                int startA = i, startB = j;
                while (i < a.Length && char.IsDigit(a[i])) i++;
                while (j < b.Length && char.IsDigit(b[j])) j++;

                string digitsA = a.Substring(startA, i - startA).TrimStart('0');
                string digitsB = b.Substring(startB, j - startB).TrimStart('0');
                if (digitsA.Length != digitsB.Length)
                {
                    return digitsA.Length.CompareTo(digitsB.Length);
                }
                int numberOrder = string.CompareOrdinal(digitsA, digitsB);
                if (numberOrder != 0)
                {
                    return numberOrder;
                }
            }
            else
            {
                int charOrder = char.ToLowerInvariant(a[i]).CompareTo(char.ToLowerInvariant(b[j]));
                if (charOrder != 0)
                {
                    return charOrder;
                }
                i++;
                j++;
            }
        }

        int lengthOrder = (a.Length - i).CompareTo(b.Length - j);
        return lengthOrder != 0 ? lengthOrder : string.CompareOrdinal(a, b);
    }
}
