using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

/// <summary>
/// Plays the game as a player does: runs the host with a PlayerPrefs file of its own, types the
/// commands and returns what it printed.
/// </summary>
public class HostRun
{
    public readonly string mPrefsFile = Path.Combine(Path.GetTempPath(), "cricket-" + Guid.NewGuid().ToString("N") + ".json");

    public string Play(params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8,
        };
        info.Environment["PLAYERPREFS_FILE"] = mPrefsFile;
        info.Environment["LANG"] = "zh_CN.UTF-8";
        using var process = Process.Start(info);
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        process.StandardInput.Close();
        process.WaitForExit(120000);
        return output.Result;
    }

    /// <summary>The saved user model, as the game wrote it.</summary>
    public JObject User
    {
        get { return JObject.Parse((string)JObject.Parse(File.ReadAllText(mPrefsFile))["KEY_USER_SAVE_DATA"]); }
    }

    /// <summary>Writes the save the next start reads, after changing it.</summary>
    public void EditUser(Action<JObject> change)
    {
        var prefs = File.Exists(mPrefsFile) ? JObject.Parse(File.ReadAllText(mPrefsFile)) : new JObject();
        var user = User;
        change(user);
        prefs["KEY_USER_SAVE_DATA"] = user.ToString();
        File.WriteAllText(mPrefsFile, prefs.ToString());
    }

    /// <summary>What each `screen` command printed, in order.</summary>
    public static List<string> Screens(string output)
    {
        return output.Split("\n> ").Where(b => b.StartsWith("screen")).ToList();
    }

    /// <summary>The value a screen shows for a path, e.g. "mGold".</summary>
    public static string Value(string screen, string path)
    {
        var line = screen.Split('\n').FirstOrDefault(l => l.Trim().StartsWith(path + " = ", StringComparison.Ordinal));
        return line == null ? null : line.Trim().Substring(path.Length + 3);
    }
}
