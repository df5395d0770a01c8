/*
 * At Start, replaces this Image's sprite with a generated texture of the same size. The texture
 * runs from black and opaque on the bottom row to white and transparent at the top.
 * MakeTransparentSaturation builds a left-to-right white fade instead.
 */
using UnityEngine;
using pEventBus;
using UnityEngine.UI;

public class ColorPickerLayer : MonoBehaviour
{
    void Start()
    {
        var spriteTexture = GetComponent<Image>().sprite.texture;
        // The source texture supplies only its size and pixel count; every pixel gets overwritten.
        var output = new Texture2D(spriteTexture.width, spriteTexture.height);
        MakeTransparentBrightness(spriteTexture, output);
        // The pivot sits at the bottom-left corner, at one pixel per unit.
        GetComponent<Image>().sprite = Sprite.Create(output, new Rect(0, 0, output.width, output.height), Vector2.zero, 1f);
    }

    void MakeTransparentSaturation(Texture2D inTex, Texture2D outTex)
    {
        var pixelArray = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (var y = 0; y < inTex.height; y++)
        {
            for (var x = 0; x < inTex.width; x++)
            {
                var col = Color.white;
                // Alpha falls with x: in a texture 200 wide, x = 0 gives 1 and x = 100 gives 0.5.
                col.a = 1f - ((float) x / inTex.width);
                if (col.a > 1f)
                {
                    col.a = 1f;
                }
                else if (col.a < 0f)
                {
                    col.a = 0f;
                }

                pixelArray[x + (y * inTex.width)] = col;
            }
        }

        outTex.SetPixels(pixelArray);
        outTex.Apply();
    }
    void MakeTransparentBrightness(Texture2D inTex, Texture2D outTex)
    {
        var pixelArray = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (var y = 0; y < inTex.height; y++)
        {
            for (var x = 0; x < inTex.width; x++)
            {
                var col = Color.white;
                // Row 0 is the bottom in Unity's pixel order; with height 100, y = 25 gives grey
                // 0.25 at alpha 0.75.
                col.r = col.g = col.b  = ((float) y / inTex.height);
                col.a = 1f - ((float) y / inTex.height);

                pixelArray[x + (y * inTex.width)] = col;
            }
        }

        outTex.SetPixels(pixelArray);
        outTex.Apply();
    }
}
