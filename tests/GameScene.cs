using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine stand-in is one static world, so tests never run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game booted in this test process on the host's scenes, for tests that call the game's
/// classes directly. One boot per process; each test starts from the scene as it finds it.
/// </summary>
public static class GameScene
{
    static bool sBooted;

    public static void Boot()
    {
        if (sBooted)
            return;
        sBooted = true;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Screen.width = 1080;
        Screen.height = 1920;
        Scenes.Register();
        SceneManager.LoadScene("Launch");
        Run(2);
    }

    /// <summary>Steps frames of 1/60 s for that many simulated seconds.</summary>
    public static void Run(float seconds)
    {
        for (int n = (int)Math.Round(seconds * 60); n > 0; n--)
            EngineHost.Step();
    }
}
