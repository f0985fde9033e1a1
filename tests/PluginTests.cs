using System;
using System.IO;
using GameEx;
using Xunit;

// Every test uses the one LEDBLinky folder beside the plugin, so none of them runs in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    // The plugin reads Settings.ini from, and logs to, the LEDBLinky folder beside its dll.
    static readonly string PluginFolder = Path.GetDirectoryName(typeof(Plugin).Assembly.Location);
    static readonly string LEDBlinkyFolder = Path.Combine(PluginFolder, "LEDBLinky");

    // Writes Settings.ini (none when Settings is null) and removes the logs of earlier tests.
    static Plugin NewPlugin(string Settings)
    {
        string SettingsFile = Path.Combine(LEDBlinkyFolder, "Settings.ini");

        Directory.CreateDirectory(LEDBlinkyFolder);
        foreach (string LogFile in Directory.GetFiles(LEDBlinkyFolder, "*.log")) {
            File.Delete(LogFile);
        }
        File.Delete(SettingsFile);
        if (Settings != null) {
            File.WriteAllText(SettingsFile, Settings);
        }

        return new Plugin();
    }

    static string Log(string Name)
    {
        return File.ReadAllText(Path.Combine(LEDBlinkyFolder, Name));
    }

    [Fact]
    public void InitializeFailsAndLogsWithoutSettings()
    {
        Plugin Plugin = NewPlugin(null);

        Assert.False(Plugin.Initialize(IntPtr.Zero));
        Assert.Contains("Missing [" + PluginFolder + "\\LEDBLinky\\Settings.ini].", Log("LEDBlinky.log"));
    }

    [Fact]
    public void BareLogFileNameLogsInLEDBlinkyFolder()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\nLogFile=gx.log\n");

        Plugin.Initialize(IntPtr.Zero);

        Assert.Contains("LEDBlinky_GX.dll> LEDBlinky GameEx Plugin v4.0.0", Log("gx.log"));
    }
}
