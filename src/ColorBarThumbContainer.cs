/*
 * Moves a thumb along this container on tap or drag, using the same clamping as ColorBar's
 * CalculatePosition. The pointer's local x is kept within pivot.x times half the thumb width at
 * both ends; with pivot 0.5, a thumb 20 wide and a container 200 wide, that is 5..205. The thumb
 * keeps the container's world y and z. No channel value is stored, no text is written and no event
 * is raised.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorBarThumbContainer : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UnityEngine.UI.InputField txtField;
    public GameObject thumbObject;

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
    /// <summary>
    /// Every pointer handler goes through CalculatePosition, so a tap jumps the thumb just as a
    /// drag does.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 pos = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        CalculatePosition(pos);
    }
    void CalculatePosition(Vector2 pos)
    {
        RectTransform canvasRectTransform = (RectTransform)transform;

        Vector2 tempPos = new Vector2(pos.x, pos.y);
        if (pos.x > canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f))
        {
            tempPos.x = canvasRectTransform.GetWidth() + thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f);
        }
        else if (pos.x < thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f))
        {
            tempPos.x = thumbObject.GetComponent<RectTransform>().pivot.x * (thumbObject.GetComponent<RectTransform>().GetWidth() * 0.5f);
        }

        Vector2 thumbPos = transform.position;
        thumbPos.x = transform.TransformPoint(tempPos).x;
        thumbObject.transform.position = thumbPos;
    }
}
