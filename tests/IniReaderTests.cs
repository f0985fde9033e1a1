/*
 * Checks IniReader on one temporary INI file: names match in any case with padding trimmed, and
 * missing or non-numeric entries give the default.
 */
using System.IO;
using GameEx;
using Xunit;

public class IniReaderTests
{
    [Fact]
    public void MatchesNamesInAnyCaseAndFallsBackToDefaults()
    {
        string SettingsFile = Path.GetTempFileName();

        File.WriteAllText(SettingsFile, "[MAMEConfig]\nLogFile=wrong\n[ othersettings ]\n  logfile =  gx.log  \nVerbose=yes\n");
        IniReader Reader = new IniReader(SettingsFile);

        Assert.Equal("gx.log", Reader.ReadString("OtherSettings", "LogFile", ""));
        Assert.Equal("none", Reader.ReadString("OtherSettings", "Missing", "none"));
        Assert.Equal("none", Reader.ReadString("Missing", "LogFile", "none"));
        // Verbose=yes is not a whole number, so 3 comes back.
        Assert.Equal(3, Reader.ReadInteger("OtherSettings", "Verbose", 3));
        File.Delete(SettingsFile);
    }
}
