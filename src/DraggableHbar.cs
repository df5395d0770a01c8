/*
 * Lets a thumb be dragged inside parentObject and records the colour under it. Each drag step
 * turns the pointer into the parent's local space and clamps each axis to threshold times half the
 * parent's size. It moves the thumb along the axes that direction allows. It then stores the
 * matching pixel of colorTargetObject's sprite in AppContext.pickerHBarColor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using pEventBus;

public class DraggableHbar : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public GameObject parentObject;
    public GameObject colorTargetObject;
    
    public enum Direction
    {
        Horizontal,
        Vertical,
        Both
    }
    public Direction direction = Direction.Both;

    public float threshold = 0.8f;

    void Start()
    {
        Debug.Log("Start!!!");
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        RectTransform parentRect = parentObject.transform as RectTransform;
        Vector2 localPos = parentObject.transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
        Vector2 tempPos = new Vector2(localPos.x, localPos.y);

        // Clamps are symmetric around the local origin: width 200 with threshold 0.8 allows x from
        // -80 to 80, and a coordinate of exactly 0 is kept.
        if (localPos.x > 0)
        {
            tempPos.x = System.Math.Min(localPos.x, parentRect.GetWidth() * 0.5f * threshold);
        }
        else if (localPos.x < 0)
        {
            tempPos.x = System.Math.Max(localPos.x, parentRect.GetWidth() * -0.5f * threshold);
        }

        if (localPos.y > 0)
        {
            tempPos.y = System.Math.Min(localPos.y, parentRect.GetHeight() * 0.5f * threshold);
        }
        else if (localPos.y < 0)
        {
            tempPos.y = System.Math.Max(localPos.y, parentRect.GetHeight() * -0.5f * threshold);
        }

        if (direction == Direction.Both)
        {
            transform.position = parentObject.transform.TransformPoint(tempPos);

        }
        else if (direction == Direction.Horizontal)
        {
            // Single-axis modes keep the thumb's other world coordinate and take only one axis
            // from the clamped point.
            var pos = transform.position;
            pos.x = parentObject.transform.TransformPoint(tempPos).x;
            transform.position = pos;
        }
        else if (direction == Direction.Vertical)
        {
            var pos = transform.position;
            pos.y = parentObject.transform.TransformPoint(tempPos).y;
            transform.position = pos;
        }
        
        // The colour is sampled at the clamped local point even when direction ignores one of its
        // axes.
        AppContext.pickerHBarColor = getColorByPos(tempPos);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
    
    public Color32 getColorByPos(Vector2 pos)
    {
        // In Vertical mode the sample column is fixed at half the target's width. Shifting y by
        // half the height turns a centred y into a row counted from the bottom: height 600 maps
        // -300 to row 0 and 300 to row 600.
        if (direction == Direction.Vertical)
        {
            // center
            pos.x = ((RectTransform) colorTargetObject.transform).GetWidth() / 2;
            // top
            pos.y += ((RectTransform) colorTargetObject.transform).GetHeight() / 2;
        }
        
        Debug.Log("pos: " + pos);

        var image = colorTargetObject.GetComponent<Image>();
        // Reads the sprite's texture directly, so that texture must be readable. Coordinates are
        // cast to int, which truncates toward zero.
        var col = image.sprite.texture.GetPixel((int)pos.x, (int)pos.y);
        
        Debug.Log("col: " + col);
        return col;
    }
}
