using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts a fresh world for a test, with its own prefs and cloud folders, through the host's scenes.
public static class Game
{
    public static string Boot(string prefs = null)
    {
        Host.PrefsFolder = prefs ?? NewFolder();
        Host.CloudFolder = NewFolder();
        Runner.Boot();
        return Runner.BootOutput;
    }

    public static string NewFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    // A new game from the title: the tutorial exited, the opening cut scene skipped, day 1 past the wake-up animation.
    public static string DayOne() => Run("click HomeTitleUI/startGameButton", "click TutorialUI/exitButton", "wait 2",
        "click CutSceneDialougeSkipUI/skipButton", "wait 3");

    public static string Run(params string[] lines)
    {
        string output = "";
        foreach (string line in lines) output += Runner.Exec(line);
        return output;
    }
}
