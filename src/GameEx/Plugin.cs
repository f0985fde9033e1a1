/*
 * Bridges a front end's plugin callbacks to a separate LED controller process by sending it short
 * text event messages through WM_COPYDATA. Initialize reads Settings.ini from a folder beside the
 * assembly, sets up logging, starts or finds the controller window and announces the front-end
 * start. Each later event handler first calls LaunchLEDBlinky, which refreshes the window handle
 * and restarts the controller if its window is gone, then calls SendMsgToLEDBlinky with an event
 * id and optional parameters. State shared across calls holds the last message sent, used to drop
 * repeats, and the last emulator name, used to decide whether a game start names its emulator.
 * Every bool-returning Event_ and Input_ method returns true regardless of the send result.
 */
using System;
using System.Reflection;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace GameEx
{
    public struct GameExInfo {
        public string GameExVersion;
    }
    public enum Plugin_Type : int
    {
        Emulator, Stand_Alone
    }

    /// <summary>
    /// Constant metadata returned by the Name, Version, Author, Description, PluginType and
    /// PluginVersion properties; Version also appears in the start-up log line.
    /// </summary>
    public struct PluginInfo {
        public const string Name = "LEDBlinky";
        public const string Version = "4.0.0";
        public const string Author = "Alvetia";
        public const string Description = "LEDBlinky Arcade LED Control Plugin for GameEx";
        public const Plugin_Type PluginType = Plugin_Type.Emulator;
        public const string PluginVersion = "1.3";
        public string Dummy;
    }
}

namespace GameEx
{
    /// <summary>
    /// Initialize sets the controller folder, log path and verbose flag that every other method
    /// reads, so it must run before any event handler.
    /// </summary>
    public class Plugin
    {
        private bool disposed = false;
        
        /// <summary>
        /// Items are handed out one per read of App_GetEvent, oldest first; this class never
        /// creates the list, so it must be assigned before App_GetEvent is read.
        /// </summary>
        public System.Collections.ArrayList GameExEventQueue;

        /// <summary>
        /// Message id that carries a COPYDATASTRUCT to another process's window.
        /// </summary>
        private const int WM_COPYDATA = 0x4a;

        //msg for passing to LEDBlinky
        private struct COPYDATASTRUCT
        {
        /// <summary>
        /// Holds the processing mode (PROCESS_EVENT_WAIT or PROCESS_EVENT_ASYNC), not the event id.
        /// </summary>
        public int dwData;
        public int cbData;
        /// <summary>
        /// The event text: the decimal event id, then optionally "~" and parameters, for example
        /// "9~PACMAN".
        /// </summary>
        public string lpData;
        }

        /// <summary>
        /// Empty means no log file is configured, so WriteToFile calls aimed at this field write
        /// nothing, while error paths go through DefaultLogFileName instead.
        /// </summary>
        private string sLogFile;
        /// <summary>
        /// Ends in a backslash because file names such as Settings.ini and LEDBlinky.exe are
        /// appended to it directly.
        /// </summary>
        private string sLEDBlinkyFilePath;
        /// <summary>
        /// Refreshed by FindWindow on every LaunchLEDBlinky call; zero means no controller window
        /// was found.
        /// </summary>
        private IntPtr wLEDBlinkyHandle;
        private bool bVerbose;
        /// <summary>
        /// True between screensaver start and quit; Event_GameRun sends nothing while it is set.
        /// </summary>
        private bool bScreensaverRunning;

        /// <summary>
        /// Upper-case name of the emulator the controller was last told about; Event_GameRun
        /// appends the emulator to a game start only when it differs from this.
        /// </summary>
        private string sLastEmulator;
        /// <summary>
        /// Exact text of the last message passed on for sending, compared against each new message
        /// to drop repeats.
        /// </summary>
        private string sLastMsgSentToLEDBlinky;

        /// <summary>
        /// Processing mode placed in dwData; every call in this class uses ASYNC.
        /// </summary>
        private const int PROCESS_EVENT_WAIT = 0;
        private const int PROCESS_EVENT_ASYNC = 1;

