/*
 * Builds a drop-down settings menu at runtime. Awake creates one image button per entry in
 * m_buttonNameList, loads each sprite from btnSpritePath, wires each button to its handler, then
 * hooks up the settings button and a click-catching mask. Show and Hide tween the buttons down
 * into a column and back, fade the mask and rotate the settings button. Each kills the other's
 * tweens by DOTween id, so a toggle mid-animation takes over from the running tweens. The music,
 * sound and vibrate handlers flip a stored setting, swap the button sprite to match and log an
 * analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SettingUI : MonoBehaviour
{
	/// <summary>
	/// Each value's name becomes the created button's GameObject name, and the toggle handlers find
	/// their button by that name.
	/// </summary>
	public enum SettingBtnEnum
	{
		Rate,
		Music,
		Sound,
		Share,
		Restore,
		NoAds,
		Vibrate,
		GameCenter,
	};

	/// <summary>
	/// Folder under Resources; sprite file names are appended to it, for example btnSpritePath +
	/// "music_on".
	/// </summary>
	public string btnSpritePath = "GameTexture/home/setting/";

	/// <summary>
	/// Vertical spacing in the open menu: the i-th button (counting from 0) settles at y = -(i + 1)
	/// * offset.
	/// </summary>
	public float offset = 90f;
	public float openTime = 0.2f;

	public List<SettingBtnEnum> m_buttonNameList = new List<SettingBtnEnum>();

	/// <summary>
	/// Holds the buttons in list order; Show and Hide walk this list.
	/// </summary>
	private List<Image> mImageList = new List<Image>();

	GameObject mSettingGo;
	GameObject mSettingMaskGo;
	Image mSettingMaskImage;

	/// <summary>
	/// Alpha of about 0.04 that the mask fades to in Show.
	/// </summary>
	public float maskAlpha = 10f / 255;

	/// <summary>
	/// Set true at the start of Show but false only when Hide's mask fade completes, so a settings
	/// click during that fade calls Hide again.
	/// </summary>
	bool isSettingShow;

	private void Awake()
	{
		// The order here sets the order in mImageList, and so each button's slot in the menu.
		for (int i = 0; i < m_buttonNameList.Count; i++)
		{
			SettingBtnEnum btn = m_buttonNameList[i];
			AddButton(btn);
		}

		mSettingGo = CandyUtils.FindGameObject(gameObject, "settingBtn");
		mSettingGo.GetComponent<Button>().onClick.AddListener(OnSettingClick);
		mSettingGo.AddComponent<CustomButton>();
		

		mSettingMaskGo = CandyUtils.FindGameObject(gameObject, "settingMask");
		mSettingMaskGo.SetActive(false);
		mSettingMaskGo.GetComponent<Button>().onClick.AddListener(OnMaskClick);
		mSettingMaskImage = mSettingMaskGo.GetComponent<Image>();
		// Runs after all buttons are added, so the mask becomes the first of its siblings and is
		// drawn behind them.
		mSettingMaskImage.rectTransform.SetAsFirstSibling();
	}

	private void AddButton(SettingBtnEnum settingBtn)
	{
		GameObject go = new GameObject(settingBtn.ToString());
		Image image = go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		go.AddComponent<CustomButton>();
		go.transform.SetParent(gameObject.transform);
		// Every button starts at the menu origin at half scale; Show moves it into its slot.
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one * 0.5f;

		switch (settingBtn)
		{
			case SettingBtnEnum.Rate:
				image.sprite = Resources.Load<Sprite>(btnSpritePath + "rate");
				button.onClick.AddListener(OnRateClick);
				break;

			case SettingBtnEnum.Music:
				// The initial sprite follows the current mute state, so the button is correct
				// before any click.
				if (SampleSound2D.IsBackgroundMute)
				{
					image.sprite = Resources.Load<Sprite>(btnSpritePath + "music_off");
				}
				else
				{
					image.sprite = Resources.Load<Sprite>(btnSpritePath + "music_on");
				}
				button.onClick.AddListener(OnMusicClick);
				break;
			case SettingBtnEnum.Sound:
				if (SampleSound2D.IsSoundEffectMute)
				{
					image.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_off");
				}
				else
				{
					image.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_on");
				}
				button.onClick.AddListener(OnSoundClick);
				break;
			
			case SettingBtnEnum.Share:
				image.sprite = Resources.Load<Sprite>(btnSpritePath + "share");
				button.onClick.AddListener(OnShareClick);
				break;
			case SettingBtnEnum.Restore:
				image.sprite = Resources.Load<Sprite>(btnSpritePath + "restore");
				button.onClick.AddListener(OnRestoreClick);
				break;
			case SettingBtnEnum.NoAds:
				image.sprite = Resources.Load<Sprite>(btnSpritePath + "noads");
				button.onClick.AddListener(OnNoadsClick);
				break;
			case SettingBtnEnum.Vibrate:
				// A missing key reads as 1, so vibration counts as on until it is first turned
				// off.
				if (PlayerPrefs.GetInt("is_vibrate_on", defaultValue:1) == 1)
				{
					image.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_on");
				}
				else
				{
					image.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_off");
				}
				button.onClick.AddListener(OnVibrateClick);
				break;
			case SettingBtnEnum.GameCenter:
				image.sprite = Resources.Load<Sprite>(btnSpritePath + "gamecenter");
				button.onClick.AddListener(OnGameCenterClick);
				break;
			// Values without a case are never added to mImageList, so Show and Hide ignore them.
			default:
				return;
		}

		// Stays hidden until Show. SetAsFirstSibling puts each newer button before the earlier
		// ones in sibling order, so it draws behind them.
		go.SetActive(false);
		
		image.rectTransform.SetAsFirstSibling();
		
		image.SetNativeSize();

		mImageList.Add(image);
	}

	private void OnSettingClick()
	{
		if (isSettingShow)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}

	private void OnMaskClick()
	{
		Hide();
	}

	private void Show()
	{
		// Stops a running hide, so its OnComplete callbacks cannot deactivate buttons or clear
		// isSettingShow after this Show.
		DOTween.Kill("Hide");

		isSettingShow = true;
		float temY = 0f;
		for (int i = 0; i < mImageList.Count; i++)
		{
			// Example with offset 90 and three buttons: y = -90, -180, -270.
			temY -= offset;
			mImageList[i].gameObject.SetActive(true);
			mImageList[i].rectTransform.DOAnchorPosY(temY, openTime).SetEase(Ease.OutBack).SetId("Show");
		}

		mSettingMaskGo.SetActive(true);
		// Starts the mask fully transparent before fading it to maskAlpha over 0.2 s.
		mSettingMaskImage.color = new Color(0, 0, 0, 0);
		DOTween.ToAlpha(() => mSettingMaskImage.color, x => mSettingMaskImage.color = x, maskAlpha, 0.2f).SetId("Show");;


		mSettingGo.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.2f).SetEase(Ease.OutBack).SetId("Show");
	}

	private void Hide()
	{
		DOTween.Kill("Show");
		for (int i = 0; i < mImageList.Count; i++)
		{
			GameObject go = mImageList[i].gameObject;
			// Each button is reactivated so its tween back to y = 0 is visible, and it deactivates
			// only when its own tween completes.
			go.SetActive(true);
			mImageList[i].rectTransform.DOAnchorPosY(0f, openTime).OnComplete(() => { go.SetActive(false); }).SetId("Hide");
		}

		mSettingGo.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f).SetId("Hide");;

		// Only this fade's completion, 0.2 s after Hide begins, hides the mask and clears
		// isSettingShow.
		DOTween.ToAlpha(() => mSettingMaskImage.color, x => mSettingMaskImage.color = x, 0, 0.2f)
			.OnComplete(() =>
			{
				mSettingMaskGo.SetActive(false);
				isSettingShow = false;
			}).SetId("Hide");
	}

	private void OnRateClick()
	{
		if (!CandyUtils.CanClick("rate", 0.5f))
		{
			return;
		}
		GameApplication.Instance.RateByUrl();
		GameApplication.Instance.UnityAnalyticsCustom("rate", new Dictionary<string, object>()
		{
			{"from", SceneManager.GetActiveScene().name}
		});
	}

	private void OnShareClick()
	{
		if (!CandyUtils.CanClick("share", 0.5f))
		{
			return;
		}
		
		// The snapshot is taken before the share call, which passes CandyUtils.s_lastCSTexture.
		CandyUtils.DoSnapshot();
		
		GameApplication.Instance.Share(StringTemplate.Tem("Share:Text1").text, CandyUtils.s_lastCSTexture);
		
		GameApplication.Instance.UnityAnalyticsCustom("share", new Dictionary<string, object>()
		{
			{"from", SceneManager.GetActiveScene().name}
		});
	}

	private void OnMusicClick()
	{
		Image image = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Music.ToString()).GetComponent<Image>();

		// Flips the static mute flag first; the sprite and the logged isopen value then follow the
		// new state.
		SampleSound2D.IsBackgroundMute = !SampleSound2D.IsBackgroundMute;
		if (SampleSound2D.IsBackgroundMute)
		{
			image.sprite = Resources.Load<Sprite>(btnSpritePath + "music_off");
			GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"type", SettingBtnEnum.Music.ToString()},
				{"isopen", false}
			});
		}
		else
		{
			image.sprite = Resources.Load<Sprite>(btnSpritePath + "music_on");
			
			GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"type", SettingBtnEnum.Music.ToString()},
				{"isopen", true}
			});
		}
	}

	private void OnSoundClick()
	{
		Image image = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Sound.ToString()).GetComponent<Image>();

		SampleSound2D.IsSoundEffectMute = !SampleSound2D.IsSoundEffectMute;
		if (SampleSound2D.IsSoundEffectMute)
		{
			image.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_off");
			GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"type", SettingBtnEnum.Sound.ToString()},
				{"isopen", false}
			});
		}
		else
		{
			image.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_on");
			
			GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"type", SettingBtnEnum.Sound.ToString()},
				{"isopen", true}
			});
		}
	}

	private void OnNoadsClick()
	{
	}

	private void OnRestoreClick()
	{
	}

	private void OnVibrateClick()
	{
		Image image = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Vibrate.ToString()).GetComponent<Image>();
		// Reads the stored flag, where a missing key means on, writes its opposite back, then
		// updates the sprite and analytics to match.
		if (PlayerPrefs.GetInt("is_vibrate_on", defaultValue:1) == 1)
		{
			PlayerPrefs.SetInt("is_vibrate_on", 0);
			image.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_off");
			GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"type", SettingBtnEnum.Vibrate.ToString()},
				{"isopen", false}
			});
		}
		else
		{
			PlayerPrefs.SetInt("is_vibrate_on", 1);
			image.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_on");
			
			GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"type", SettingBtnEnum.Vibrate.ToString()},
				{"isopen", true}
			});
		}
	}

	//打开GameCenter
	private void OnGameCenterClick()
	{
		GameApplication.Instance.ShowAchievements();

		GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>()
		{
			{"type", SettingBtnEnum.GameCenter.ToString()}
		});
	}
}
