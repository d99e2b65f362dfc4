/*
 * A leaderboard button that hides itself when GameApplication reports no leaderboard support.
 * Otherwise a click opens achievements and logs a setting analytics event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class RankBtn : MonoBehaviour
{
	private void Start()
	{
		gameObject.GetComponent<Button>().onClick.AddListener(OnGameCenterClick);

		if (!GameApplication.Instance.leaderboardSupported)
		{
			gameObject.SetActive(false);
		}
	}

	//打开GameCenter
	private void OnGameCenterClick()
	{
		// Checked again because the listener is attached before the button is hidden.
		if (!GameApplication.Instance.leaderboardSupported)
		{
			return;
		}

		GameApplication.Instance.ShowAchievements();

		GameApplication.Instance.UnityAnalyticsCustom("setting", new System.Collections.Generic.Dictionary<string, object>
		{
			{"type", "GameCenter"}
		});
	}
}
