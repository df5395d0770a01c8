// Stand-in for the SVG renderer (PaintCraftPro.SVGImporter.SVGImporterUtil): GetTextures2 renders an SVG
// into a texture. Plain: the texture is white, of the width and height of the SVG's root element (its
// width and height attributes, else its viewBox).
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PaintCraftPro.SVGImporter
{
    public static class SVGImporterUtil
    {
        public static void GetTextures2(string svgFile, Mesh mesh, out Texture2D tex, int antialiasing, int size, FilterMode filterMode)
        {
            string root = Regex.Match(svgFile, @"<svg\b[^>]*>").Value;
            Match width = Regex.Match(root, @"\swidth\s*=\s*[""']\s*([0-9.]+)");
            Match height = Regex.Match(root, @"\sheight\s*=\s*[""']\s*([0-9.]+)");
            float w, h;
            if (width.Success && height.Success)
            {
                w = Number(width.Groups[1].Value);
                h = Number(height.Groups[1].Value);
            }
            else
            {
                string[] viewBox = Regex.Match(root, @"viewBox\s*=\s*[""']([^""']*)").Groups[1].Value
                    .Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                w = Number(viewBox[2]);
                h = Number(viewBox[3]);
            }

            tex = new Texture2D(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
