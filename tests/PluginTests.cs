/*
 * Drives Plugin directly and checks two outputs: the lines an LEDBlinky.exe process prints for
 * each message it gets, and the logs the plugin writes. Each test first calls NewPlugin to set up
 * Settings.ini, and a test that expects messages makes a LEDBlinky object before Initialize and
 * reads its lines with Received, in the order they were sent. Disposing that object kills its
 * process, so a test can see how the plugin copes once the window is gone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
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

        // Creating the folder first keeps Directory.GetFiles from failing on the first run, and
        // File.Delete does nothing when Settings.ini is absent.
        Directory.CreateDirectory(LEDBlinkyFolder);
        // Assert.Contains on a log can then match only what this test's plugin wrote.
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

    // The LEDBlinky.exe stand-in, started from the test folder, so that the plugin never starts one.
    sealed class LEDBlinky : IDisposable
    {
        /// <summary>
        /// The field initializer starts the process when a LEDBlinky object is made, and standard
        /// output can be redirected only with UseShellExecute off.
        /// </summary>
        readonly Process Window = Process.Start(new ProcessStartInfo(Path.Combine(PluginFolder, "LEDBlinky.exe")) {
            UseShellExecute = false, RedirectStandardOutput = true });

        public LEDBlinky()
        {
            // Waiting for the opening line means the window exists before the test calls
            // Initialize.
            Assert.StartsWith("LEDBlinky: window TfrmLEDBlinky open", Received());
        }

        // The next line that the stand-in printed: dwData, then the text of a message. A message
        // that never comes fails the test instead of hanging it.
        public string Received()
        {
            System.Threading.Tasks.Task<string> Line = Window.StandardOutput.ReadLineAsync();

            Assert.True(Line.Wait(10000), "LEDBlinky received nothing more.");
            return Line.Result;
        }

        public void Dispose()
        {
            Process.GetProcessById(Window.Id).Kill();
            // Waiting for exit keeps a window made right after, as in
            // NewLEDBlinkyWindowIsFoundAndLogged, from overlapping this one.
            Window.WaitForExit();
        }
    }

    // A Game_Info in unmanaged memory, as the front end hands it to the plugin.
    static IntPtr GameInfo(string ROMName, string EmulatorName)
    {
        Plugin.Game_Info Info = new Plugin.Game_Info { ROMName = ROMName, EmulatorName = EmulatorName };
        IntPtr Result = Marshal.AllocHGlobal(Marshal.SizeOf(Info));

        Marshal.StructureToPtr(Info, Result, false);
        return Result;
    }

    [Fact]
    public void InitializeFailsAndLogsWithoutSettings()
    {
        Plugin Plugin = NewPlugin(null);

        // With no settings there is no LogFile, so the failure is logged to the default
        // LEDBlinky.log, with a backslash in the path.
        Assert.False(Plugin.Initialize(IntPtr.Zero));
        Assert.Contains("Missing [" + PluginFolder + "\\LEDBLinky\\Settings.ini].", Log("LEDBlinky.log"));
    }

    [Fact]
    public void BareLogFileNameLogsInLEDBlinkyFolder()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\nLogFile=gx.log\n");

        // No LEDBlinky object runs here, so Initialize's result is unchecked; only the version
        // line in gx.log matters.
        Plugin.Initialize(IntPtr.Zero);

        Assert.Contains("LEDBlinky_GX.dll> LEDBlinky GameEx Plugin v4.0.0", Log("gx.log"));
    }

    [Fact]
    public void InitializeSendsStartAndMame()
    {
        // Verbose=1 makes each sent message get logged, and Mame_cfg_folder makes Initialize send
        // a second message naming MAME.
        Plugin Plugin = NewPlugin("[OtherSettings]\nLogFile=gx.log\nVerbose=1\n[MAMEConfig]\nMame_cfg_folder=cfg\n");

        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            Assert.True(Plugin.Initialize(IntPtr.Zero));
            Assert.Equal("dwData=1 1", LEDBlinky.Received());
            Assert.Equal("dwData=1 7~MAME", LEDBlinky.Received());
        }
        Assert.Contains("Sending event message [FE_START].", Log("gx.log"));
    }

    [Fact]
    public void MenuChangeIsNeverSkippedAndEmulatorLoadSendsName()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\n");

        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            Plugin.Initialize(IntPtr.Zero);
            Assert.Equal("dwData=1 1", LEDBlinky.Received());
            Assert.True(Plugin.Event_MenuChange(1));
            Assert.True(Plugin.Event_MenuChange(2));
            Assert.True(Plugin.Event_EmulatorLoad("Mame"));
            // Both menu changes arrive as the same message, so its repeats are not dropped, and
            // the emulator name keeps its case.
            Assert.Equal("dwData=1 8", LEDBlinky.Received());
            Assert.Equal("dwData=1 8", LEDBlinky.Received());
            Assert.Equal("dwData=1 7~Mame", LEDBlinky.Received());
        }
    }

    [Fact]
    public void GameSelectSendsRomOnceAndSkipsDuplicate()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\nLogFile=gx.log\nVerbose=1\n");

        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            Plugin.Initialize(IntPtr.Zero);
            Assert.Equal("dwData=1 1", LEDBlinky.Received());
            Plugin.Event_GameSelect(GameInfo("sf2", "Mame"));
            // sf2 and SF2 both become SF2, so the second select is dropped and the game exit
            // message comes next.
            Plugin.Event_GameSelect(GameInfo("SF2", "Mame"));
            Plugin.Event_GameExit(IntPtr.Zero);
            Assert.Equal("dwData=1 9~SF2", LEDBlinky.Received());
            Assert.Equal("dwData=1 4", LEDBlinky.Received());
        }
        Assert.Contains("Skipping duplicate message: [9~SF2].", Log("gx.log"));
    }

    [Fact]
    public void GameRunAddsEmulatorOnlyWhenItChanges()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\n");

        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            Plugin.Initialize(IntPtr.Zero);
            Assert.Equal("dwData=1 1", LEDBlinky.Received());
            Assert.True(Plugin.Event_GameRun(GameInfo("sf2", "Nebula")));
            Plugin.Event_GameExit(IntPtr.Zero);
            // Nebula and nebula count as one emulator, so the second run sends only its ROM, while
            // the first sends both upper-cased.
            Assert.True(Plugin.Event_GameRun(GameInfo("kof98", "nebula")));
            Assert.Equal("dwData=1 3~SF2~NEBULA", LEDBlinky.Received());
            Assert.Equal("dwData=1 4", LEDBlinky.Received());
            Assert.Equal("dwData=1 3~KOF98", LEDBlinky.Received());
        }
    }

    [Fact]
    public void GameRunIsNotSentWhileScreenSaverRuns()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\n");

        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            Plugin.Initialize(IntPtr.Zero);
            Assert.Equal("dwData=1 1", LEDBlinky.Received());
            Assert.True(Plugin.Event_ScreenSaver(1));
            // The game run between the two screen saver calls sends nothing, so 6 follows 5, then
            // the exit message.
            Assert.True(Plugin.Event_GameRun(GameInfo("sf2", "Mame")));
            Assert.True(Plugin.Event_ScreenSaver(2));
            Plugin.Event_App_Exit();
            Assert.Equal("dwData=1 5", LEDBlinky.Received());
            Assert.Equal("dwData=1 6", LEDBlinky.Received());
            Assert.Equal("dwData=1 2", LEDBlinky.Received());
        }
    }

    [Fact]
    public void UnreachableLEDBlinkyFailsInitializeButNotEvents()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\n");

        // No LEDBlinky object runs and the plugin cannot start one, so Initialize fails and logs
        // to LEDBlinky.log; each event still returns true.
        Assert.False(Plugin.Initialize(IntPtr.Zero));
        Assert.Contains("Unable to create process [", Log("LEDBlinky.log"));
        Assert.True(Plugin.Event_MenuChange(1));
        Assert.True(Plugin.Event_EmulatorLoad("Mame"));
        Assert.True(Plugin.Event_GameRun(GameInfo("sf2", "Mame")));
        Assert.True(Plugin.Event_ScreenSaver(1));
    }

    [Fact]
    public void NewLEDBlinkyWindowIsFoundAndLogged()
    {
        Plugin Plugin = NewPlugin("[OtherSettings]\nLogFile=gx.log\n");

        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            // The first window is killed after Initialize, so the menu change must reach the
            // second, which the plugin finds after logging the old handle's end.
            Plugin.Initialize(IntPtr.Zero);
        }
        using (LEDBlinky LEDBlinky = new LEDBlinky()) {
            Plugin.Event_MenuChange(1);
            Assert.Equal("dwData=1 8", LEDBlinky.Received());
        }
        Assert.Contains("LEDBlinky handle indicates that prior instance has terminated.", Log("gx.log"));
    }

    [Fact]
    public void ConfigureStartsConfigToolOfCurrentFolder()
    {
        string FrontEndFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string ConfigFolder = Path.Combine(FrontEndFolder, "plugins", "LEDBLinky");
        string ConfigLog = Path.Combine(ConfigFolder, "LEDBlinkyConfig.log");
        string TestFolder = Directory.GetCurrentDirectory();

        Directory.CreateDirectory(ConfigFolder);
        File.Copy(Path.Combine(PluginFolder, "LEDBlinkyConfig.exe"), Path.Combine(ConfigFolder, "LEDBlinkyConfig.exe"));
        // Configure looks under the current directory for plugins/LEDBLinky/LEDBlinkyConfig.exe;
        // the finally block restores it, as later tests share the process's current directory.
        Directory.SetCurrentDirectory(FrontEndFolder);
        try {
            new Plugin().Configure();
        }
        finally {
            Directory.SetCurrentDirectory(TestFolder);
        }
        // The tool writes its log on its own time, so this polls up to 100 times 100 ms, ten
        // seconds, before comparing.
        for (int Tries = 0; Tries < 100 && File.Exists(ConfigLog) == false; Tries++) {
            System.Threading.Thread.Sleep(100);
        }

        Assert.Equal("3\n", File.ReadAllText(ConfigLog));
        Directory.Delete(FrontEndFolder, true);
    }

    [Fact]
    public void AppGetEventGivesQueuedEventsInOrderThenEmpty()
    {
        // No NewPlugin or Initialize is needed: each App_GetEvent read takes the next queued
        // entry, then the empty string the front end's loop stops on.
        Plugin Plugin = new Plugin();

        Plugin.GameExEventQueue = new System.Collections.ArrayList { "first", "second" };

        Assert.Equal("first", Plugin.App_GetEvent);
        Assert.Equal("second", Plugin.App_GetEvent);
        Assert.Equal("", Plugin.App_GetEvent);
    }
}
