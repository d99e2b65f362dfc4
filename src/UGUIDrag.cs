using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reports pointer down, drag and drag end on its rect, with the pointer in the parent's
/// anchoredPosition space; while dragging the rect follows the pointer.
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
{
    public ED_2Param<RectTransform, Vector2> Event_PointerDown;
    public ED_2Param<RectTransform, Vector2> Event_Draging;
    public ED_2Param<RectTransform, Vector2> Event_DragEnd;

    private RectTransform mRect;

    private RectTransform Rect
    {
        get
        {
            if (mRect == null)
                mRect = transform as RectTransform;
            return mRect;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Event_PointerDown?.Invoke(Rect, ToParentPoint(eventData.position));
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 point = ToParentPoint(eventData.position);
        Rect.anchoredPosition = point;
        Event_Draging?.Invoke(Rect, point);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Event_DragEnd?.Invoke(Rect, ToParentPoint(eventData.position));
    }

    /// <summary>
    /// Screen pixels (origin bottom-left) to the parent's space, for a root canvas centred on the
    /// screen and stretched over it, with centre-anchored, centre-pivoted, unscaled rects between:
    /// canvas point = (screen - screen/2) * canvasSize/screenSize, minus each ancestor's local
    /// position from the parent up to the canvas.
    /// </summary>
    private Vector2 ToParentPoint(Vector2 screen)
    {
        Transform canvas = transform.root;
        Vector2 size = canvas is RectTransform ? ((RectTransform)canvas).sizeDelta : Vector2.zero;
        float sx = size.x > 0 && Screen.width > 0 ? size.x / Screen.width : 1f;
        float sy = size.y > 0 && Screen.height > 0 ? size.y / Screen.height : 1f;
        Vector2 point = new Vector2((screen.x - Screen.width * 0.5f) * sx, (screen.y - Screen.height * 0.5f) * sy);
        for (Transform t = transform.parent; t != null && t != canvas; t = t.parent)
        {
            Vector3 local = t.localPosition;
            point = new Vector2(point.x - local.x, point.y - local.y);
        }
        return point;
    }
}
