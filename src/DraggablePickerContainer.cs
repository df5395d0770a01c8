using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The saturation/brightness area: saturation grows from left to right across its rect and
/// brightness from bottom to top.
/// </summary>
public class DraggablePickerContainer : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject thumbObject;

    public void OnBeginDrag(PointerEventData eventData)
    {
        CalculatePosition(transform.worldToLocalMatrix.MultiplyPoint(eventData.position));
    }

    public void OnDrag(PointerEventData eventData)
    {
        CalculatePosition(transform.worldToLocalMatrix.MultiplyPoint(eventData.position));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CalculatePosition(transform.worldToLocalMatrix.MultiplyPoint(eventData.position));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        CalculatePosition(transform.worldToLocalMatrix.MultiplyPoint(eventData.position));
    }

    /// <summary>
    /// Places the thumb at saturation s and brightness v (0..1) without raising an event.
    /// </summary>
    public void CalculatePosition(float s, float v)
    {
        var rect = ((RectTransform)transform).rect;
        thumbObject.transform.position = transform.TransformPoint(new Vector2(rect.x + s * rect.width, rect.y + v * rect.height));
    }

    /// <summary>
    /// Takes saturation and brightness from a local point clamped to the rect, stores them and
    /// raises ColorChangeEvent ColorPicker with the colour they make with the current hue.
    /// </summary>
    private void CalculatePosition(Vector2 pos)
    {
        var rect = ((RectTransform)transform).rect;
        var s = Mathf.Clamp01((pos.x - rect.x) / rect.width);
        var v = Mathf.Clamp01((pos.y - rect.y) / rect.height);
        CalculatePosition(s, v);
        AppContext.currentS = s;
        AppContext.currentV = v;
        EventBus<ColorChangeEvent>.Raise(new ColorChangeEvent
        {
            mode = ColorChangeEvent.Mode.ColorPicker,
            color = Color.HSVToRGB(AppContext.currentH, s, v),
            h = AppContext.currentH,
            s = s,
            v = v
        });
    }
}
