/*
 * Sets up each load of the level scene. The first load of the session creates the home panel and
 * initializes GameManager, and later loads show the normal panel. The level is then loaded and the
 * virtual camera's field of view is fitted to its size. In the editor, function keys reload the
 * scene to restart, go back or go forward.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelControl : MonoBehaviour
{

    public int debugLevelNo=1;
    public bool isDebugLevel = true;

    void Awake()
    {
        if (ActorManager.Instance)
        {

        }

        // This getter creates a GameApplication if none exists yet.
        if (GameApplication.Instance)
        {

        }

        // isFirstInGame is static, so it survives scene reloads and only the first Awake of the
        // session takes this branch.
        if (isFirstInGame)
        {
            //首次进入关卡，显示简易界面
            PanelManager.Create<HomePanel>("UI/Prefabs/HomePanel", GameObject.Find("Canvas"));
            isFirstInGame = false;

            //游戏管理初始化
            GameManager.Instance.Init();
        }
        else
        {
            LevelManager.Instance.ShowNormalPanel();
        }

        LoadLevel();

        //设置Fov大小
        GameObject.Find("CM vcam1").GetComponent<CameraFOV>().SetFovWithLevelWidth(LevelManager.Instance.width, LevelManager.Instance.height);
    }

    #region 调试方法

    [ExecuteInEditMode, ContextMenu("LoadLevel")]
    private void LoadLevel()
    {
        if (Application.isEditor)
        {
            if (isDebugLevel)
            {
                LevelManager.Instance.LoadLevel(debugLevelNo);
                return;
            }
        }
        LevelManager.Instance.LoadLevel(LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel()));
    }

    void Update()
    {
        if (Application.isEditor)
        {
            
            // Each key sets the level state before reloading the active scene, so this component's
            // Awake runs again with that state in place.
            if (Input.GetKeyDown(KeyCode.F5))
            {
                LevelManager.Instance.mLevelState = LevelManager.LevelState.Restart;
                LoadingScene.GotoScene(SceneManager.GetActiveScene().name);
            }
            if (Input.GetKeyDown(KeyCode.F2))
            {
                LevelManager.Instance.mLevelState = LevelManager.LevelState.Success;
                LevelManager.Instance.GetPrevLevel();
                LoadingScene.GotoScene(SceneManager.GetActiveScene().name);
            }
            if (Input.GetKeyDown(KeyCode.F3))
            {
                LevelManager.Instance.mLevelState = LevelManager.LevelState.Success;
                LevelManager.Instance.GetNextLevel ();
                LoadingScene.GotoScene(SceneManager.GetActiveScene().name);
            }
        }
    }
    #endregion

    #region 本地变量
    //是否第一次进入游戏
    private static bool isFirstInGame = true;
    #endregion
}
