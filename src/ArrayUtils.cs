using System.Text.RegularExpressions;

public static class ArrayUtils
{
    /// <summary>
    /// Pads every run of digits to ten places, so ordinal order of the keys is natural order:
    /// "thumbnail_2" comes before "thumbnail_10".
    /// </summary>
    public static string PadNumbers(string input)
    {
        return Regex.Replace(input, "[0-9]+", match => match.Value.PadLeft(10, '0'));
    }
}
