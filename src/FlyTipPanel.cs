using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message that floats up from the middle of the screen and then removes itself; the
/// prefab holds a Text child named "Text".
/// </summary>
public class FlyTipPanel : EffectWidget
{
    public float flyDistance = 200f;
    public float flyDuration = 1.5f;

    private Text mText;

    protected override void SuperOnAwake()
    {
        mText = CandyUtils.FindComponent<Text>(gameObject, "Text");
    }

    protected override void SuperOnStart()
    {
        RectTransform rect = transform as RectTransform;
        rect.DOAnchorPosY(rect.anchoredPosition.y + flyDistance, flyDuration).OnComplete(DirectDestroy);
    }

    public void SetText(string text)
    {
        if (mText != null)
            mText.text = text;
    }
}
