/*
 * Shows the start screen with the level number and keeps the level paused until the player first
 * touches the joystick. At Start it subscribes to OnMoveStart of the HandlePanel found under
 * Canvas. That first touch resumes the level, fades this panel out and reports either a level
 * start or, for an endless run with zero score, an endless start. isShow makes the handler act
 * only once, and OnDestroy removes the subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomePanel : EffectWidget
{
    public ED_Void Event_OnClickContinue;
    public ED_Void Event_OnClickNoAds;

    private bool isShow;

    HandlePanel handelPanel;

    protected override void SuperOnAwake()
    {
        isShow = false;
        CandyUtils.AutoSetLabel(gameObject);

        GameObject endLessGO = CandyUtils.FindGameObject(gameObject, "@UI:EndLess");
        GameObject endlessScoreGO = CandyUtils.FindGameObject(gameObject, "ScoreNum");
        var levelText = CandyUtils.FindGameObject(gameObject, "LevelNum").GetComponent<Text>();
        endLessGO.SetActive(false);

        levelText.gameObject.SetActive(true);
    }

    protected override void SuperOnStart()
    {
        isShow = true;

        var handlePanelGO = CandyUtils.FindGameObject("Canvas", "HandlePanel");
        if (handlePanelGO)
        {
            handelPanel = handlePanelGO.GetComponent<HandlePanel>();
            handelPanel.OnMoveStart += OnContinueClick;
        }

        CandyUtils.FindGameObject(gameObject, "LevelNum").GetComponent<Text>().text = StringTemplate.Tem("ui:level").text
            + Singleton<LevelManager>.Instance.GetShowLevel();

        Singleton<LevelManager>.Instance.LevelPause();
    }

    void OnContinueClick()
    {
        if (isShow)
        {
            Singleton<LevelManager>.Instance.LevelResume();

            FadeOutAndDestroy();
            // Clearing isShow makes later joystick presses skip this handler while the fade-out is
            // still running.
            isShow = false;

            Singleton<LevelManager>.Instance.mLevelState = LevelManager.LevelState.Normal;

            if (!Singleton<LevelManager>.Instance.IsEndlessMode())
            {
                GameApplication.Instance.UnityAnalyticsCustom("levelstart", new Dictionary<string, object>
                {
                    { "level", Singleton<LevelManager>.Instance.GetCurrentLevel() },
                    { "realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel()) },
                    { "levelType", Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B" },
                    { "type", "home" }
                });
            }
            else if(Singleton<LevelManager>.Instance.GetEndlessScore() == 0)
            {
                Singleton<LevelManager>.Instance.totalEndlessTime = Time.realtimeSinceStartup;

                GameApplication.Instance.UnityAnalyticsCustom("endlessstart", new Dictionary<string, object>
                {
                    { "type", "home" },
                    { "realLevel", Singleton<LevelManager>.Instance.GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel()) }
                });
            }

            SampleSound2D.PlayEffect("Button2");
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped while LevelManager reports that the application is quitting.
        if (!Singleton<LevelManager>.applicationIsQuitting)
        {
            if (handelPanel)
                handelPanel.OnMoveStart -= OnContinueClick;
        }
    }
}
