/*
 * Lets the thumb itself be dragged along its parent bar. It clamps the pointer's x to 0..parent
 * width in the parent's local space and keeps the thumb's own y. It writes no colour state and
 * raises no event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorBarThumb : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        GameObject parent = transform.parent.gameObject;
        RectTransform canvasRectTransform = (RectTransform)parent.transform;
        Vector2 tempPos = parent.transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        Vector2 temp = new Vector2(tempPos.x, tempPos.y);
        // The range here has no thumb-width offset, unlike the bars' CalculatePosition.
        if (tempPos.x < 0)
        {
            temp.x = 0;
        }
        else if(tempPos.x > canvasRectTransform.GetWidth())
        {
            temp.x = canvasRectTransform.GetWidth();
        }

        Vector2 thumbPos = transform.position;
        thumbPos.x = parent.transform.TransformPoint(temp).x;
        transform.position = thumbPos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
