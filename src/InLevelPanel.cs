/*
 * Drives the in-level HUD. On start it fills the level label, hides the endless marker, and either
 * shows the Skip button at once or polls LevelManager every second, after a 20 s delay, until Skip
 * is allowed. A Skip click logs an analytics event and skips the level. When the level ends,
 * ShowFinishContinue swaps Skip for a tap-to-finish prompt and hooks the HandlePanel's move-start
 * event, so the player's next move plays the exit animation and finishes the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 游戏界面
/// </summary>
public class InLevelPanel : EffectWidget
{
	private Animator mAnimator;
	private HandlePanel handelPanel;
	protected override void SuperOnAwake()
	{
		CandyUtils.AutoSetLabel(gameObject);
		mAnimator = gameObject.GetComponent<Animator>();
		
		
	}

	protected override void SuperOnStart()
	{
		Text levelText = CandyUtils.FindGameObject(gameObject, "LevelNum").GetComponent<Text>();
		levelText.text = StringTemplate.Tem("ui:level").text + LevelManager.Instance.GetShowLevel();
		
		CandyUtils.FindGameObject(gameObject, "ScoreNum");
		
		GameObject endless = CandyUtils.FindGameObject(gameObject, "@UI:EndLess");
		endless.SetActive(false);

		levelText.gameObject.SetActive(true);		
		
		GameObject go = CandyUtils.FindGameObject(gameObject, "Skip");
		
		if (Singleton<LevelManager>.Instance.CheckShowSkipInLevel())
		{
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
			// The polling is stopped by CheckSkipByTime itself or by ShowFinishContinue; the
			// string must match the method name.
			InvokeRepeating("CheckSkipByTime", 20f, 1f);
		}
		
		go.AddComponent<CustomButton>();
		go.GetComponent<Button>().onClick.AddListener(OnSkipClick);
	}
	
	

	private void OnSkipClick()
	{
		GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
		{
			{"level", Singleton<LevelManager>.Instance.GetCurrentLevel()},
			{"realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel())},
			{"levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B"},
			{"type", "skip"},
			{"action", "finish"}
		});
		Singleton<LevelManager>.Instance.Skip(true);
	}

	private void CheckSkipByTime()
	{
		// Once the level is won, polling stops without ever showing Skip.
		if (Singleton<LevelManager>.Instance.isSuccess)
		{
			CancelInvoke("CheckSkipByTime");
			return;
		}

		if (Singleton<LevelManager>.Instance.CheckShowSkipByTime())
		{
			CandyUtils.FindGameObject(gameObject, "Skip").SetActive(true);
			CancelInvoke("CheckSkipByTime");
		}
	}

	public void ShowFinishContinue()
	{
		mAnimator.Play("InLevelPanel@SuccessIn");
		
		CandyUtils.FindGameObject(gameObject, "Skip").SetActive(false);
		CancelInvoke("CheckSkipByTime");
		CandyUtils.FindGameObject(gameObject, "@ui:TapToFinish").SetActive(true);
		
		GameObject handlePanelGO = CandyUtils.FindGameObject("Canvas", "HandlePanel");
		if (handlePanelGO)
		{
			handelPanel = handlePanelGO.GetComponent<HandlePanel>();
			// The handler is subscribed before the panel's touch is cancelled and the panel is
			// hidden; OnContinueClick removes this subscription.
			handelPanel.OnMoveStart += OnContinueClick;
			handelPanel.CancelTouch();
			handelPanel.Hide();
		}
	}

	private void OnContinueClick()
	{
		if (CandyUtils.CanClick("continue", 0.5f))
		{
			mAnimator.Play("InLevelPanel@SuccessOut");
			LevelManager.Instance.LevelFinishOut();
		}

		// Unsubscribes whether or not the 0.5 s click gate passed, so each ShowFinishContinue lets
		// at most one move-start finish the level.
		if (handelPanel)
		{
			handelPanel.OnMoveStart -= OnContinueClick;
		}
	}
}
