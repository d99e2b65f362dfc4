// Stand-in for Unity's image-effect step (Unity engine): once a frame, after the updates, scripts on an enabled camera get
// OnRenderImage(source, destination); nothing is drawn, so source is a screen-sized texture and destination null (the screen).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<Type, MethodInfo> s_RenderImage = new Dictionary<Type, MethodInfo>();
        static RenderTexture s_ScreenTexture;

        static partial void RenderImages()
        {
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                Type t = mb.GetType();
                if (!s_RenderImage.TryGetValue(t, out MethodInfo m))
                    s_RenderImage[t] = m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                if (m == null || !mb.m_Live || !mb.m_Started || mb.m_Destroyed) continue;
                Camera cam = mb.GetComponent<Camera>();
                if (cam == null || !cam.enabled) continue;
                s_ScreenTexture ??= new RenderTexture(Screen.width, Screen.height, 24);
                try
                {
                    m.Invoke(mb, new object[] { s_ScreenTexture, null });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }
}
