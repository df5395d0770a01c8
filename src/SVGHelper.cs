using SVGImporter;
using UnityEngine;

public static class SVGHelper
{
    /// <summary>
    /// Gives the renderer the layers of game idx for the mode. Both modes start from the stage's
    /// own SVG, as no painted layers are kept.
    /// </summary>
    public static void InitLayers(SVGRenderer renderer, string mode, int idx)
    {
        renderer.vectorGraphics = Resources.Load<SVGAsset>(GameHelper.gameData.Games[idx].Asset.Coloring.File);
    }
}
