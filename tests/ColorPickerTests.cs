/*
 * Exercises the colour picker: opening it from a palette button, the gradient textures its bars
 * and picker area generate, taps and drags on each bar and on the saturation-brightness area,
 * typed H, S and V values, and thumbs that must stay on their bars. Each check reads the shared
 * AppContext hue, saturation and value, the integer text of the three fields, thumb positions in
 * screen pixels and image colours. Expected thumb positions follow one layout: the horizontal bar
 * thumbs run from x 140 across 800 pixels, the vertical hue bar thumb from y 900 across 600, and
 * the picker area is 600 pixels square, centred at (440, 1200).
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColorPickerTests : SceneTest
{
    // Opens the picker on the #3366CC palette button.
    private static string Open()
    {
        return Run("press CustomPaletteButton2 0.2", "wait 0.1");
    }

    private static int Field(string name)
    {
        // Parses the field's text, so a field that does not hold an integer makes the test throw.
        return int.Parse(Text(name));
    }

    [Fact]
    public void ShowTakesTheButtonsColourAndPlacesThumbsAndFields()
    {
        Run("press CustomPaletteButton 0.2", "wait 0.1");
        Assert.Equal(0f, AppContext.currentH);
        // The white slot gives a saturation of 0.0001 rather than 0, which the field still shows
        // as 0.
        Assert.Equal(0.0001f, AppContext.currentS, 6);
        Assert.Equal(1f, AppContext.currentV);
        Assert.Equal(new[] { 0, 0, 100 }, new[] { Field("HField"), Field("SField"), Field("VField") });

        Run("call ColorPickerCanvas ColorPickerController Hide");
        Assert.False(Get<Canvas>("ColorPickerCanvas").enabled);
        Open();
        Assert.True(Get<Canvas>("ColorPickerCanvas").enabled);
        // #3366CC is (0.2, 0.4, 0.8): V is 0.8, S is (0.8 - 0.2) / 0.8 = 0.75, and with blue
        // largest H is 60 × (4 + (0.2 - 0.4) / 0.6) = 220 degrees.
        Assert.InRange(Field("HField"), 219, 221);
        Assert.InRange(Field("SField"), 74, 76);
        Assert.InRange(Field("VField"), 79, 81);
        Assert.Equal(140 + 800 * 0.75f, Position("SaturationBarThumb").x, 1);
        Assert.Equal(1200 + 600 * (220 / 360f) - 300, Position("PickerHBarThumb").y, 1);
        Assert.Equal(new Vector2(440 - 300 + 0.75f * 600, 1200 - 300 + 0.8f * 600), (Vector2)Position("PickerBorderThumb"));
        Assert.Equal(new Color(0.2f, 0.4f, 0.8f), Get<Image>("SelectedColor").color);

        // The field listeners are attached once: a typed value is handled once.
        var typed = Run("type HField 180");
        Assert.Single(typed.Split('\n'), l => l.StartsWith("hText"));
    }

    [Fact]
    public void BarsDrawTheirGradientsARowAFrameAfterStart()
    {
        var hue = Get<Image>("HueBar");
        // Before a frame has passed, the hue texture is still white; a second later, column 400 of
        // row 39 holds hue 0.5.
        Assert.Equal(Color.white, hue.sprite.texture.GetPixel(400, 0));
        Run("wait 1");
        Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), hue.sprite.texture.GetPixel(400, 39));
        Assert.Equal(new Color(1, 1, 1, 0.5f), Get<Image>("SaturationBar").sprite.texture.GetPixel(400, 0));
        Assert.Equal(new Color(0, 0, 0, 1), Get<Image>("BrightnessBar").sprite.texture.GetPixel(0, 0));
    }

    [Fact]
    public void BarTapsAndDragsSetTheirChannelClampedAtBothEnds()
    {
        Open();
        Run("tap HueBar 540 700");
        // x 540 is read as 395 of 800, a hue of 0.49375 or 177.75 degrees, which the field shows
        // truncated to 177.
        Assert.Equal(177, Field("HField"));
        Assert.InRange(AppContext.currentH, 0.49f, 0.51f);
        Assert.Equal(1200 + 600 * (395 / 800f) - 300, Position("PickerHBarThumb").y, 1);
        Assert.Equal(Color.HSVToRGB(395 / 800f, AppContext.currentS, AppContext.currentV), Get<Image>("SelectedColor").color);
        // The saturation overlay shows full saturation at the current V, and the brightness
        // overlay the current S at full V.
        Color.RGBToHSV(Get<Image>("SaturationBarOverlay").color, out _, out var s, out var v);
        Assert.Equal(new[] { 1f, AppContext.currentV }, new[] { s, v });
        Color.RGBToHSV(Get<Image>("BrightnessBarOverlay").color, out _, out s, out v);
        Assert.Equal(AppContext.currentS, s, 3);
        Assert.Equal(1f, v);

        Run("drag HueBar 2000 700");
        // A drag past the end pins the hue at 360, with the thumb stopping at 945.
        Assert.Equal(360, Field("HField"));
        Assert.Equal(945f, Position("HueBarThumb").x);
        Run("drag SaturationBar -100 600");
        Assert.Equal(0, Field("SField"));
        // A drag below the start shows 0 in the field, while the stored saturation stays above
        // zero.
        Assert.True(AppContext.currentS > 0);
        Run("tap BrightnessBar 2000 500");
        Assert.Equal(100, Field("VField"));
        Assert.Equal(1f, AppContext.currentV);
    }

    [Fact]
    public void HueBarSamplesItsGradientWithinItsLimits()
    {
        Open();
        Run("tap PickerHBar 900 1200");
        // y 1200 is the middle of the vertical bar, so the sampled hue lands near 180 degrees.
        Assert.InRange(Field("HField"), 179, 183);
        Assert.Equal(140 + 800 * AppContext.currentH, Position("HueBarThumb").x, 1);
        Run("drag PickerHBar 900 2000");
        // The thumb stops at 1440, 60 pixels short of the top, where the sampled hue reads 320 to
        // 330.
        Assert.Equal(1200 + 240f, Position("PickerHBarThumb").y);
        Assert.InRange(Field("HField"), 320, 330);

        Run("call PickerHBar DraggableHbarContainer CalculatePosition 0.25");
        // CalculatePosition 0.25 puts the thumb at 900 + 0.25 × 600 = 1050 and sets the hue, but
        // the field still shows the old value.
        Assert.Equal(1050f, Position("PickerHBarThumb").y);
        Assert.InRange(AppContext.currentH, 0.24f, 0.26f);
        Assert.InRange(Field("HField"), 320, 330);
    }

    [Fact]
    public void SaturationBrightnessAreaSetsBothFromThePointer()
    {
        Open();
        Run("tap PickerBorder 500 1300");
        // (500, 1300) gives S = (500 - 140) / 600 = 0.6 and V = (1300 - 900) / 600 ≈ 0.667, so the
        // fields show 60 and 66 or 67.
        Assert.Equal(60, Field("SField"));
        Assert.InRange(Field("VField"), 66, 67);
        Assert.Equal(620f, Position("SaturationBarThumb").x, 1);
        Assert.Equal(140 + 800 * (2 / 3f), Position("BrightnessBarThumb").x, 1);
        Assert.Equal(Color.HSVToRGB(AppContext.currentH, 1, AppContext.currentV), Get<Image>("SaturationBarOverlay").color);
        Assert.Equal(Color.HSVToRGB(AppContext.currentH, AppContext.currentS, 1), Get<Image>("BrightnessBarOverlay").color);
        Run("drag PickerBorder 2000 -50");
        // Past the corner, the thumb clamps to the area's right and bottom edges: full saturation
        // and zero brightness.
        Assert.Equal(new[] { 100, 0 }, new[] { Field("SField"), Field("VField") });
        Assert.Equal(new Vector2(740, 900), (Vector2)Position("PickerBorderThumb"));

        Run("call PickerBorder DraggablePickerContainer CalculatePosition 0.5 0.5");
        Assert.Equal(new Vector2(440, 1200), (Vector2)Position("PickerBorderThumb"));
        // Moving the thumb through CalculatePosition leaves the saturation field at 100.
        Assert.Equal(100, Field("SField"));
    }

    [Fact]
    public void TypedValuesMoveTheThumbsAndBadInputLeavesThem()
    {
        // The white slot opens on hue 0, which the hue field already shows.
        Get<InputField>("HField").text = "0";
        Run("press CustomPaletteButton 0.2", "wait 0.1", "type SField 50");
        // 50 percent saturation puts the thumb at 140 + 0.5 × 600 = 440.
        Assert.Equal(440f, Position("PickerBorderThumb").x, 1);
        Open();
        Run("type HField 90");
        // 90 degrees is a quarter of the bar: 900 + 0.25 × 600 = 1050.
        Assert.Equal(1050f, Position("PickerHBarThumb").y, 1);
        Get<InputField>("HField").text = "270";
        Run("wait 0.1");
        // Assigning the text directly raises onValueChanged in the stub, yet the thumb stays where
        // the typed 90 put it.
        Assert.Equal(1050f, Position("PickerHBarThumb").y, 1);
        Run("type SField 50");
        Assert.Equal(440f, Position("PickerBorderThumb").x, 1);

        // An empty typed value logs no hText line, and non-numeric text raises no exception and
        // leaves the thumb where it was.
        Assert.DoesNotContain("hText", Run("type VField"));
        var thumb = Position("PickerBorderThumb");
        Assert.DoesNotContain("Exception", Run("type VField abc"));
        Assert.Equal(thumb, Position("PickerBorderThumb"));
        Run("tap PickerBorder 740 1500");
        // After the bad input, a tap on the area's right edge still sets saturation to 100.
        Assert.Equal(100, Field("SField"));
    }

    [Fact]
    public void HueOnlySwatchFollowsOnlyHueEvents()
    {
        Open();
        var hue = Get<Image>("HueColor").color;
        Run("tap SaturationBar 300 600", "tap PickerBorder 400 1200");
        // Saturation and area taps leave the hue swatch unchanged, while the selected colour
        // follows all three channels.
        Assert.Equal(hue, Get<Image>("HueColor").color);
        Assert.Equal(Color.HSVToRGB(AppContext.currentH, AppContext.currentS, AppContext.currentV), Get<Image>("SelectedColor").color);
        Run("tap PickerHBar 900 1000");
        // A hue tap resets the swatch to that hue at full saturation and value.
        Assert.Equal(Color.HSVToRGB(AppContext.currentH, 1, 1), Get<Image>("HueColor").color);
    }

    [Fact]
    public void LooseThumbsStayOnTheirBars()
    {
        Open();
        Run("drag AlphaBar 2000 400");
        // The alpha thumb clamps to 145 and 945, while a drag on the hue thumb itself stops at
        // 940.
        Assert.Equal(945f, Position("AlphaBarThumb").x);
        Run("tap AlphaBar -100 400");
        Assert.Equal(145f, Position("AlphaBarThumb").x);
        Run("drag HueBarThumb 2000 700");
        Assert.Equal(940f, Position("HueBarThumb").x);
        Run("drag PickerHBarThumb 900 1700");
        Assert.Equal(1440f, Position("PickerHBarThumb").y);
        // (255, 0, 153) is hue 360 - 60 × 153 / 255 = 324 degrees, in the 320 to 330 reading seen
        // at the top limit.
        Assert.Equal(new Color32(255, 0, 153, 255), AppContext.pickerHBarColor);
    }

    [Fact]
    public void PickerLayerIsTheGeneratedBrightnessLayer()
    {
        var texture = Get<Image>("PickerBorder").sprite.texture;
        // The generated layer runs from opaque black in its bottom row to near-transparent white
        // in row 599, the top of a 600-pixel texture.
        Assert.Equal(new Color(0, 0, 0, 1), texture.GetPixel(0, 0));
        Assert.True(texture.GetPixel(300, 599).a < 0.01f && texture.GetPixel(300, 599).r > 0.99f);
    }
}
