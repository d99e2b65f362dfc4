// The start: a console program that plays Unity's part. It sets up the player,
// registers the scenes, boots the launch scene, then steps frames of 1/60 s on commands read from stdin.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = null;
            bool editor = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--editor")
                    editor = true;
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--remote" && i + 1 < args.Length && SetRemote(args[i + 1]))
                    i++;
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--editor] [--remote KEY=VALUE]...");
                    return 2;
                }
            }
            if (data == null)
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                    Environment.SpecialFolderOption.DoNotVerify), "stealthmaze");
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(data);
            Application.persistentDataPath = data;
            Application.streamingAssetsPath = Path.Combine(data, "StreamingAssets");
            Directory.CreateDirectory(Application.streamingAssetsPath);
            Application.isEditor = editor;
            Screen.width = 1080;
            Screen.height = 1920;
            // Unity logs an exception thrown by a script and goes on with the frame.
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (type == LogType.Exception)
                    Console.WriteLine("Exception: " + text);
            };

            Scenes.Register();
            // The editor stays in the scene that is open; a build starts in its first scene.
            SceneManager.LoadScene(editor ? "GameSceneLight" : "Launch");
            Frame();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line.Trim()))
                    return 0;
            }
            EngineHost.Quit();
            return 0;
        }

        // A remote setting as the server would send it: true/false as a bool, a number as an int.
        static bool SetRemote(string pair)
        {
            int eq = pair.IndexOf('=');
            if (eq <= 0)
                return false;
            string key = pair.Substring(0, eq), value = pair.Substring(eq + 1);
            if (bool.TryParse(value, out bool b))
                RemoteSettings.Set(key, b);
            else if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
                RemoteSettings.Set(key, n);
            else
                return false;
            return true;
        }

        public static void Frame()
        {
            Call(EngineHost.Step);
        }

        // An exception escaping the engine's loop or a handler the host calls is reported like a script's.
        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            }
        }

        // Runs one command; false once the program should stop.
        static bool Run(string line)
        {
            string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float x = 0, y = 0;
            KeyCode key;
            bool num = (p.Length < 2 || float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
                && (p.Length < 3 || float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y));
            switch (p.Length == 0 ? "" : p[0])
            {
                case "":
                    return true;
                case "wait" when num && p.Length == 2:
                    for (int n = (int)Math.Round(x * 60); n > 0; n--)
                        Frame();
                    return true;
                case "touch" when num && p.Length == 3:
                    Pointer.Touch(new Vector2(x, y));
                    return true;
                case "drag" when num && p.Length == 3:
                    Pointer.Drag(new Vector2(x, y));
                    return true;
                case "release":
                    Pointer.Release();
                    return true;
                case "tap" when p.Length > 1:
                    Pointer.Tap(line.Substring(4).Trim());
                    return true;
                case "key" when p.Length == 2 && Enum.TryParse(p[1], true, out key):
                    EngineHost.PressKey(key);
                    return true;
                case "pause":
                case "resume":
                    Call(() => EngineHost.SetPaused(p[0] == "pause"));
                    return true;
                case "look":
                    Call(Look.Print);
                    return true;
                case "quit":
                    Call(EngineHost.Quit);
                    return false;
            }
            Console.WriteLine("bad command: " + line);
            return true;
        }
    }
}
