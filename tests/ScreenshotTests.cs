/*
 * Points the private path field of TakeScreenshots at a new temporary folder through reflection,
 * then holds F12 for half a second and releases it. The test expects exactly one PNG, named by a
 * date-and-time pattern, and a time scale back at 1.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScreenshotTests
{
    [Fact]
    public void TheKeySavesAScreenshotNamedByTheFormatInTheChosenFolder()
    {
        Game.Load();
        string folder = Path.Combine(Path.GetTempPath(), "screenshots-" + Guid.NewGuid().ToString("N"));
        typeof(TakeScreenshots).GetField("path", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Scene.screenshots, folder);

        EngineHost.SetKey(KeyCode.F12, true);
        Game.Run(0.5f);
        EngineHost.SetKey(KeyCode.F12, false);
        // One more frame after release lets any capture that waits on the key going up finish
        // before the folder is read.
        Game.Run(Game.Frame);

        string file = Assert.Single(Directory.GetFiles(folder));
        Assert.Matches(@"^\d\d-\d\d-\d\d_\d{1,2}:\d\d:\d\d_screenshot\.png$", Path.GetFileName(file));
        // A time scale of 1 shows that capturing leaves game time running normally.
        Assert.Equal(1, Time.timeScale);
        Directory.Delete(folder, true);
    }
}
