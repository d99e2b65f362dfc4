/*
 * Reports level-milestone achievements and the best endless score to Unity's Social API when
 * GameApplication reports that leaderboards are supported. Start begins authenticating the local
 * user, and later reports go out only once that has succeeded. A milestone is marked as sent only
 * after the platform confirms it, through a PlayerPrefs key made of IsSubmit plus the stage.
 * Failed reports are therefore retried on the next CheckAchievement.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameAchievement : Singleton<GameAchievement>
{
    private void Awake()
    {
    }

    void Start()
    {
        if (!GameApplication.Instance.leaderboardSupported)
        {
            return;
        }

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Success to authenticate");
            }
            else
            {
                Debug.Log("Failed to authenticate");
            }
        });
    }

    public void CheckAchievement()
    {
        if (!GameApplication.Instance.leaderboardSupported)
        {
            return;
        }

        // Each threshold is checked on its own, so reaching level 45 with nothing sent reports
        // both 20 and 40 in one call.
        int level = LevelManager.Instance.GetCurrentLevel();
        if (level >= 20 && PlayerPrefs.GetInt("IsSubmit20", 0) == 0)
        {
            SubmitFinishAchievement(20);
        }

        if (level >= 40 && PlayerPrefs.GetInt("IsSubmit40", 0) == 0)
        {
            SubmitFinishAchievement(40);
        }

        if (level >= 60 && PlayerPrefs.GetInt("IsSubmit60", 0) == 0)
        {
            SubmitFinishAchievement(60);
        }

        if (level >= 80 && PlayerPrefs.GetInt("IsSubmit80", 0) == 0)
        {
            SubmitFinishAchievement(80);
        }
    }

    void SubmitFinishAchievement(int stage)
    {
        if (!GameApplication.Instance.leaderboardSupported)
        {
            return;
        }

        // Repeats the flag check so that a direct call for a stage already confirmed also returns
        // early.
        if (PlayerPrefs.GetInt("IsSubmit" + stage, 0) == 1)
        {
            return;
        }

        if (Social.localUser.authenticated)
        {
            // The achievement id is Reach plus the stage, reported at 100 percent, and the flag is
            // written only in the success callback.
            Social.ReportProgress("Reach" + stage, 100.0f, (bool success) =>
            {
                if (success)
                {
                    PlayerPrefs.SetInt("IsSubmit" + stage, 1);
                    Debug.Log("*** 成就进度上传  Reach" + stage + " : success = " + success);
                }
                else
                {
                    Debug.Log("*** 成就进度上传  Reach" + stage + " : success = " + success);
                }
            });
        }
        else
        {
            Debug.Log("Failed to authenticate : finishStage" + stage);
        }
    }

    public void SubmitTopScore()
    {
        if (!GameApplication.Instance.leaderboardSupported)
        {
            return;
        }

        if (Social.localUser.authenticated)
        {
            // The score is read again inside each log callback, so the logged value is the best
            // score at the moment the callback runs.
            Social.ReportScore(LevelManager.Instance.GetBestEndlessScore(), "endlessTopScore",
                (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("*** 最高分上传  topscore" + LevelManager.Instance.GetBestEndlessScore());
                    }
                    else
                    {
                        Debug.Log("*** 最高分上传失败  topscore" + LevelManager.Instance.GetBestEndlessScore());
                    }
                });
        }
        else
        {
            Debug.Log("Failed to authenticate :" + "endlessTopScore");
        }
    }
}
