using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene switching, optionally through a loading scene: that scene holds an object with this
/// component, which loads the remembered target on its first Update.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    private static string sTargetScene;

    /// <summary>
    /// Loading the active scene again is allowed and reloads it.
    /// </summary>
    public static void GotoScene(string scene, string loadingScene = null)
    {
        Debug.Log("GotoScene " + scene + (string.IsNullOrEmpty(loadingScene) ? "" : " through " + loadingScene));
        if (string.IsNullOrEmpty(loadingScene))
        {
            sTargetScene = null;
            SceneManager.LoadScene(scene);
            return;
        }
        sTargetScene = scene;
        SceneManager.LoadScene(loadingScene);
    }

    void Update()
    {
        if (string.IsNullOrEmpty(sTargetScene))
            return;
        string target = sTargetScene;
        sTargetScene = null;
        SceneManager.LoadScene(target);
    }
}
