/*
 * Base for UI panels that animate themselves onto and off the canvas with DOTween. They can slide
 * in from one canvas height above or below, fade their own CanvasGroup, or fade a shared
 * full-screen cut screen. Awake caches the canvas, the widget's CanvasGroup and the cut screen
 * before calling the subclass hook, and every transition method depends on those cached
 * references. Entry transitions block raycasts until the tween completes, then pass the widget,
 * cast to the caller's type, to the callback. Exit transitions block raycasts and destroy the
 * GameObject after the callback.
 */
using UnityEngine;
using DG.Tweening;

public abstract class EffectWidget : MonoBehaviour
{
	/// <summary>
	/// The height of this rect is the slide distance; it is looked up by the object name Canvas in
	/// the scene.
	/// </summary>
	RectTransform mCanvasRect;
	CanvasGroup mCanvasGroup;
	CanvasGroup mCutScreen;

	/// <summary>
	/// Caching happens before SuperOnAwake, so subclasses can already call the transition methods
	/// from their hook.
	/// </summary>
	void Awake()
	{
		mCanvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
		mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
		mCutScreen = MTUtils.FindComponent<CanvasGroup>(mCanvasRect.gameObject, "CutScreen");
		// Adds a CanvasGroup when none exists, since raycast blocking, the fades and the tween IDs
		// all use it.
		if (mCanvasGroup == null)
		{
			mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
		gameObject.transform.localPosition = new Vector2(0, 0);

		SuperOnAwake();
	}

	void Start()
	{
		SuperOnStart();
	}

	protected abstract void SuperOnAwake();
	protected abstract void SuperOnStart();

	/// <summary>
	/// Puts the widget a whole canvas height off center: with a height of 1920, 1 gives y = 1920
	/// (above), -1 gives y = -1920 (below), and 0 centers it.
	/// </summary>
	public void PlaceToSide(int StartPos = 0) // -1 ,0, 1
	{
		gameObject.transform.localPosition = new Vector2(0, StartPos * mCanvasRect.sizeDelta.y);
	}

	public void SetBlocksRaycasts(bool isOpen)
	{
		mCanvasGroup.blocksRaycasts = isOpen;
	}

	public void MoveInForUp<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget
	{
		PlaceToSide(1);
		SetBlocksRaycasts(false);

		// Tweens are tagged with mCanvasGroup as ID, so killing that ID stops a transition still
		// running on this widget before the next one starts.
		DOTween.Kill(mCanvasGroup);
		gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).
			SetEase(ease).
			OnComplete(() =>
			{
				SetBlocksRaycasts(true);

				if (callback != null)
					callback(this as T);
			})
			.SetId(mCanvasGroup)
			.SetDelay(delay);
	}

	public void FadeIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget
	{
		SetBlocksRaycasts(false);
		mCanvasGroup.alpha = 0;

		DOTween.Kill(mCanvasGroup);
		// SetUpdate(true) makes this fade run independently of Time.timeScale, unlike the slide
		// transitions.
		DOTween.To(() => mCanvasGroup.alpha, a => mCanvasGroup.alpha = a, 1f, duration)
			.SetEase(ease)
			.SetUpdate(true)
			.SetId(mCanvasGroup)
			.SetDelay(delay)
			.OnComplete(() =>
		   {
			   SetBlocksRaycasts(true);
			   
			   if (callback != null)
					callback(this as T);
		   });
	}

	public void MoveInForDown<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget
	{
		PlaceToSide(-1);
		SetBlocksRaycasts(false);

		DOTween.Kill(mCanvasGroup);
		gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).
			SetEase(ease).
			OnComplete(() =>
			{
				SetBlocksRaycasts(true);
				if (callback != null)
					callback(this as T);
			})
			.SetId(mCanvasGroup)
			.SetDelay(delay);
	}

	public void MoveOutToUpAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0)
	{
		SetBlocksRaycasts(false);

		DOTween.Kill(mCanvasGroup);
		// Keeps the current x and slides to one canvas height above; the callback runs before the
		// object is destroyed.
		gameObject.transform.DOLocalMove(new Vector2(gameObject.transform.localPosition.x, mCanvasRect.sizeDelta.y), duration).
			SetEase(ease).
			OnComplete(() =>
			{
				if (callback != null)
					callback();
				Destroy(gameObject);
			})
			.SetId(mCanvasGroup)
			.SetDelay(delay);
	}

	public void MoveOutToDownAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0)
	{
		SetBlocksRaycasts(false);

		DOTween.Kill(mCanvasGroup);
		gameObject.transform.DOLocalMove(new Vector2(gameObject.transform.localPosition.x, -mCanvasRect.sizeDelta.y), duration).
			SetEase(ease).
			OnComplete(() =>
			{
				if (callback != null)
					callback();
				Destroy(gameObject);
			})
			.SetId(mCanvasGroup)
			.SetDelay(delay);
	}

	public void DirectDestroy()
	{
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
	}

	public void FadeOutAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear)
	{
		SetBlocksRaycasts(false);
		mCanvasGroup.alpha = 1;

		DOTween.Kill(mCanvasGroup);
		DOTween.To(() => mCanvasGroup.alpha, a => mCanvasGroup.alpha = a, 0f, duration)
			.SetEase(ease)
			.SetId(mCanvasGroup)
			.OnComplete(() =>
			{
				if (callback != null)
					callback();
				
				if (gameObject != null)
				{
					Destroy(gameObject);
				}
				mCanvasGroup.gameObject.SetActive(true);
			});
	}

	public void BlankCutScreenDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear, float delay = 0)
	{
		SetBlocksRaycasts(false);
		mCutScreen.alpha = 0;
		mCutScreen.gameObject.SetActive(true);

		// Cut-screen tweens use the GameObject as ID rather than mCanvasGroup, so they stay
		// separate from the slide and fade transitions.
		DOTween.Kill(gameObject);
		// Leaves the cut screen opaque and active after the widget is destroyed.
		DOTween.To(() => mCutScreen.alpha, a => mCutScreen.alpha = a, 1f, duration)
			.SetEase(ease)
			.SetId(gameObject)
			.SetDelay(delay)
			.OnComplete(() =>
			{
				if (callback != null)
					callback();

				if (gameObject != null)
				{
					Destroy(gameObject);
				}
			});
	}

	public void BlankCutScreenIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T :EffectWidget
	{
		SetBlocksRaycasts(false);

		// Starts fully opaque but does not activate the cut screen itself; it is deactivated only
		// once the fade reaches zero.
		mCutScreen.alpha = 1;

		DOTween.Kill(gameObject);
		DOTween.To(() => mCutScreen.alpha, a => mCutScreen.alpha = a, 0f, duration)
			.SetEase(ease)
			.SetId(gameObject)
			.SetDelay(delay)
			.OnComplete(() =>
			{
				mCutScreen.gameObject.SetActive(false);
				SetBlocksRaycasts(true);
			
				if (callback != null)
					callback(this as T);
			});
	}
}
