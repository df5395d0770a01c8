/*
 * Exercises the static helpers the scene code relies on. It covers the host's compress command and
 * gzip round trip, Roman numerals and range mapping, natural-order sort keys and bilinear texture
 * resizing.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void CompressCommandPrintsWhatDecompressTurnsBackAndRefusesWhatIsNotBase64Gzip()
    {
        // The value is read from index 1 of the output lines, the line after the call's first
        // line.
        var compressed = SceneTest.Run("call - CompressUtils Compress hello").Split('\n')[1].Trim();
        var lines = SceneTest.Run("call - CompressUtils DecompressText " + compressed,
            "call - CompressUtils DecompressText " + Convert.ToBase64String(new byte[] { 1, 2, 3, 4 })).Split('\n');
        Assert.Equal("hello", lines[1].Trim());
        // Non-gzip bytes print an InvalidDataException in the second call's result line, at index
        // 3.
        Assert.StartsWith("InvalidDataException", lines[3]);
    }

    [Fact]
    public void NumberRulesTheCallersRestOn()
    {
        Assert.Equal("MCMXCIV", NumberUtils.ToRomanNumber(1994));
        // Zero gives an empty string.
        Assert.Equal("", NumberUtils.ToRomanNumber(0));
        // A value past the input range maps to the output start, so the result is clamped.
        Assert.Equal(0.835f, NumberUtils.LerpRange(2.5f, 2.0555556f, 1.7777778f, 0.835f, 0.73f), 4);
        Assert.Equal(0.5, NumberUtils.LerpRange(5.0, 0, 10, 0, 1));
    }

    [Fact]
    public void PaddedNumbersSortNaturally()
    {
        var names = new[] { "thumbnail_10", "thumbnail_2", "thumbnail_1" };
        // PadNumbers as a sort key puts 2 before 10.
        Assert.Equal(new[] { "thumbnail_1", "thumbnail_2", "thumbnail_10" }, names.OrderBy(ArrayUtils.PadNumbers));
    }

    [Fact]
    public void BilinearResizeBlendsNeighbours()
    {
        var source = new Texture2D(4, 2);
        // Each 4-pixel row goes black, black, white, white.
        source.SetPixels(new[] { Color.black, Color.black, Color.white, Color.white, Color.black, Color.black, Color.white, Color.white });
        var half = TextureUtils.ResizeTexture(source, TextureUtils.ImageFilterMode.Biliner, 0.5f);
        Assert.Equal(new[] { Color.black, Color.white }, new[] { half.GetPixel(0, 0), half.GetPixel(1, 0) });
        var doubled = TextureUtils.ResizeTexture(source, TextureUtils.ImageFilterMode.Biliner, 2f);
        Assert.Equal(8, doubled.width);
        // Doubling to width 8 blends across the black and white border: pixels 3 and 4 come out at
        // 0.25 and 0.75.
        Assert.Equal(new[] { 0.25f, 0.75f }, new[] { doubled.GetPixel(3, 0).r, doubled.GetPixel(4, 0).r });
    }
}
