/*
 * Releasing the S key saves a screenshot in the streaming assets folder, named after the current
 * level (for example 3.png for level 3), and logs the name.
 */
using UnityEngine;
 
public class ScreenShot : MonoBehaviour
{
    public int level = 1;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            ScreenCapture.CaptureScreenshot(Application.streamingAssetsPath + "/" + Singleton<LevelManager>.Instance.GetCurrentLevel() + ".png");
            Debug.Log("save! " + Singleton<LevelManager>.Instance.GetCurrentLevel() + ".png");
        }

    }
}
