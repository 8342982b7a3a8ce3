/*
 * Interpolates between two decimals after clamping t to 0..1 through float.
 */
using UnityEngine;

public static class BSMathf
{
    public static decimal Lerp(decimal a, decimal b, decimal t)
    {
        t = (decimal)Mathf.Clamp01((float)t);
        return (b - a) * t + a;
    }
}
