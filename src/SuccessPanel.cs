/*
 * A level-complete popup that pauses the level while it is shown and resumes it on the player's
 * next move. On start it subscribes to the HandlePanel's move-start event, fills the level label
 * and hides the endless marker. The first move then resumes the level, fades the panel out, plays
 * a click sound, and logs a level-start or endless-start event. OnDestroy removes the subscription
 * unless the application is quitting.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 过关弹窗
/// </summary>
public class SuccessPanel : EffectWidget
{
	public ED_Void Event_OnClickContinue;
	public ED_Void Event_OnClickNoAds;

	/// <summary>
	/// False until SuperOnStart, and false again after the first continue, so later move-start
	/// events do nothing.
	/// </summary>
	private bool isShow;
	private HandlePanel handelPanel;

	protected override void SuperOnAwake()
	{
		isShow = false;
		CandyUtils.AutoSetLabel(gameObject);

	}
	
	protected override void SuperOnStart()
	{
		isShow = true;
		
		GameObject handlePanelGO = CandyUtils.FindGameObject("Canvas", "HandlePanel");
		if (handlePanelGO)
		{
			handelPanel = handlePanelGO.GetComponent<HandlePanel>();
			handelPanel.OnMoveStart += OnContinueClick;
		}
		
		Text levelText = CandyUtils.FindGameObject(gameObject, "LevelNum").GetComponent<Text>();
		levelText.text = StringTemplate.Tem("ui:level").text + LevelManager.Instance.GetShowLevel();
		
		GameObject endless = CandyUtils.FindGameObject(gameObject, "@UI:EndLess");
		endless.SetActive(false);

		levelText.gameObject.SetActive(true);
		
		// Paused here; OnContinueClick resumes it.
		Singleton<LevelManager>.Instance.LevelPause();
	}
	
	private void OnContinueClick()
	{
		if (isShow)
		{
			Singleton<LevelManager>.Instance.LevelResume();
			// isShow is cleared right after, so a second move during the 0.3 s fade does nothing.
			FadeOutAndDestroy(null, 0.3f, Ease.Linear);
            isShow = false;
			SampleSound2D.PlayEffect("Button1");
			// Normal levels always log levelstart; endless runs log only at their start.
			if (!Singleton<LevelManager>.Instance.IsEndlessMode())
			{
				GameApplication.Instance.UnityAnalyticsCustom("levelstart",
					new Dictionary<string, object>
					{
						{"level", Singleton<LevelManager>.Instance.GetCurrentLevel()},
						{"realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel())},
						{"levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B"},
						{"type", "next"}
					});
			}
			else
			{
				// In endless mode only a score of 0 counts as a fresh run: the start time is
				// stored in totalEndlessTime and an endless-start event is logged.
				if (Singleton<LevelManager>.Instance.GetEndlessScore() == 0)
				{
					Singleton<LevelManager>.Instance.totalEndlessTime = Time.realtimeSinceStartup;
					GameApplication.Instance.UnityAnalyticsCustom("endlessstart",
						new Dictionary<string, object>
						{
							{"type", "next"},
							{"realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel())}
						});
				}
			}
		}
	}

	void OnDestroy()
	{
		if (LevelManager.applicationIsQuitting)
		{
			return;
		}
		// Removes the handler added in SuperOnStart, so HandlePanel no longer calls into this
		// destroyed panel.
		if (handelPanel)
		{	
			handelPanel.OnMoveStart -= OnContinueClick;
		}
	}
}
