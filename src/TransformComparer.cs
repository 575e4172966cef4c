/*
 * Orders transforms by world x. Equal x is broken by hash code, so distinct transforms at the same
 * x are not merged as one key in a SortedDictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformComparer : Comparer<Transform>
{
    public override int Compare(Transform x, Transform y)
    {
        if (x == y)
        {
            return 0;
        }
        
        if (x.position.x > y.position.x)
        {
            return 1;
        }
        
        if (x.position.x < y.position.x)
        {
            return -1;
        }
        
        return x.GetHashCode() > y.GetHashCode() ? 1 : -1;
    }
}
