// The scenes a Unity build would load from scene files, built from code with the engine API:
// "Launch" (the application object), "LoadingScene" and "GameSceneLight".
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Each scene is built by code at load time, so the object names and paths here are what Look
    /// and Pointer search for: "Canvas", "GameScene/Game/Rotate" with its "Current", "Next" and
    /// "PlayerLayer" children, and "HandlePanel". Renaming any of them makes those lookups find
    /// nothing.
    /// </summary>
    public static class Scenes
    {
        // Background gradients (top, middle, bottom colour keys at times 0, 0.5, 1), one per colour index.
        static readonly float[,] sColors =
        {
            { .98f, .8f, .55f, .95f, .56f, .58f, .52f, .42f, .72f },
            { .55f, .9f, .85f, .36f, .66f, .82f, .22f, .35f, .62f },
            { 1f, .9f, .6f, .96f, .7f, .4f, .8f, .36f, .36f },
            { .8f, .95f, .62f, .45f, .8f, .56f, .2f, .52f, .5f },
            { .95f, .75f, .9f, .7f, .55f, .9f, .36f, .3f, .66f },
            { .7f, .85f, 1f, .46f, .6f, .92f, .26f, .3f, .6f },
        };

        /// <summary>
        /// Program.Main calls this before its first SceneManager.LoadScene, so the "Launch" or
        /// "GameSceneLight" name is known when it is loaded.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene("Launch", () => new GameObject("GameApplication").AddComponent<GameApplication>());
            EngineHost.RegisterScene("LoadingScene", () => new GameObject("LoadingScene").AddComponent<LoadingScene>());
            EngineHost.RegisterScene("GameSceneLight", BuildGameScene);
        }

        static void BuildGameScene()
        {
            GameObject scene = new GameObject("GameScene");
            GameObject cam = Child(scene, "Camera");
            cam.tag = "MainCamera";
            // Set 30 units above the origin and pitched 90 degrees, the camera looks straight
            // down, so world x and z become screen axes, as in Look's top-down map.
            cam.transform.localPosition = new Vector3(0, 30, 0);
            cam.transform.localEulerAngles = new Vector3(90, 0, 0);
            cam.AddComponent<Camera>().fieldOfView = 40;
            cam.AddComponent<ScreenShot>();
            cam.AddComponent<CameraFog>().m = Resources.Load<Material>("Entities/Materials/CameraFog");

            GameObject bg = Child(cam, "BG");
            bg.AddComponent<MeshRenderer>();
            GradientImage image = bg.AddComponent<GradientImage>();
            // There is one gradient per row of sColors, so six gradients for colour indices 0 to
            // 5.
            image.GradientArray = new Gradient[sColors.GetLength(0)];
            for (int i = 0; i < image.GradientArray.Length; i++)
            {
                GradientColorKey[] keys = new GradientColorKey[3];
                // Row i holds three RGB triples, and key k reads columns 3k to 3k+2 at time k*0.5;
                // for example, key 2 reads columns 6, 7 and 8 at time 1.
                for (int k = 0; k < 3; k++)
                    keys[k] = new GradientColorKey(new Color(sColors[i, k * 3], sColors[i, k * 3 + 1], sColors[i, k * 3 + 2]), k * 0.5f);
                image.GradientArray[i] = new Gradient { colorKeys = keys };
            }
            for (int i = 1; i <= 5; i++)
                Child(bg, i.ToString()).SetActive(false);

            GameObject rotate = Child(Child(scene, "Game"), "Rotate");
            // Both level layers get the same children; Look reads "Current" and falls back to
            // "Next" while "Current" holds no ObjectBase.
            foreach (string name in new[] { "Next", "Current" })
            {
                GameObject layer = Child(rotate, name);
                Child(layer, "GroundLayer");
                GameObject game = Child(layer, "GameLayer");
                Child(game, "Static");
                Child(game, "Move");
            }
            Child(rotate, "PlayerLayer");

            GameObject vcam = new GameObject("CM vcam1");
            vcam.AddComponent<CinemachineVirtualCamera>();
            CinemachineBasicMultiChannelPerlin noise = vcam.AddComponent<CinemachineBasicMultiChannelPerlin>();
            // With both gains at zero, the noise channel adds no shake.
            noise.m_AmplitudeGain = 0;
            noise.m_FrequencyGain = 0;
            vcam.AddComponent<CameraFOV>();

            // The canvas is a world-space UI scaled by CanvasScalerAdjust against its own orthographic camera.
            GameObject uiCam = new GameObject("UICamera");
            uiCam.transform.position = new Vector3(0, 0, -10);
            Camera uiCamera = uiCam.AddComponent<Camera>();
            uiCamera.orthographic = true;

            // The canvas is sized to the screen (1080 by 1920 from Program), so in
            // Pointer.ScreenPoint a local offset of (0, -450) lands at pixel (540, 510).
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            canvas.AddComponent<Canvas>().worldCamera = uiCamera;
            canvas.AddComponent<CanvasScalerAdjust>();

            // Floating joystick: base, knob and hint rest at the bottom; "rocker" receives the touches.
            GameObject handle = UI(canvas, "HandlePanel", 0, 0, Screen.width, Screen.height);
            handle.AddComponent<HandlePanel>();
            UI(handle, "p_rocker", 0, -450, 240, 240).AddComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            UI(handle, "sp_", 0, -450, 100, 100).AddComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            UI(handle, "rocker", 0, -450, Screen.width, Screen.height).AddComponent<UGUIDrag>();
            UI(handle, "tips", 0, -300, 400, 80);

            // CutScreen starts invisible and lets touches through; because it is a sibling of the
            // other panels, Pointer.Tap's blocksRaycasts check only stops taps on its own
            // children.
            CanvasGroup cut = UI(canvas, "CutScreen", 0, 0, Screen.width, Screen.height).AddComponent<CanvasGroup>();
            cut.alpha = 0;
            cut.blocksRaycasts = false;

            new GameObject("LevelControl").AddComponent<LevelControl>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the child's local transform at identity, so the local positions
            // set afterwards are measured from the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static GameObject UI(GameObject parent, string name, float x, float y, float w, float h)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            RectTransform rect = (RectTransform)go.transform;
            // The position is in canvas units from the parent's anchor, and w and h set the
            // rectangle's size directly.
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(w, h);
            return go;
        }
    }
}
