using System;
using System.Text;

public static class NumberUtils
{
    /// <summary>
    /// Maps value from fromMin..fromMax onto toMin..toMax, clamped to the target range: with 0..10
    /// onto 0..100, 2.5 gives 25 and 12 gives 100. Either range may run downwards.
    /// </summary>
    public static float LerpRange(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return (float)LerpRange((double)value, fromMin, fromMax, toMin, toMax);
    }

    public static double LerpRange(double value, double fromMin, double fromMax, double toMin, double toMax)
    {
        var t = Math.Clamp((value - fromMin) / (fromMax - fromMin), 0, 1);
        return toMin + (toMax - toMin) * t;
    }

    /// <summary>
    /// 1994 gives MCMXCIV; 0 and below give an empty string.
    /// </summary>
    public static string ToRomanNumber(int number)
    {
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        var result = new StringBuilder();
        for (var i = 0; i < values.Length; i++)
        {
            while (number >= values[i])
            {
                result.Append(numerals[i]);
                number -= values[i];
            }
        }
        return result.ToString();
    }
}
