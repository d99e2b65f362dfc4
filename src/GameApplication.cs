/*
 * Boots the game from its application object. It sets frame rate and input, wires the sound
 * callbacks, starts the background music, logs in and registers local notifications. On a device
 * it then opens the startup scene; in the editor it reloads configuration with a language
 * converter. Losing focus schedules three reminder notifications with localized text.
 */
using System;
using System.Timers;
using DG.Tweening;
using MTFrame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Event = MTFrame.MTFramework.Event;

public class GameApplication : MTApplicationImp {

    public static string StartupScene = "GameSceneLight";

    public static GameApplication Instance {
        get { 
            // The new object's Awake runs inside AddComponent and sets _instance, so later reads
            // return that same component.
            return _instance ?? new GameObject ().AddComponent<GameApplication> ();
        }
    }

    private static GameApplication _instance = null;

    protected override void Awake () {
        _instance = this;

        base.Awake ();

        Application.targetFrameRate = 60;
       

        SampleSound2D.OnKey2Audio = (Sound2DKey2AudioProxy.OnKey2Audio);
        SampleSound2D.OnKey2AudioNoParam = (Sound2DKey2AudioProxy.OnKey2AudioNoParam);

        SampleSound2D.PlayBackground ("BGM1");


        Login ();

        Input.multiTouchEnabled = false;

        //基于MTframework的本地推送
        RegisterLocalNotification ();
        if (!Application.isEditor) {
            // An empty StartupScene skips the scene change and stays in the current scene.
            if(StartupScene!="")
            LoadingScene.GotoScene (StartupScene);
        }
            

        if (Application.isEditor) {
            #region 编辑器下的语言
            SystemLanguage la = SystemLanguage.English;
            ConfigManager.onLanguageConvert += convertLanguage;
            convertLanguage (la.ToString ().ToLower ());
            #endregion

            // Reset makes Initialize run again, so the converter just added takes part in choosing
            // the string table.
            ConfigManager.Reset ();
        }

        if (Singleton<GameManager>.Instance) {
        }
    }

    private string convertLanguage(string language)
    {
        return language;
    }

    void OnApplicationFocus (bool isFocus) {
        // Pending notifications are cleared on every focus change, so only one set is ever
        // scheduled.
        ClearAllLocalNotifications ();
        //失去焦点的时候发送推送.如果没有失去焦点，则无需推送
        if (!isFocus) {
            AddCommonLocalNotifications (
                StringTemplate.Tem ("notify:nextday").text,
                StringTemplate.Tem ("notify:thirdday").text,
                StringTemplate.Tem ("notify:fourthday").text
            );
        }
    }
}
