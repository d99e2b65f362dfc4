// Stand-in for UnityEngine.EventSystems (Unity UI): handler interfaces and pointer data; the host sends the events.
namespace UnityEngine.EventSystems;

public interface IEventSystemHandler { }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

public abstract partial class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive() { return isActiveAndEnabled; }
}

public partial class EventSystem : UIBehaviour
{
    public static EventSystem current { get; set; }
}

public partial class PointerEventData
{
    public PointerEventData(EventSystem eventSystem) { }

    public Vector2 position { get; set; }
    public Vector2 delta { get; set; }
    public Vector2 pressPosition { get; set; }
    public GameObject pointerEnter { get; set; }
    public GameObject pointerPress { get; set; }
}
