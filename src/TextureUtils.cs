/*
 * Scales a texture by bilinear sampling into a new texture, mapping each target pixel's centre
 * back onto the source and blending the four nearest source pixels.
 */
using UnityEngine;

public static class TextureUtils
{
    public enum ImageFilterMode
    {
        Biliner
    }

    /// <summary>
    /// Returns a new texture of the source's size times scale (rounded), sampled at pixel centres.
    /// </summary>
    public static Texture2D ResizeTexture(Texture2D source, ImageFilterMode mode, float scale)
    {
        var width = Mathf.RoundToInt(source.width * scale);
        var height = Mathf.RoundToInt(source.height * scale);
        var result = new Texture2D(width, height);
        var colors = new Color[width * height];
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                // Maps pixel centres: scaling 4 pixels to 2, x=0 gives fx=0.5*4/2-0.5=0.5, halfway
                // between source pixels 0 and 1.
                var fx = (x + 0.5f) * source.width / width - 0.5f;
                var fy = (y + 0.5f) * source.height / height - 0.5f;
                var x0 = Mathf.FloorToInt(fx);
                var y0 = Mathf.FloorToInt(fy);
                // Blends along x on rows y0 and y0+1, then between those two rows along y,
                // weighted by the fractional parts.
                var bottom = Color.Lerp(source.GetPixel(x0, y0), source.GetPixel(x0 + 1, y0), fx - x0);
                var top = Color.Lerp(source.GetPixel(x0, y0 + 1), source.GetPixel(x0 + 1, y0 + 1), fx - x0);
                colors[x + y * width] = Color.Lerp(bottom, top, fy - y0);
            }
        }
        result.SetPixels(colors);
        result.Apply();
        return result;
    }
}
