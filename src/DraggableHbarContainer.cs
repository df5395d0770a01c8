/*
 * Drives a vertical hue bar. Pointer down and every drag phase turn the pointer into local
 * coordinates, clamp y, move the thumb and raise a ColorHBar event with the sampled colour. The
 * public CalculatePosition places the thumb from a hue value instead and writes AppContext's
 * current H, S and V without raising an event. Both sample through getColorByPos, which takes the
 * bar pixel's hue, passes it through LerpRange and rebuilds a colour from it with AppContext's
 * current saturation and value.
 */
using ColoringLuna.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using pEventBus;
public class DraggableHbarContainer : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject thumbObject;
    /// <summary>
    /// Texture size in pixels; getColorByPos uses it to turn centred local coordinates into pixel
    /// coordinates.
    /// </summary>
    public Vector2 originalSize;
    public enum Direction
    {
        Horizontal,
        Vertical,
        Both
    }
    public Direction direction = Direction.Both;

    /// <summary>
    /// Fractions of half the height that the thumb may reach above and below the local origin.
    /// </summary>
    public float thresholdTop = 0.8f;
    public float thresholdBottom = 0.8f;
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(localPos);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(localPos);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(localPos);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(localPos);
    }

    public void CalculatePosition(float hue)
    {
        // Hue 0 to 1 maps to local y -300 to 300: hue 0.25 gives -150.
        Vector2 pos = new Vector2(0, 600 * hue - 300);
        if (direction == Direction.Both)
        {
            thumbObject.transform.position = transform.TransformPoint(pos);
        }
        else if (direction == Direction.Horizontal)
        {
            var thumbPos = thumbObject.transform.position;
            Vector2 pos2 = thumbPos;
            pos2.x = transform.TransformPoint(pos).x;
            pos2.y = thumbPos.y;
            thumbObject.transform.position = pos2;
        }
        else if (direction == Direction.Vertical)
        {
            Vector2 pos2 = transform.position;
            pos2.x = thumbObject.transform.position.x;
            pos2.y = transform.TransformPoint(pos).y;
            thumbObject.transform.position = pos2;
        }

        var col = getColorByPos(pos);
        float h, s, v;
        Color.RGBToHSV(col, out h, out s, out v);
        // These values come from the rebuilt colour, so S and V are written back after a round
        // trip through RGB.
        AppContext.currentH = h;
        AppContext.currentS = s;
        AppContext.currentV = v;
        s = v = 1f;

    }

    private void CalculatePosition(Vector2 pos)
    {
        RectTransform parentRect = transform as RectTransform;
        Vector2 tempPos = new Vector2(pos.x, pos.y);
        // With height 600 and thresholdTop 0.8, y is capped at 240 above the origin; y = 0 passes
        // unchanged.
        if (pos.y > 0)
        {
            tempPos.y = System.Math.Min(pos.y, parentRect.GetHeight() * 0.5f * thresholdTop);
        }
        else if (pos.y < 0)
        {
            tempPos.y = System.Math.Max(pos.y, parentRect.GetHeight() * -0.5f * thresholdBottom);
        }

        Vector2 pos2 = transform.position;
        // Only y follows the pointer; the thumb keeps its own world x.
        pos2.x = thumbObject.transform.position.x;
        pos2.y = transform.TransformPoint(tempPos).y;
        thumbObject.transform.position = pos2;
        var col = getColorByPos(tempPos);
        
        float h, s, v;
        Color.RGBToHSV(col, out h, out s, out v);
        // The event carries AppContext's values, whose hue getColorByPos has just updated;
        // ColorPickerController uses this mode to fill the H field.
        EventBus<ColorChangeEvent>.Raise(new ColorChangeEvent
        {
            mode = ColorChangeEvent.Mode.ColorHBar,
            color = col,
            h = AppContext.currentH,
            s = AppContext.currentS,
            v = AppContext.currentV,
        });

    }

    private Color getColorByPos(Vector2 pos)
    {
        if (direction == Direction.Vertical)
        {
            // center
            pos.x = originalSize.x / 2;
            // top
            pos.y += originalSize.y / 2;
        }

        var image = GetComponent<Image>();
        var col = image.sprite.texture.GetPixel((int)pos.x, (int)pos.y);

        float h, s, v;
        Color.RGBToHSV(col, out h, out s, out v);
        // The sampled hue is passed to NumberUtils.LerpRange together with the range min to max
        // and the range 0 to 1. The result becomes currentH and the hue of the returned colour.
        const double min = 0.001642036;
        const double max = 0.9863124;
        h = (float) NumberUtils.LerpRange(h, min, max, 0, 1);
        
        AppContext.currentH = h;
        s = AppContext.currentS;
        v = AppContext.currentV;
        return Color.HSVToRGB(h, s, v);
    }
}
