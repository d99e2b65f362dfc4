/*
 * Shows the level-failed panel and turns its buttons into level actions: reviving after a rewarded
 * ad, retrying, skipping and dismissing. Awake wires the Reborn, Retry and Nothanks buttons only
 * when each one is found, while the Skip object is looked up unconditionally and shown only when
 * LevelManager allows skipping. Start pauses the level, and only a finished reborn ad resumes it
 * here; retry leaves resuming to whoever handles Event_OnRetryClick. Each ad and skip outcome is
 * reported to analytics with the current level, its real level and the A or B level type.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FailPanel : EffectWidget
{
    /// <summary>
    /// Raised after a finished reborn ad, once the panel has started fading out and before the
    /// level is resumed.
    /// </summary>
    public ED_Void Event_OnRebornContinue;
    /// <summary>
    /// Raised after the panel starts fading out; this class leaves the level paused.
    /// </summary>
    public ED_Void Event_OnRetryClick;

    protected override void SuperOnAwake()
    {
        Button rebornButton = CandyUtils.FindComponent<Button>(gameObject, "Reborn");
        Button retryButton = CandyUtils.FindComponent<Button>(gameObject, "Retry");
        Button noThanksButton = CandyUtils.FindComponent<Button>(gameObject, "Nothanks");

        if (rebornButton)
        {
            rebornButton.onClick.AddListener(OnRebornClick);
            rebornButton.gameObject.AddComponent<CustomButton>();
        }

        if (retryButton)
        {
            retryButton.onClick.AddListener(OnRetryClick);
            retryButton.gameObject.AddComponent<CustomButton>();
        }

        if (noThanksButton)
        {
            noThanksButton.onClick.AddListener(OnNoThanksClick);
            noThanksButton.gameObject.AddComponent<CustomButton>();
        }

        CandyUtils.AutoSetLabel(gameObject);
        var levelText = CandyUtils.FindGameObject(gameObject, "LevelNum").GetComponent<Text>();
        levelText.text = StringTemplate.Tem("ui:level").text + Singleton<LevelManager>.Instance.GetShowLevel();

        GameObject endlessScoreGO = CandyUtils.FindGameObject(gameObject, "ScoreNum");

        // The endless-mode widgets are hidden and the level number is shown, so the panel presents
        // the normal level layout.
        GameObject endLessGO = CandyUtils.FindGameObject(gameObject, "@UI:EndLess");
        endLessGO.SetActive(false);

        levelText.gameObject.SetActive(true);

        GameObject go_Skip = CandyUtils.FindGameObject(gameObject, "Skip");
        // Visibility follows LevelManager.CheckShowSkip at wake time, but the click listener is
        // attached either way.
        if (Singleton<LevelManager>.Instance.CheckShowSkip())
            go_Skip.SetActive(true);
        else
            go_Skip.SetActive(false);

        go_Skip.AddComponent<CustomButton>();
        go_Skip.GetComponent<Button>().onClick.AddListener(OnSkipClick);
    }

    protected override void SuperOnStart()
    {
        // The level label is assigned again at Start, and the level is paused for as long as the
        // panel is up.
        CandyUtils.FindGameObject(gameObject, "LevelNum").GetComponent<Text>().text = StringTemplate.Tem("ui:level").text 
            + Singleton<LevelManager>.Instance.GetShowLevel();

        Singleton<LevelManager>.Instance.LevelPause();
    }

    private void OnRebornClick()
    {
        if (GameApplication.Instance.IsIncentivizedAdAvailable())
        {
            // The callback flag tells whether the ad was watched to the end. A cancelled ad only
            // logs a fail with reason cancel and leaves the panel open, so the player can choose
            // again.
            GameApplication.Instance.ShowIncentivizedAd(delegate (bool isFinish)
            {
                if (isFinish)
                {
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
                    {
                        { "level", Singleton<LevelManager>.Instance.GetCurrentLevel() },
                        { "realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel()) },
                        { "levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B" },
                        { "type", "reborn" },
                        { "action", "finish" }
                    });

                    // The order matters to listeners: the panel fades out first, then the continue
                    // event fires, and only after that does the level resume.
                    FadeOutAndDestroy();
                    Event_OnRebornContinue?.Invoke();

                    Singleton<LevelManager>.Instance.LevelResume();
                    
                }
                else
                {
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
                    {
                        { "level", Singleton<LevelManager>.Instance.GetCurrentLevel() },
                        { "realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel()) },
                        { "levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B" },
                        { "type", "reborn" },
                        { "action", "fail" },
                        { "reason", "cancel" }
                    });
                }
            });
        }
        else
        {
            // No ad is ready, so the attempt is logged with reason notready. A floating tip with
            // the localized no-ad text is then created under the Canvas object, passing 0.9 and
            // the InOutSine ease to PanelManager.Create.
            GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
            {
                { "level", Singleton<LevelManager>.Instance.GetCurrentLevel() },
                { "realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel()) },
                { "levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B" },
                { "type", "reborn" },
                { "action", "fail" },
                { "reason", "notready" }
            });

            PanelManager.Create<FlyTipPanel>("UI/Prefabs/FlyTextUI", GameObject.Find("Canvas"), delegate (FlyTipPanel panel)
            {
                panel.SetText(StringTemplate.Tem("tips:noad").text);
            }, PanelManager.CloseType.None, 0.9f, Ease.InOutSine);
        }
    }

    private void OnRetryClick()
    {
        FadeOutAndDestroy();
        Event_OnRetryClick?.Invoke();
    }

    private void OnNoThanksClick()
    {
        // CanClick is keyed by this handler's name to throttle repeated taps. An accepted tap only
        // plays the Fail1Panel@Idle animator state and does not close the panel.
        if (CandyUtils.CanClick("OnNoThanksClick"))
        {
            gameObject.GetComponent<Animator>().Play("Fail1Panel@Idle");
        }
    }

    private void OnSkipClick()
    {
        // A skip is logged as a finished rewarded video of type skip before
        // LevelManager.Skip(false) runs; the panel itself is not destroyed here.
        GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
        {
            { "level", Singleton<LevelManager>.Instance.GetCurrentLevel() },
            { "realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel()) },
            { "levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B" },
            { "type", "skip" },
            { "action", "finish" }
        });

        Singleton<LevelManager>.Instance.Skip(false);
    }
}
