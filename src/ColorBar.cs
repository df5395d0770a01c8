/*
 * Turns pointer input on one horizontal bar into a colour channel value, and keeps the bar's
 * thumb, text field and overlay in step with colour changes from elsewhere. In HSV mode the
 * channel is chosen by index: 0 is hue, 1 is saturation, and any other value is brightness. At
 * start the bar registers for ColorChangeEvent and builds its gradient texture row by row in a
 * coroutine. Taps and drags clamp the pointer, move the thumb and write the channel into the
 * shared AppContext.currentH/S/V. They then raise a ColorBar-mode event. Incoming events move the
 * thumb and retint the overlay from the shared values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorBar : MonoBehaviour, IEventReceiver<ColorChangeEvent>, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Must carry a ColorPickerController; isHsvMode reads its selectionMode on every call, so a
    /// mode switch takes effect at the next input or event.
    /// </summary>
    public GameObject ColorPickerCanvas;

    /// <summary>
    /// Tinted by UpdateBar for the saturation and brightness bars; the hue bar leaves it as is.
    /// </summary>
    public UnityEngine.UI.Image overlayImage;
    public UnityEngine.UI.InputField txtField;

    /// <summary>
    /// Needs a RectTransform. Its pivot.x times half its width is the offset added to both ends of
    /// the pointer range in CalculatePosition.
    /// </summary>
    public GameObject thumbObject;
    /// <summary>
    /// CalculatePosition, the drawing code and UpdateBar treat any value other than 0 or 1 as
    /// brightness. UpdateThumb moves the brightness thumb only when this is exactly 2.
    /// </summary>
    public int index;

    /// <summary>
    /// Registers before drawing, so events raised while the texture is still being built already
    /// reach OnEvent; UpdateBar runs when _DrawBar's callback fires.
    /// </summary>
    void Start()
    {
        EventBus.Register(this);
        StartCoroutine(_DrawBar(() =>
        {
            UpdateBar();
        }));
    }
    void OnDestroy()
    {
        EventBus.UnRegister(this);
    }
    /// <summary>
    /// Passing -1 to UpdateThumb means "leave this channel's thumb alone", so each mode only moves
    /// the thumbs its event is about.
    /// </summary>
    public void OnEvent(ColorChangeEvent e)
    {
        if (e.mode == ColorChangeEvent.Mode.ColorPicker)
        {
            // Picker events carry saturation and brightness only; the hue thumb stays put.
            UpdateThumb(-1, e.s, e.v);
            UpdateBar();
        }
        else if (e.mode == ColorChangeEvent.Mode.ColorBar)
        {
            // The results are not used; only UpdateBar acts on this event.
            Color.RGBToHSV(e.color, out float h, out float s, out float v);
            UpdateBar();
        }
        else if (e.mode == ColorChangeEvent.Mode.ColorHBar)
        {
            // Only the hue thumb moves; saturation and brightness bars just retint their overlay.
            UpdateThumb(e.h, -1, -1);
            UpdateBar();
        }
        else
        {
            // Any other mode moves whichever thumb matches this bar's index.
            UpdateThumb(e.h, e.s, e.v);
            UpdateBar();
        }
    }
    /// <summary>
    /// All four pointer handlers convert the screen position into the bar's local space and go
    /// through CalculatePosition. A tap and each drag step therefore act the same and each raises
    /// an event.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 pos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(pos);
    }
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(pos);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 pos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(pos);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 pos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(pos);
    }
    /// <summary>
    /// Clamps the local x, places the thumb, stores the channel value and announces the new colour.
    /// </summary>
    void CalculatePosition(Vector2 pos)
    {
        RectTransform canvasRectTransform = (RectTransform)transform;

        Vector2 tempPos = new Vector2(pos.x, pos.y);

        // Example: thumb pivot.x 0.5 and width 20 give an offset of 5. With a bar 200 wide, x is
        // kept within 5..205, so a pointer at 230 becomes 205.
        if (pos.x > canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f))
        {
            tempPos.x = canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f);
        }
        else if (pos.x < thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f))
        {
            tempPos.x = thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f);
        }
        // The thumb takes the bar's world y and z; only its x follows the pointer.
        Vector2 thumbPos = transform.position;
        thumbPos.x = transform.TransformPoint(tempPos).x;
        thumbObject.transform.position = thumbPos;
        if (isHsvMode())
        {
            if (index == 0)
            {
                // The clamped range maps onto hue degrees. The stored value is scaled to 0..1 and
                // kept at least 0.0000001. The text shows the floored degrees, so 359.7 displays
                // as 359.
                float hueValue = (float)NumberUtils.LerpRange(tempPos.x, 0 + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), 0.0000001, 360);
                AppContext.currentH = Mathf.Max(0.0000001f, hueValue / 360f);
                txtField.text = string.Empty + Math.Floor(hueValue);
            }
            else if (index == 1)
            {
                // As for hue, but in percent (0..100), stored as 0..1.
                float saturationValue = (float)NumberUtils.LerpRange(tempPos.x, 0 + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), 0.0000001, 100);
                AppContext.currentS = Mathf.Max(0.0000001f, saturationValue / 100f);
                txtField.text = string.Empty + Math.Floor(saturationValue);
            }
            else
            {
                // Same percent scaling for brightness, written to currentV.
                float brightnessValue = (float)NumberUtils.LerpRange(tempPos.x, 0 + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), 0.0000001, 100);
                AppContext.currentV = Mathf.Max(0.0000001f, brightnessValue / 100f);
                txtField.text = string.Empty + Math.Floor(brightnessValue);
            }
        }
        else
        {
            // Outside HSV mode only the text changes, with a floored value on a 0..255 scale.
            // AppContext is untouched, so the event below still carries the earlier HSV.
            txtField.text = string.Empty + Math.Floor(NumberUtils.LerpRange(tempPos.x, 0 + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f), (canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f)), 0.0000001f, 255));
        }
        Debug.Log("index: " + index);
        // Built from the shared state, so the event carries all three channels, including those
        // last set by other bars.
        Color selectedColor = Color.HSVToRGB(AppContext.currentH, AppContext.currentS, AppContext.currentV);
        // ColorBar instances receiving this mode only retint their overlay, so no thumb is moved
        // by it. ColorChangeListener uses colorBarIndex to pick out hue changes.
        EventBus<ColorChangeEvent>.Raise(new ColorChangeEvent
        {
            mode = ColorChangeEvent.Mode.ColorBar,
            colorBarIndex = index,
            color = selectedColor,
            h = AppContext.currentH,
            s = AppContext.currentS,
            v = AppContext.currentV
        });
    }
    /// <summary>
    /// Synchronous counterpart of _DrawBar. It builds the same texture in one call and swaps the
    /// sprite at once.
    /// </summary>
    void DrawBar()
    {
        // The source texture supplies only the size and the pixel array. Its pixels are all
        // overwritten, though GetPixels still needs the texture to be readable.
        Texture2D texture = GetComponent<UnityEngine.UI.Image>().sprite.texture;
        Texture2D outTexture = new Texture2D(texture.width, texture.height);

        if (isHsvMode())
        {
            if (index == 0)
            {
                MakeHue(texture, outTexture);
                // Pivot at the bottom-left corner, one pixel per unit, covering the whole new
                // texture.
                GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.zero, 1f);
            }
            else if (index == 1)
            {
                MakeTransparentSaturation(texture, outTexture);
                GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.zero, 1f);
            }
            else
            {
                MakeTransparentBrightness(texture, outTexture);
                GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.zero, 1f);
            }
        }
        else
        {
            if (index == 1)
            {
            }
        }

    }
    /// <summary>
    /// Starts the row-by-row texture coroutine for this bar's channel; that coroutine replaces the
    /// sprite when its last row is done.
    /// </summary>
    IEnumerator _DrawBar(Action callback)
    {
        Texture2D texture = GetComponent<UnityEngine.UI.Image>().sprite.texture;
        Texture2D outTexture = new Texture2D(texture.width, texture.height);
        if (isHsvMode())
        {
            if (index == 0)
            {
                StartCoroutine(_MakeHue(texture, outTexture, () =>
                {
                    // Runs only after Apply, so the image never shows a half-filled texture.
                    GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.zero, 1f);
                }));
            }
            else if (index == 1)
            {
                StartCoroutine(_MakeTransparentSaturation(texture, outTexture, () =>
                {
                    GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.zero, 1f);
                }));
            }
            else
            {
                StartCoroutine(_MakeTransparentBrightness(texture, outTexture, () =>
                {
                    GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.zero, 1f);
                }));
            }
        }
        else
        {
            if (index == 1)
            {
            }
        }

        // The nested coroutine yields once per row, but this one waits only a single frame. The
        // callback therefore fires before a texture taller than a couple of rows is finished.
        yield return null;
        callback.Invoke();
    }
    /// <summary>
    /// Takes channel values in 0..1, with -1 meaning "skip". It places the thumb over 0..width,
    /// without the half-thumb offset that CalculatePosition adds.
    /// </summary>
    void UpdateThumb(float h, float s, float v)
    {
        RectTransform canvasRectTransform = (RectTransform)transform;
        if (isHsvMode())
        {
            if (index == 0 && h != -1)
            {
                Vector2 tempPos = new Vector2(0, 0);
                // For example, h 0.25 on a bar 200 wide asks LerpRange for an x between 0 and 200
                // and moves the thumb there.
                tempPos.x = NumberUtils.LerpRange(h, 0, 1, 0, canvasRectTransform.GetWidth());
                Vector2 thumbPos = transform.position;
                thumbPos.x = transform.TransformPoint(tempPos).x;
                thumbObject.transform.position = thumbPos;
                // Clamps the text to 0..360: h 0.999 floors to 359, and a value above 1 shows 360.
                txtField.text = string.Empty + Mathf.Min(360, Mathf.Max(0, Mathf.Floor(h * 360)));
            }
            else if (index == 1 && s != -1)
            {
                Vector2 tempPos = new Vector2(0, 0);
                tempPos.x = NumberUtils.LerpRange(s, 0, 1, 0, canvasRectTransform.GetWidth());
                Vector2 thumbPos = transform.position;
                thumbPos.x = transform.TransformPoint(tempPos).x;
                thumbObject.transform.position = thumbPos;
                // Same clamping in percent: s 1.2 would show 100, and a negative s shows 0.
                txtField.text = string.Empty + Mathf.Min(100, Mathf.Max(0, Mathf.Floor(s * 100)));
            }
            else if (index == 2 && v != -1)
            {
                Vector2 tempPos = new Vector2(0, 0);
                tempPos.x = NumberUtils.LerpRange(v, 0, 1, 0, canvasRectTransform.GetWidth());
                Vector2 thumbPos = transform.position;
                thumbPos.x = transform.TransformPoint(tempPos).x;
                thumbObject.transform.position = thumbPos;
                txtField.text = string.Empty + Mathf.Min(100, Mathf.Max(0, Mathf.Floor(v * 100)));
            }
        }
        else
        {
            if (index == 1)
            {
            }
        }
    }
    /// <summary>
    /// The saturation and brightness bars are alpha ramps over overlayImage. This sets the overlay
    /// to the colour at the channel's maximum, using the other two shared channels.
    /// </summary>
    void UpdateBar()
    {
        if (isHsvMode())
        {
            if (index == 0)
            {
                
            }
            else if (index == 1)
            {
                // Full saturation at the current hue and brightness.
                Color color = Color.HSVToRGB(AppContext.currentH, 1, AppContext.currentV);
                overlayImage.color = color;
            }
            else
            {
                // Full brightness at the current hue and saturation.
                Color color = Color.HSVToRGB(AppContext.currentH, AppContext.currentS, 1);
                overlayImage.color = color;
            }
        }
        else
        {
            if (index == 1)
            {

            }
        }
    }

    /// <summary>
    /// Every row is the same: column x gets hue x/width at full saturation and brightness.
    /// </summary>
    void MakeHue(Texture2D inTex, Texture2D outTex)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.white;
                float h, s, v;
                Color.RGBToHSV(color, out h, out s, out v);

                // x never reaches the width, so hue stays below 1. A 256-wide texture ends at
                // 255/256.
                h = (float)x / inTex.width;
                s = 1.0f;
                v = 1.0f;

                color = Color.HSVToRGB(h, s, v);
                colors[x + y * inTex.width] = color;
            }
        }
        outTex.SetPixels(colors);
        outTex.Apply();
    }
    /// <summary>
    /// Same output as MakeHue, but yields after each row, so a texture 64 rows tall takes 64
    /// frames. Pixels are applied once, after the last row, and only then is the callback run.
    /// </summary>
    IEnumerator _MakeHue(Texture2D inTex, Texture2D outTex,Action callback)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.white;
                float h, s, v;
                Color.RGBToHSV(color, out h, out s, out v);

                h = (float)x / inTex.width;
                s = 1.0f;
                v = 1.0f;

                color = Color.HSVToRGB(h, s, v);
                colors[x + y * inTex.width] = color;
            }
            yield return null;
        }
        outTex.SetPixels(colors);
        outTex.Apply();
        callback.Invoke();
    }

    /// <summary>
    /// Opaque gradient from saturation 0 to just under 1, using the hue and brightness in
    /// AppContext at the time of the call.
    /// </summary>
    void MakeSaturation(Texture2D inTex, Texture2D outTex)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.white;
                float h, s, v;
                Color.RGBToHSV(color, out h, out s, out v);

                h = AppContext.currentH;
                s = (float)x / inTex.width;
                v = AppContext.currentV;

                color = Color.HSVToRGB(h, s, v);
                colors[x + y * inTex.width] = color;
            }
        }
        outTex.SetPixels(colors);
        outTex.Apply();
    }
    /// <summary>
    /// Opaque gradient from black to just under full brightness, using the current shared hue and
    /// saturation.
    /// </summary>
    void MakeBrightness(Texture2D inTex, Texture2D outTex)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.white;
                float h, s, v;
                Color.RGBToHSV(color, out h, out s, out v);

                h = AppContext.currentH;
                s = AppContext.currentS;
                v = (float)x / inTex.width;

                color = Color.HSVToRGB(h, s, v);
                colors[x + y * inTex.width] = color;
            }
        }
        outTex.SetPixels(colors);
        outTex.Apply();
    }

    /// <summary>
    /// White ramp, opaque at the left and fading to near-transparent at the right edge.
    /// </summary>
    void MakeTransparentSaturation(Texture2D inTex, Texture2D outTex)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.white;
                // Rounded to five places. Column 0 gets alpha 1; the last column of a 256-wide
                // texture gets 1/256 = 0.00390625, stored as 0.00391.
                color.a = (float)Math.Round(1 - (float)x / inTex.width,5);

                colors[x + y * inTex.width] = color;
            }
        }
        outTex.SetPixels(colors);
        outTex.Apply();
    }
    /// <summary>
    /// Coroutine form of the white ramp, one row per frame, with the callback after Apply.
    /// </summary>
    IEnumerator _MakeTransparentSaturation(Texture2D inTex, Texture2D outTex, Action callback)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.white;
                color.a = (float)Math.Round(1 - (float)x / inTex.width,5);

                colors[x + y * inTex.width] = color;
            }
            yield return null;
        }
        outTex.SetPixels(colors);
        outTex.Apply();
        callback.Invoke();
    }

    /// <summary>
    /// Same alpha ramp as the saturation bar, but in black.
    /// </summary>
    void MakeTransparentBrightness(Texture2D inTex, Texture2D outTex)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.black;
                color.a = (float)Math.Round(1 - (float)x / inTex.width, 5);

                colors[x + y * inTex.width] = color;
            }
        }
        outTex.SetPixels(colors);
        outTex.Apply();
    }
    /// <summary>
    /// Coroutine form of the black ramp, one row per frame, with the callback after Apply.
    /// </summary>
    IEnumerator _MakeTransparentBrightness(Texture2D inTex, Texture2D outTex, Action callback)
    {
        Color[] colors = inTex.GetPixels(0, 0, inTex.width, inTex.height);
        for (int y = 0; y < inTex.height; y++)
        {
            for (int x = 0; x < inTex.width; x++)
            {
                Color color = Color.black;
                color.a = (float)Math.Round(1 - (float)x / inTex.width, 5);

                colors[x + y * inTex.width] = color;
            }
            yield return null;
        }
        outTex.SetPixels(colors);
        outTex.Apply();
        callback.Invoke();
    }

    /// <summary>
    /// Looks the controller up anew on each call; a missing ColorPickerController makes every
    /// caller throw.
    /// </summary>
    bool isHsvMode()
    {
        return ColorPickerCanvas.GetComponent<ColorPickerController>().selectionMode == ColorPickerController.ColorSelectionMode.HSV;
    }

}
