/*
 * Sizes a Cinemachine virtual camera's field of view to the screen shape and to each level's size.
 * Awake derives a base FOV from the screen aspect and stores it in saveFov, so Awake must run
 * before SetFovWithLevelWidth, which scales that base per level. FovScale widens whatever FOV is
 * current.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;

public class CameraFOV : MonoBehaviour
{
	private CinemachineVirtualCamera virtualCamera;
	private static bool isFirstIn = true;
	private float saveFov = 1f;

	void Awake()
	{
		int targetHeight = 768;
		int targetWidth = 1024;
 
		int adaptFovHeight;
 
		// Example: at 1080x1920, 1920/1080 = 1.78 > 1.33, so adaptFovHeight = round(768 / 1080 *
		// 1920) = 1365, the ratio is 1.33 and the FOV is 40 * 1.33 ≈ 53.3. Aspects at or below
		// 1.33 keep ratio 1 and FOV 40.
		if (System.Convert.ToSingle(Screen.height) / Screen.width > System.Convert.ToSingle(targetWidth) / targetHeight)
		{
			adaptFovHeight = Mathf.RoundToInt(System.Convert.ToSingle(targetHeight) / Screen.width * Screen.height);
		}
		else
		{
			adaptFovHeight = targetWidth;
		}
		virtualCamera = GetComponent<CinemachineVirtualCamera>();
		virtualCamera.m_Lens.FieldOfView = 40;
		
		float adaptRatio = adaptFovHeight * 1.0f / targetWidth;
 
		virtualCamera.m_Lens.FieldOfView = virtualCamera.m_Lens.FieldOfView * adaptRatio;
		saveFov = virtualCamera.m_Lens.FieldOfView;
	}

	public void SetFovWithLevelWidth(int width, int height)
	{
		// Sizes below 13 are clamped to 13. For example, saveFov 40, width 21 and height 20 give
		// 40 and 26.7, and the larger value, 40, wins.
		float widthFov = saveFov * Mathf.Max(width, 13) / 21f;
		float heightFov = saveFov * Mathf.Max(height, 13) / 30f;
		
		float targetFov = Mathf.Max(widthFov, heightFov);
		
		
		// isFirstIn is static, so only the first call across all instances snaps the FOV; every
		// later call tweens over 0.5 s.
		if (!isFirstIn)
		{
			DOTween.To(() => virtualCamera.m_Lens.FieldOfView, x => virtualCamera.m_Lens.FieldOfView = x, targetFov, 0.5f);
		}
		else
		{
			isFirstIn = false;
			virtualCamera.m_Lens.FieldOfView = targetFov;
		}
	}

	public void FovScale()
	{
		// The scale starts from the current FOV, which may be mid-tween, so repeated calls
		// compound by 1.2 each time.
		float targetFov = virtualCamera.m_Lens.FieldOfView * 1.2f;
		DOTween.To(() => virtualCamera.m_Lens.FieldOfView, x => virtualCamera.m_Lens.FieldOfView = x, targetFov, 0.5f);
	}
}
