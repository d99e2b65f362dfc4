// Stand-in for UnityEngine.UI (Unity UI): graphics and buttons keep their values; Button raises onClick on a click.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public abstract partial class Graphic : UIBehaviour
{
    public virtual Color color { get; set; } = new Color(1, 1, 1, 1);
    // Unity gives every Graphic a RectTransform; here the plain Transform is swapped on first use.
    public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
}

public partial class Image : Graphic
{
    public Sprite sprite { get; set; }

    // Sizes the rect to the sprite's texture when its size is known.
    public void SetNativeSize()
    {
        Texture2D tex = sprite != null ? sprite.texture : null;
        if (tex != null && tex.width > 0 && rectTransform != null)
            rectTransform.sizeDelta = new Vector2(tex.width, tex.height);
    }
}

public partial class Text : Graphic
{
    public virtual string text { get; set; } = "";
    public int fontSize { get; set; } = 14;
}

public partial class Button : UIBehaviour, IPointerClickHandler
{
    public partial class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

    // Unity's rule: a click on an active button invokes onClick.
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (IsActive())
            onClick.Invoke();
    }
}
