// Stand-in for the SVGImporter library: SVGAsset (an SVG file's text, loaded with Resources.Load from a
// .svg file) and SVGRenderer (the component that shows one).
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : Object
    {
        public string svgFile { get; }

        public SVGAsset(string svgFile)
        {
            this.svgFile = svgFile;
        }

#pragma warning disable CA2255
        /// <summary>
        /// Lets Resources.Load read .svg files as SVGAssets from the start of the program.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterLoader()
        {
            Resources.RegisterLoader(".svg", (file, name) => new SVGAsset(File.ReadAllText(file)) { name = name });
        }
#pragma warning restore CA2255
    }

    public class SVGRenderer : MonoBehaviour
    {
        public SVGAsset vectorGraphics;
    }
}
