// Example front end: it does a front end's part for the plugin and no more. It loads
// plugins/LEDBlinky_GX.dll from its own folder, creates GameEx.Plugin late-bound, initializes it
// and then makes one call to it for each command that it reads from standard input.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

static class FrontEnd
{
    const string Usage = "Commands: menu N | emulator NAME | select ROM EMULATOR | run ROM EMULATOR | gameexit | saver N | configure | quit";

    static Assembly PluginAssembly;

    // A structure of the plugin's, with the fields named, in unmanaged memory, as the plugin reads it.
    static IntPtr ToUnmanaged(string TypeName, params string[] Fields)
    {
        Type InfoType = PluginAssembly.GetType(TypeName);
        object Info = Activator.CreateInstance(InfoType);
        IntPtr Result = Marshal.AllocHGlobal(Marshal.SizeOf(InfoType));

        for (int i = 0; i < Fields.Length; i += 2) {
            InfoType.GetField(Fields[i]).SetValue(Info, Fields[i + 1]);
        }
        Marshal.StructureToPtr(Info, Result, false);
        return Result;
    }

    static void Main()
    {
        string Folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string Line;
        string Event;

        PluginAssembly = Assembly.LoadFrom(Path.Combine(Folder, "plugins", "LEDBlinky_GX.dll"));
        dynamic Plugin = Activator.CreateInstance(PluginAssembly.GetType("GameEx.Plugin"));

        Console.WriteLine(Plugin.Name + " " + Plugin.Version + " by " + Plugin.Author + ": " + Plugin.Description);
        Console.WriteLine("PluginType " + Plugin.PluginType + ", PluginVersion " + Plugin.PluginVersion);
        Plugin.GameExEventQueue = new ArrayList();
        Console.WriteLine("Initialize: " + Plugin.Initialize(ToUnmanaged("GameEx.GameExInfo", "GameExVersion", "example")));

        while ((Line = Console.ReadLine()) != null && Line.Trim() != "quit") {
            string[] Words = Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int Number;

            // A command is its word followed by the number of words that it takes.
            switch (Words.Length == 0 ? "" : Words[0] + Words.Length) {
                case "menu2" when int.TryParse(Words[1], out Number):
                    Console.WriteLine("Event_MenuChange: " + Plugin.Event_MenuChange(Number));
                    break;
                case "emulator2":
                    Console.WriteLine("Event_EmulatorLoad: " + Plugin.Event_EmulatorLoad(Words[1]));
                    break;
                case "select3":
                    Plugin.Event_GameSelect(ToUnmanaged("GameEx.Plugin+Game_Info", "ROMName", Words[1], "EmulatorName", Words[2]));
                    break;
                case "run3":
                    Console.WriteLine("Event_GameRun: " + Plugin.Event_GameRun(ToUnmanaged("GameEx.Plugin+Game_Info", "ROMName", Words[1], "EmulatorName", Words[2])));
                    break;
                case "gameexit1":
                    Plugin.Event_GameExit(IntPtr.Zero);
                    break;
                case "saver2" when int.TryParse(Words[1], out Number):
                    Console.WriteLine("Event_ScreenSaver: " + Plugin.Event_ScreenSaver(Number));
                    break;
                case "configure1":
                    Plugin.Configure();
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }

            while ((Event = Plugin.App_GetEvent) != "") {
                Console.WriteLine("App_GetEvent: " + Event);
            }
        }

        Plugin.Event_App_Exit();
        Plugin.Dispose();
    }
}
