using System;
using System.IO;
using Microsoft.VisualBasic.CompilerServices;

namespace GameEx
{
    /// <summary>
    /// Reads a Windows INI file: [Section] headers and Key=Value lines.
    /// </summary>
    public class IniReader
    {
        private string[] sLines;

        public IniReader(string FileName)
        {
            sLines = File.ReadAllLines(FileName);
        }

        //---------------------------------------------------
        public string ReadString(string Section, string Key, string Default)
        {
            string Result = Default;
            string sSection = "";
            int nEquals;

            foreach (string sLine in sLines) {
                string sText = sLine.Trim();

                nEquals = sText.IndexOf('=');

                // Section and key names match whatever their case, and the value is trimmed.
                if (sText.StartsWith("[") && sText.EndsWith("]")) {
                    sSection = sText.Substring(1, sText.Length - 2).Trim();
                }
                else if (nEquals > 0 && Operators.CompareString(sSection, Section, true) == 0 &&
                    Operators.CompareString(sText.Substring(0, nEquals).Trim(), Key, true) == 0) {
                    Result = sText.Substring(nEquals + 1).Trim();
                    break;
                }
            }

            return Result;
        }

        //---------------------------------------------------
        public int ReadInteger(string Section, string Key, int Default)
        {
            int Result;

            // A missing key or a value that is not a whole number gives the default.
            if (int.TryParse(ReadString(Section, Key, ""), out Result) == false) {
                Result = Default;
            }

            return Result;
        }
    }
}
