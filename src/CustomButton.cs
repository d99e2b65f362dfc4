/*
 * Turns pointer events into a button that fades its CanvasGroup to 0.3 alpha while pressed and
 * back to 1 when released. mTouched decides whether a release counts as a click. Dragging off the
 * button cancels the press, and dragging back re-arms it.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public Action onClick;
    public bool NeedClickUpSound;

    protected virtual void Start() {
        // Adds a CanvasGroup if there is none, because every fade drives its alpha.
        mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (!mCanvasGroup) {
            mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// On first enable this runs before Start, while mTouched is still false, so the unset
    /// mCanvasGroup is never touched. Later, it clears a press left over from the last time the
    /// object was disabled.
    /// </summary>
    private void OnEnable() {
        Untouch();
    }

    private void Touch() {
        if (!mTouched) {
            // Stops any running fade tagged with this CanvasGroup so that two tweens never fight.
            // SetUpdate(true) keeps the fade running while timeScale is zero.
            DOTween.Kill(mCanvasGroup);
            DOTween.To(() => {
                return mCanvasGroup.alpha;
            }, a => {
                mCanvasGroup.alpha = a;
            }, 0.3f, 0.1f).SetUpdate(true).SetEase(Ease.Linear).SetId(mCanvasGroup);
            // The haptic pulse and the sound only fire on a change from untouched to touched.
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
            mTouched = true;
            SampleSound2D.PlayEffect("Button1");
        }
    }

    private void Untouch() {
        if (mTouched) {
            DOTween.Kill(mCanvasGroup);
            DOTween.To(() => {
                return mCanvasGroup.alpha;
            }, a => {
                mCanvasGroup.alpha = a;
            }, 1, 0.1f).SetUpdate(true).SetEase(Ease.Linear).SetId(mCanvasGroup);
            mTouched = false;
        }
    }

    /// <summary>
    /// Walks up from the object under the pointer to the root. It returns true only if the pressed
    /// object is found, meaning the pointer is over the button or one of its children.
    /// </summary>
    private bool IsInButton(PointerEventData eventData) {
        var obj = eventData.pointerEnter;
        while (obj) {
            if (obj == eventData.pointerPress) {
                return true;
            }
            if (obj.transform.parent) {
                obj = obj.transform.parent.gameObject;
            } else {
                return false;
            }
        }
        return false;
    }

    public void OnBeginDrag(PointerEventData eventData) {

    }

    /// <summary>
    /// Moving back in calls Touch again, which replays the sound and the haptic pulse.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
        if (IsInButton(eventData)) {
            Touch();
        } else {
            Untouch();
        }
    }

    public void OnEndDrag(PointerEventData eventData) {

    }

    public void OnPointerDown(PointerEventData eventData) {
        Touch();
    }

    public void OnPointerUp(PointerEventData eventData) {
        // A release counts as a click only if the pointer was still over the button.
        if (mTouched) {
            if (onClick != null) {
                onClick();
            }
            if (NeedClickUpSound) {
                SampleSound2D.PlayEffect("Button1");
            }
        }
        Untouch();
    }

    private bool mTouched;
    private CanvasGroup mCanvasGroup;
}
