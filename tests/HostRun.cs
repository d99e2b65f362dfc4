using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

/// <summary>
/// Runs the built host as its own process with a fresh data folder and a command script, as a
/// player would; statics such as LevelControl.isFirstInGame live as long as one process.
/// </summary>
public class HostRun
{
    public string Data { get; } = Path.Combine(Path.GetTempPath(), "hosttest-" + Guid.NewGuid().ToString("N"));
    public string Output { get; private set; } = "";

    public HostRun(Dictionary<string, object> prefs = null)
    {
        Directory.CreateDirectory(Data);
        if (prefs != null)
        {
            var ints = prefs.Where(p => p.Value is int).ToDictionary(p => p.Key, p => p.Value);
            var strings = prefs.Where(p => p.Value is string).ToDictionary(p => p.Key, p => p.Value);
            File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"),
                JsonSerializer.Serialize(new { ints, floats = new { }, strings }));
        }
    }

    /// <summary>A run whose saved progress stands at campaign level n.</summary>
    public static HostRun AtLevel(int n)
    {
        return new HostRun(new Dictionary<string, object> { ["CurrentLevel"] = n, ["CurrentShowLevel"] = n });
    }

    /// <summary>Runs one boot of the game on the given commands and returns what it printed.</summary>
    public string Play(string script, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        // The machine's language picks the string table; the game is checked in English unless a test says otherwise.
        info.Environment["LC_ALL"] = Environment.GetEnvironmentVariable("LC_ALL") ?? "en_US.UTF-8";
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(Data);
        foreach (string a in args)
            info.ArgumentList.Add(a);
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(script.Replace(";", "\n") + "\n");
        process.StandardInput.Close();
        Output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Output += error.Result;
        return Output;
    }

    /// <summary>The text printed after the n-th `look` (0-based), up to the next one.</summary>
    public string Look(int n)
    {
        string[] parts = Output.Split("== look ==");
        return n + 1 < parts.Length ? parts[n + 1] : "";
    }

    public Dictionary<string, JsonElement> Ints()
    {
        using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));
        return doc.RootElement.GetProperty("ints").EnumerateObject().ToDictionary(p => p.Name, p => p.Value.Clone());
    }
}
