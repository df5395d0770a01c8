// Stand-in for the ScrollSnap UI extension: a paged horizontal scroll view whose content (its first child)
// holds one page a child. MoveToIndex shows a page; a drag that ends snaps to the nearest page and raises
// onRelease with its index.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public UnityEvent<int> onRelease = new UnityEvent<int>();

    public int CurrentIndex { get; private set; }

    private Vector2 _dragStart;

    public void MoveToIndex(int index)
    {
        CurrentIndex = index;
        float page = PageWidth();
        if (page > 0)
        {
            Transform content = transform.GetChild(0);
            Vector3 position = content.localPosition;
            content.localPosition = new Vector3(-index * page, position.y, position.z);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragStart = eventData.position;
    }

    /// <summary>
    /// The content is where it was plus the drag's horizontal distance; the page nearest to that is kept.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        int index = CurrentIndex;
        float page = PageWidth();
        if (page > 0)
        {
            Transform content = transform.GetChild(0);
            float x = content.localPosition.x + eventData.position.x - _dragStart.x;
            index = Mathf.Clamp(Mathf.RoundToInt(-x / page), 0, content.childCount - 1);
        }
        MoveToIndex(index);
        onRelease.Invoke(index);
    }

    /// <summary>
    /// The content's width shared by its pages, or 0 when there is no content or no page yet.
    /// </summary>
    private float PageWidth()
    {
        if (transform.childCount == 0)
        {
            return 0f;
        }
        RectTransform content = transform.GetChild(0) as RectTransform;
        if (content == null || content.childCount == 0)
        {
            return 0f;
        }
        return content.sizeDelta.x / content.childCount;
    }
}