        /// <summary>
        /// The decimal value of each id starts the message text, and EventIDToName maps it to a
        /// name for the log.
        /// </summary>
        private const int FE_EVENT_NONE = 0;
        private const int FE_EVENT_FE_START = 1;
        private const int FE_EVENT_FE_QUIT = 2;
        private const int FE_EVENT_GAME_START = 3;
        private const int FE_EVENT_GAME_QUIT = 4;
        private const int FE_EVENT_SCREENSAVER_START = 5;
        private const int FE_EVENT_SCREENSAVER_QUIT = 6;
        private const int FE_EVENT_EMULATOR_SELECTED = 7;
        private const int FE_EVENT_LIST_SELECTED = 8;           //GEX: MenuChange
        private const int FE_EVENT_GAME_SELECTED = 9;           //GEX: GameSelect

        /// <summary>
        /// Sends synchronously and returns the target window's result, which SendMsgToLEDBlinky
        /// reads as 0 for success, -1 for a reported failure and anything else for a failed send.
        /// </summary>
        [DllImport("user32.dll", EntryPoint="SendMessage", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr SendMessage (HandleRef hWnd, uint Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Looks up a top-level window by class name alone; returns zero if none exists.
        /// </summary>
        [DllImport("user32", EntryPoint="FindWindowA", SetLastError=true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        private string DefaultLogFileName()
        {
            // Falls back to LEDBlinky.log in the controller folder when no log file is configured,
            // so errors are logged even when sLogFile is empty; a null sLogFile also compares
            // equal to "" here, which covers calls made before Settings.ini is read.
            string Result;

            if (Operators.CompareString(sLogFile, "", false) == 0) {
                Result = sLEDBlinkyFilePath + "LEDBlinky.log";
            }
            else {
                Result = sLogFile;
            }

            return Result;
        }

        //---------------------------------------------------
        private void WriteToFile(string sText, string sFile, bool bIncludeMS = false)
        {
            // Opens the file, appends one time-stamped line and closes it again, so no handle
            // stays open between events. An empty file name turns the call into a no-op, and empty
            // text writes only the bracketed time stamp. Any I/O error is shown in a message box
            // together with the text that was not written.
            StreamWriter File;
            string Now;

            if (sFile.Length == 0) {
                return;
            }

            try {
                if (System.IO.File.Exists(sFile)) {
                    File = new StreamWriter(sFile, true);
                }
                else {
                    File = System.IO.File.CreateText(sFile);
                }

                if (bIncludeMS) {
                    // Month/day/year with 24-hour time, plus milliseconds when requested; no
                    // caller in this class requests them.
                    Now = Strings.Format(DateAndTime.Now, "MM/dd/yyyy HH:mm:ss:fff");
                }
                else {
                    Now = Strings.Format(DateAndTime.Now, "MM/dd/yyyy HH:mm:ss");
                }

                if (sText.Length == 0) {
                    File.WriteLine("[" + Now + "]");
                }
                else {
                    File.WriteLine("[" + Now + "] LEDBlinky_GX.dll> " + sText);
                }

                File.Close();
            }
            catch (Exception ex) {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox("LEDBlinky WriteToFile [" + sFile + "] ERROR " +
                    Conversions.ToString(Information.Err().Number) + ": " + ex.Message + "\r\n\r\n" + sText
                , MsgBoxStyle.OkOnly);
                ProjectData.ClearProjectError();
            }
        }

        private bool LaunchLEDBlinky()
        {
            // Returns true once a controller window handle is known, starting the executable if
            // needed, and false if it cannot be started, never becomes idle or still shows no
            // window. Errors are logged rather than thrown, so callers simply skip sending.
            bool Result = false;
            Process LEDBlinky;
            IntPtr LastLEDBlinkyHandle = IntPtr.Zero;

            try {
                Result = false;
                // Kept only to notice that the window changed since the previous call.
                LastLEDBlinkyHandle = wLEDBlinkyHandle;

                //find window - always better than depending on saved handle from prior instances
                wLEDBlinkyHandle = FindWindow("TfrmLEDBlinky", null);

                // A nonzero old handle that differs from the new one means the earlier controller
                // window is gone (new handle zero) or a different window now has that class.
                if (LastLEDBlinkyHandle != wLEDBlinkyHandle & LastLEDBlinkyHandle != IntPtr.Zero) {
                    WriteToFile("LEDBlinky handle indicates that prior instance has terminated.", DefaultLogFileName());
                }

                if (wLEDBlinkyHandle == IntPtr.Zero) {
                    LEDBlinky = new Process();

                    try {
                        LEDBlinky.StartInfo.FileName = sLEDBlinkyFilePath + "LEDBlinky.exe";
                        LEDBlinky.Start();

                        // Waits up to 10 seconds for the new process to reach an idle message
                        // loop, so that its window exists before the second FindWindow.
                        if (LEDBlinky.WaitForInputIdle(10000) == false) {
                            WriteToFile("Timeout expired waiting for LEDBlinky.exe to become idle.", DefaultLogFileName());
                            return Result;
                        }
                    }
                    catch (Exception ex) {
                        // Covers a missing executable as well as start or wait errors; the handle
                        // stays zero, so the next event tries again.
                        WriteToFile("Unable to create process [" + sLEDBlinkyFilePath + "LEDBlinky.exe]. Error: " + ex.Message, DefaultLogFileName());
                        return Result;
                    }

                    // Second lookup after start-up; if the window is still absent, the launch
                    // counts as failed.
                    wLEDBlinkyHandle = FindWindow("TfrmLEDBlinky", null);

                    if (wLEDBlinkyHandle == IntPtr.Zero) {
                        WriteToFile("Unable to find LEDBlinky.exe window handle.", DefaultLogFileName());
                        return Result;
                    }
                    else {
                        if (bVerbose) {
                            WriteToFile("LEDBlinky.exe window handle: " + wLEDBlinkyHandle.ToString(), sLogFile);
                        }
                    }
                }

                Result = true;
            }
            catch (Exception ex) {
                    WriteToFile("LaunchLEDBlinky ERROR: " + ex.Message, DefaultLogFileName());
            }

            return Result;
        }

        //---------------------------------------------------
        private bool SendMsgToLEDBlinky(int nEventID, string sMsgParams = "", int nProcessType = PROCESS_EVENT_ASYNC)
        {
            // Builds the text from the event id plus "~" and parameters when given, drops it if it
            // repeats the previous message, then sends it synchronously. Example: event 9 with
            // "PACMAN" gives "9~PACMAN"; an identical second call is skipped and still returns
            // true. Returns true on a zero reply or a skip, and false on -1, any other reply or an
            // exception.
            COPYDATASTRUCT MSG;
            IntPtr Res;
            bool Result;
            string StringEventID;

            try {
                StringEventID = nEventID.ToString();

                //add parameters if given
                if (Operators.CompareString(sMsgParams, "", false) != 0) {
                    StringEventID = StringEventID + "~" + sMsgParams;
                }

                //GameEx seems especially susceptible to generating events that repeat - also state selected generates repeated events
                //For example: open system > ctrlr > p1 > ctrlr type = 2 events: GAME_SELECTED preceded by LIST_SELECTED (which is why we don't test last state msg for LIST_SELECTED)
                if (Operators.CompareString(StringEventID, sLastMsgSentToLEDBlinky, false) == 0 &
                    Operators.CompareString(StringEventID, Conversions.ToString(FE_EVENT_LIST_SELECTED), false) != 0) {

                    if (bVerbose) {
                        WriteToFile("Skipping duplicate message: [" + StringEventID + "].", sLogFile);
                    }

                    Result = true;
                    return Result;
                }

                //update last message sent
                sLastMsgSentToLEDBlinky = StringEventID;

                // The last message is recorded before the send, so after a failed send the same
                // message counts as a duplicate next time.
                MSG.dwData = nProcessType;
                MSG.lpData = StringEventID;
                // The string length plus one; for example "9~PACMAN" has 8 characters, giving 9.
                MSG.cbData = MSG.lpData.Length + 1;

                if (Operators.CompareString(sMsgParams, "", false) == 0) {
                    // Written to sLogFile, so this line appears only when a log file is
                    // configured.
                    WriteToFile("Sending event message [" + EventIDToName(nEventID) + "].", sLogFile);
                }
                else {
                    WriteToFile("Sending event message [" + EventIDToName(nEventID) + " " + sMsgParams + "].", sLogFile);
                }

                HandleRef hWnd = new HandleRef(null, wLEDBlinkyHandle);

                //send to LEDBlinky
                Res = SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref MSG);
                // Keeps this object reachable until SendMessage has returned.
                GC.KeepAlive(this);

                if (Res.ToInt32() == 0) {
                    if (bVerbose & nProcessType == PROCESS_EVENT_WAIT) {
                        WriteToFile("LEDBlinky.exe has completed processing event message [" + EventIDToName(nEventID) + " " + sMsgParams + "].", sLogFile);
                    }

                    Result = true;
                    return Result;
                }
                else {
                    // -1 is logged as a failure reported by the controller; any other nonzero
                    // value is logged as a failed send.
                    if (Res.ToInt32() == -1) {
                        WriteToFile("LEDBlinky.exe reports failure for event [" + EventIDToName(nEventID) + "].", DefaultLogFileName());
                        Result = false;
                        return Result;
                    }

                    WriteToFile("Failed sending event message to LEDBlinky.exe [" + StringEventID + "].", DefaultLogFileName());
                }

                Result = false;
            }
            catch (Exception ex) {
                WriteToFile("SendMsgToLEDBlinky ERROR: " + ex.Message, DefaultLogFileName());
                Result = false;
            }

            return Result;
        }

        //---------------------------------------------------
        private string EventIDToName(int nEventID)
        {
            // Used only to label log lines in SendMsgToLEDBlinky; the message itself carries the
            // number.
            string Result;

            // Unknown ids give an empty name.
            if (nEventID == FE_EVENT_FE_START) {
                Result = "FE_START";
            }
            else if (nEventID == FE_EVENT_FE_QUIT) {
                Result = "FE_QUIT";
            }
            else if (nEventID == FE_EVENT_GAME_START) {
                Result = "GAME_START";
            }
            else if (nEventID == FE_EVENT_GAME_QUIT) {
                Result = "GAME_QUIT";
            }
            else if (nEventID == FE_EVENT_SCREENSAVER_START) {
                Result = "SCREENSAVER_START";
            }
            else if (nEventID == FE_EVENT_SCREENSAVER_QUIT) {
                Result = "SCREENSAVER_QUIT";
            }
            else if (nEventID == FE_EVENT_EMULATOR_SELECTED) {
                Result = "EMULATOR_SELECTED";
            }
            else if (nEventID == FE_EVENT_LIST_SELECTED) {
                Result = "LIST_SELECTED";
            }
            else if (nEventID == FE_EVENT_GAME_SELECTED) {
                Result = "GAME_SELECTED";
            }
            else {
                Result = "";
            }

            return Result;
        }

        public void a()
        {
            WriteToFile("Plugin????", sLogFile);
        }

        /// <summary>
        /// Returns false when Settings.ini is missing, the controller cannot be reached or FE_START
        /// fails; InfoPtr is not read.
        /// </summary>
        public bool Initialize(IntPtr InfoPtr)
        {
            sLEDBlinkyFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\LEDBLinky\\"; //must follow final "\"
            
            string SettingsFile = sLEDBlinkyFilePath + "Settings.ini";

            if (File.Exists(SettingsFile) == false) {
                WriteToFile("Missing [" + SettingsFile + "].", DefaultLogFileName());
                return false;
            }

            IniReader SettingsReader = new IniReader(SettingsFile);
            sLogFile = SettingsReader.ReadString("OtherSettings", "LogFile", "");

            // A bare name such as "run.log" has no directory part, so it is placed in the
            // controller folder; a value that includes a folder is used as is.
            if (sLogFile.Length > 0 && Path.GetDirectoryName(sLogFile).Length == 0) {
                sLogFile = sLEDBlinkyFilePath + sLogFile;
            }

            // Only the value 1 turns verbose logging on; a missing or different value leaves it
            // off.
            bVerbose = SettingsReader.ReadInteger("OtherSettings", "Verbose", 0) == 1;

            // Empty text writes a bare time stamp line that marks a new session in the log.
            WriteToFile("", sLogFile);
            WriteToFile("LEDBlinky GameEx Plugin v" + PluginInfo.Version, sLogFile);

            if (LaunchLEDBlinky() == false) {
                //failed
                return false;
            }

            if (SendMsgToLEDBlinky(FE_EVENT_FE_START, "", PROCESS_EVENT_ASYNC) == false) {
                //failed
                return false;
            }

            // A configured MAME folder makes "MAME" the assumed emulator, so game starts name
            // their emulator only when a different one appears.
            if (SettingsReader.ReadString("MAMEConfig", "Mame_cfg_folder", "").Length > 0) {
                sLastEmulator = "MAME";

                // A failure here still lets Initialize succeed; only a failed FE_START makes it
                // fail.
                if (SendMsgToLEDBlinky(FE_EVENT_EMULATOR_SELECTED, "MAME", PROCESS_EVENT_ASYNC) == false) {
                    //failed
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts the configuration tool with the argument "3" and does not wait for it; a start
        /// failure is shown in a message box.
        /// </summary>
        public void Configure()
        {
            Process Config;
            string ConfigEXE = Directory.GetCurrentDirectory() + "\\plugins\\LEDBLinky\\LEDBlinkyConfig.exe";

            Config = new Process();

            try {
                Config.StartInfo.FileName = ConfigEXE;
                Config.StartInfo.Arguments = "3";
                Config.Start();
            }
            catch (Exception ex) {
                Interaction.MsgBox("Unable to launch [" + ConfigEXE + "].\r\n\r\nError: " + ex.Message, MsgBoxStyle.Exclamation, "LEDBlinky");
            }
        }

        /// <summary>
        /// Sends LIST_SELECTED with no parameters, so it is exempt from duplicate suppression;
        /// MenuNumber is not used.
        /// </summary>
        public bool Event_MenuChange(int MenuNumber)
        {
            if (LaunchLEDBlinky() == false) {
                return true;
            }

            //don't wait on this event
            return SendMsgToLEDBlinky(FE_EVENT_LIST_SELECTED, "", PROCESS_EVENT_ASYNC) | true; //don't fail
        }

        /// <summary>
        /// Records the emulator upper-cased while the message carries EmuName as given; a later
        /// Event_GameRun for the same emulator then sends the ROM name alone.
        /// </summary>
        public bool Event_EmulatorLoad(string EmuName)
        {
            if (LaunchLEDBlinky() == false) {
                return true;
            }

            sLastEmulator = Strings.UCase(EmuName);

            return SendMsgToLEDBlinky(FE_EVENT_EMULATOR_SELECTED, EmuName, PROCESS_EVENT_ASYNC) | true; //don't fail
        }

        public void Event_App_Exit()
        {
            if (LaunchLEDBlinky() == false) {
                return;
            }

            // The comparisons in SendMsgToLEDBlinky treat null like "", so the message is just the
            // event id.
            SendMsgToLEDBlinky(FE_EVENT_FE_QUIT, null, PROCESS_EVENT_ASYNC);
        }

        public void Event_Timer(IntPtr InfoPtr)
        {
        }

        public void Event_GameShowInfo(IntPtr InfoPtr)
        {
        }

        /// <summary>
        /// Copies the host's game record into Game_Info and sends GAME_SELECTED with the
        /// upper-cased ROM name.
        /// </summary>
        public void Event_GameSelect(IntPtr InfoPtr)
        {
            Game_Info Info = new Game_Info();

            // InfoPtr must point to a structure laid out like Game_Info; the target type is taken
            // from a default instance.
            object BoxedInfo = Marshal.PtrToStructure(InfoPtr, Info.GetType());

            // Falls back to an all-empty record if unmarshalling yields null.
            Info = (BoxedInfo == null) ? default(Game_Info) : (Game_Info)BoxedInfo;

            if (LaunchLEDBlinky() == false) {
                return;
            }

            SendMsgToLEDBlinky(FE_EVENT_GAME_SELECTED, Strings.UCase(Info.ROMName), PROCESS_EVENT_ASYNC);
        }

        /// <summary>
        /// Sends GAME_START unless a screensaver is running, and always returns true.
        /// </summary>
        public bool Event_GameRun(IntPtr InfoPtr)
        {
            bool Result;
            Game_Info Info = new Game_Info();

            object BoxedInfo = Marshal.PtrToStructure(InfoPtr, Info.GetType());

            Info = (BoxedInfo == null) ? default(Game_Info) : (Game_Info)BoxedInfo;

            string EmuName = Strings.UCase(Info.EmulatorName);

            if (bScreensaverRunning) {
                Result = true;
                return Result;
            }

            if (LaunchLEDBlinky() == false) {
                Result = true;
                return Result;
            }

            // Both names are upper-case, so with last emulator "MAME" a ROM "pacman" on emulator
            // "Mame" gives "3~PACMAN"; on an emulator "emu2" it gives "3~PACMAN~EMU2" and records
            // EMU2.
            if (Operators.CompareString(EmuName, sLastEmulator, false) != 0) {
                sLastEmulator = EmuName;

                SendMsgToLEDBlinky(FE_EVENT_GAME_START, Strings.UCase(Info.ROMName) + "~" + EmuName, PROCESS_EVENT_ASYNC);
            }
            else {
                SendMsgToLEDBlinky(FE_EVENT_GAME_START, Strings.UCase(Info.ROMName), PROCESS_EVENT_ASYNC);
            }

            Result = true;

            return Result;
        }

        /// <summary>
        /// Sends GAME_QUIT with no parameters; InfoPtr is not read, and two quits with nothing
        /// between them collapse into one through duplicate suppression.
        /// </summary>
        public void Event_GameExit(IntPtr InfoPtr)
        {
           if (LaunchLEDBlinky() == false) {
                return;
            }

            SendMsgToLEDBlinky(FE_EVENT_GAME_QUIT, null, PROCESS_EVENT_ASYNC);
        }

        /// <summary>
        /// Type 1 starts and type 2 ends the screensaver; other values send nothing and leave the
        /// flag unchanged. The flag changes even if the send fails, but nothing happens when the
        /// controller cannot be reached.
        /// </summary>
        public bool Event_ScreenSaver(int Type)
        {
            if (LaunchLEDBlinky() == false) {
                return true;
            }

            switch (Type) {
                case 1: {
                    SendMsgToLEDBlinky(FE_EVENT_SCREENSAVER_START, null, PROCESS_EVENT_ASYNC);

                    bScreensaverRunning = true;
                    break;
                }

                case 2: {
                    SendMsgToLEDBlinky(FE_EVENT_SCREENSAVER_QUIT, null, PROCESS_EVENT_ASYNC);

                    bScreensaverRunning = false;
                    break;
                }
            }

            return true; //don't fail
        }

        /// <summary>
        /// Accepts every button state without acting on it.
        /// </summary>
        public bool Input_Joystick(bool[] Buttons)
        {
            return true;
        }

        /// <summary>
        /// Every control type falls through to return true, and no case changes state.
        /// </summary>
        public bool Event_GameExControl(int Type)
        {
            switch ((GameExControl_Type)Type) {
                case GameExControl_Type.Up: {
                        break;
                    }
                case GameExControl_Type.Down: {
                        break;
                    }
                case GameExControl_Type.Left: {
                        break;
                    }
                case GameExControl_Type.Right: {
                        break;
                    }
                case GameExControl_Type.SelectEnter: {
                        break;
                    }
                case GameExControl_Type.Back: {
                        break;
                    }
                case GameExControl_Type.Home: {
                        break;
                    }
                case GameExControl_Type.PageUp: {
                        break;
                    }
                case GameExControl_Type.PageDown: {
                        break;
                    }
                case GameExControl_Type.AlphaPageUp: {
                        break;
                    }
                case GameExControl_Type.AlphaPageDown: {
                        break;
                    }
                case GameExControl_Type.VolumeUp: {
                        break;
                    }
                case GameExControl_Type.VolumeDown: {
                        break;
                    }
            }

            return true; //don't fail
        }

        public bool Input_Keyboard(int code, bool usingdirectinput)
        {
            return true;
        }

        /// <summary>
        /// Layout must match the host record read through InfoPtr in Event_GameSelect and
        /// Event_GameRun; only EmulatorName and ROMName are used.
        /// </summary>
        public struct Game_Info
        {
            public string EmulatorName;
            public string GameName;
            public string ROMPath;
            public string ROMName;
            public Database GameData;
            public Mame_Info MameInfo;
        }

        public struct Database
        {
            public string Category;
            public string Year;
            public string Developer;
            public string Description;
        }

        public struct Mame_Info
        {
            public string Players;
            public string Control;
            public string ParentRom;
        }

        public enum GameExControl_Type : int
        {
            Up, Down, Left, Right, SelectEnter, Back, Home, PageUp, PageDown, AlphaPageUp, AlphaPageDown, VolumeUp, VolumeDown
        }

        public void Event_MAMEListUpdate(int Type, string MAMEROMPath, string MAMEPath, string MAMEExe)
        {
            switch (Type) {
                case 0: {
                    break;
                }
                case 1: {
                    break;
                }
            }
        }

        public enum App_CMD_Type : int
        {
            ExitGameEx, ShutdownPC, RestartPC, Minimize, Restore, ShowPicture, ShowWebPage, PlayAudioFile, LoadSnapImage, LoadBackgroundImage, MsgBox
        }

        private void App_RunCommand(App_CMD_Type Type, int CMD_int, string CMD_String, string CMD_String2)
        {
            switch (Type) {
                case App_CMD_Type.ExitGameEx: {
                        break;
                    }

                case App_CMD_Type.ShutdownPC: {
                        break;
                    }

                case App_CMD_Type.RestartPC: {
                        break;
                    }

                case App_CMD_Type.Minimize: {
                        break;
                    }

                case App_CMD_Type.Restore: {
                        break;
                    }
                case App_CMD_Type.ShowPicture: {
                        break;
                    }

                case App_CMD_Type.ShowWebPage: {
                        break;
                    }

                case App_CMD_Type.PlayAudioFile: {
                        break;
                    }

                case App_CMD_Type.LoadSnapImage: {
                        break;
                    }

                case App_CMD_Type.LoadBackgroundImage: {
                        break;
                    }

                case App_CMD_Type.MsgBox: {
                        break;
                    }
            }
        }

        /// <summary>
        /// Each read removes an item, so reading this property has a side effect; an empty queue
        /// gives "".
        /// </summary>
        public string App_GetEvent
        {
            get
            {
                return _App_GetEvent();
            }
        }

        /// <summary>
        /// First in, first out: returns element 0 as a string and removes it.
        /// </summary>
        private string _App_GetEvent()
        {
            string Result = "";

            if (GameExEventQueue.Count > 0) {
                Result = Convert.ToString(GameExEventQueue[0]);
                GameExEventQueue.RemoveAt(0);
            }

            return Result;
        }

        /// <summary>
        /// Suppressing finalization means ~Plugin runs only for instances that were never disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed == false) {
            }

            disposed = true;
        }

        /// <summary>
        /// These properties return the PluginInfo constants so the host can read metadata from an
        /// instance.
        /// </summary>
        public string Name
        {
            get
            {
                return PluginInfo.Name;
            }
        }

        public string Version
        {
            get
            {
                return PluginInfo.Version;
            }
        }

        public string Author
        {
            get
            {
                return PluginInfo.Author;
            }
        }

        public string Description
        {
            get
            {
                return PluginInfo.Description;
            }
        }

        public Plugin_Type PluginType
        {
            get
            {
                return PluginInfo.PluginType;
            }
        }

        public string PluginVersion
        {
            get
            {
                return PluginInfo.PluginVersion;
            }
        }

        /// <summary>
        /// Runs Dispose(false) only when Dispose() was not called first.
        /// </summary>
        ~Plugin()
        {
            Dispose(false);
        }
    }
}
