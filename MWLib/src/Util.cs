/*
 * Provides stateless static helpers for building and parsing macro text. They convert between
 * keyboard HID usage codes and characters, turn an ASCII string into space-separated hex tokens,
 * and prefix such token runs with length counts. AsciiToHidMacro2 emits the tokens that MBCount
 * and MBCount2 count through BinToHex, and BuildLayerMacro joins two counted runs into one string.
 * The other members handle quoting, tab indentation, whitespace trimming, hex and binary
 * conversion, simple comparisons, file logging and process lookup. Lookup tables are rebuilt
 * inside each call, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Diags = System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows.Forms;

namespace MWLib
{
    public static class Util
    {
        /// <summary>
        /// Maps a HID usage code to a character code by indexing a table built on every call. Codes
        /// up to 0x64 give the unshifted character, and codes in the upper block give the shifted
        /// one. For example, 0x04 returns 97 ('a') and 0xF1 returns 65 ('A').
        /// </summary>
        public static int HidToAscii(int hidval)
        {
            // The table has 512 slots, but only the first 256 are preset to -1. An unmapped code
            // below 256 therefore returns -1, an unmapped code from 256 to 511 returns 0, and
            // codes outside 0 to 511 throw IndexOutOfRangeException.
            var dic = new int[512];

            for (int i = 0; i < 256; ++i)
            {
                dic[i] = -1;
            }

            // Non-printing results are stored as ASCII values: 0x2b gives 9 (tab), 0x2c gives 32
            // (space) and 0x58 gives 13 (carriage return). Keypad codes 0x54 to 0x63 repeat the
            // operator, digit and period characters.
            dic[0x04] = 'a';
            dic[0x05] = 'b';
            dic[0x06] = 'c';
            dic[0x07] = 'd';
            dic[0x08] = 'e';
            dic[0x09] = 'f';
            dic[0x0a] = 'g';
            dic[0x0b] = 'h';
            dic[0x0c] = 'i';
            dic[0x0d] = 'j';
            dic[0x0e] = 'k';
            dic[0x0f] = 'l';
            dic[0x10] = 'm';
            dic[0x11] = 'n';
            dic[0x12] = 'o';
            dic[0x13] = 'p';
            dic[0x14] = 'q';
            dic[0x15] = 'r';
            dic[0x16] = 's';
            dic[0x17] = 't';
            dic[0x18] = 'u';
            dic[0x19] = 'v';
            dic[0x1a] = 'w';
            dic[0x1b] = 'x';
            dic[0x1c] = 'y';
            dic[0x1d] = 'z';
            dic[0x1e] = '1';
            dic[0x1f] = '2';
            dic[0x20] = '3';
            dic[0x21] = '4';
            dic[0x22] = '5';
            dic[0x23] = '6';
            dic[0x24] = '7';
            dic[0x25] = '8';
            dic[0x26] = '9';
            dic[0x27] = '0';
            dic[0x2b] = 0x09;
            dic[0x2c] = 0x20;
            dic[0x2d] = '-';
            dic[0x2e] = '=';
            dic[0x2f] = '[';
            dic[0x30] = ']';
            dic[0x31] = 0x5c;
            dic[0x33] = ';';
            dic[0x34] = '\'';
            dic[0x35] = '`';
            dic[0x36] = ',';
            dic[0x37] = '.';
            dic[0x38] = '/';
            dic[0x54] = '/';
            dic[0x55] = '*';
            dic[0x56] = '-';
            dic[0x57] = '+';
            dic[0x58] = 0x0d;
            dic[0x59] = '1';
            dic[0x5a] = '2';
            dic[0x5b] = '3';
            dic[0x5c] = '4';
            dic[0x5d] = '5';
            dic[0x5e] = '6';
            dic[0x5f] = '7';
            dic[0x60] = '8';
            dic[0x61] = '9';
            dic[0x62] = '0';
            dic[0x63] = '.';
            dic[0x64] = 0x5c;

            // Each shifted entry sits 0xED above its unshifted key. So 0x1e '1' pairs with 0x10b
            // '!', and the tab at 0x2b pairs with the tab at 0x118.
            dic[0xF1] = 'A';
            dic[0xF2] = 'B';
            dic[0xF3] = 'C';
            dic[0xF4] = 'D';
            dic[0xF5] = 'E';
            dic[0xF6] = 'F';
            dic[0xF7] = 'G';
            dic[0xF8] = 'H';
            dic[0xF9] = 'I';
            dic[0xFA] = 'J';
            dic[0xFB] = 'K';
            dic[0xFC] = 'L';
            dic[0xFD] = 'M';
            dic[0xFE] = 'N';
            dic[0xFF] = 'O';
            dic[0x100] = 'P';
            dic[0x101] = 'Q';
            dic[0x102] = 'R';
            dic[0x103] = 'S';
            dic[0x104] = 'T';
            dic[0x105] = 'U';
            dic[0x106] = 'V';
            dic[0x107] = 'W';
            dic[0x108] = 'X';
            dic[0x109] = 'Y';
            dic[0x10a] = 'Z';
            dic[0x10b] = '!';
            dic[0x10c] = '@';
            dic[0x10d] = '#';
            dic[0x10e] = '$';
            dic[0x10f] = '%';
            dic[0x110] = '^';
            dic[0x111] = '&';
            dic[0x112] = '*';
            dic[0x113] = '(';
            dic[0x114] = ')';
            dic[0x118] = 0x09;
            dic[0x119] = 0x20;
            dic[0x11a] = '_';
            dic[0x11b] = '+';
            dic[0x11c] = '{';
            dic[0x11d] = '}';
            dic[0x11e] = '|';
            dic[0x120] = ':';
            dic[0x121] = '\"';
            dic[0x122] = '~';
            dic[0x123] = '<';
            dic[0x124] = '>';
            dic[0x125] = '?';
            dic[0x141] = '/';
            dic[0x142] = '*';
            dic[0x143] = '-';
            dic[0x144] = '+';
            dic[0x145] = 0x0d;
            dic[0x146] = '1';
            dic[0x147] = '2';
            dic[0x148] = '3';
            dic[0x149] = '4';
            dic[0x14a] = '5';
            dic[0x14b] = '6';
            dic[0x14c] = '7';
            dic[0x14d] = '8';
            dic[0x14e] = '9';
            dic[0x14f] = '0';
            dic[0x150] = '.';
            dic[0x151] = 0x7c;

            return dic[hidval];
        }

        /// <summary>
        /// Converts text into two-digit hex tokens separated by spaces. Each character becomes its
        /// code, "FE" and its code again, and runs of characters needing shift are opened by "E1"
        /// and closed by "FE E1". For "aB" the result is "04 FE 04 E1 05 FE 05 FE E1 ", with a
        /// trailing space. A character with no table entry yields an empty code, giving " FE  ",
        /// and a null argument throws when its length is read.
        /// </summary>
        public static string AsciiToHidMacro2(string asciimacro)
        {
            // Both tables are indexed by character code. An empty entry means the character has no
            // mapping, and its needshift stays false.
            var ascii = new string[256];
            bool[] needshift = new bool[256];

            for (var i = 0; i < 256; ++i)
            {
                ascii[i] = string.Empty;
                needshift[i] = false;
            }

            // tab = 09
            ascii[0x09] = "2B";
            ascii[0x0A] = "28";
            ascii[0x0D] = "28";
            ascii[0x20] = "2C";
            ascii['!'] = "1E"; needshift['!'] = true;
            ascii['\"'] = "34"; needshift['\"'] = true;
            ascii['#'] = "20"; needshift['#'] = true;
            ascii['$'] = "21"; needshift['$'] = true;
            ascii['%'] = "22"; needshift['%'] = true;
            ascii['&'] = "24"; needshift['&'] = true;
            ascii['\''] = "34";
            ascii['('] = "26"; needshift['('] = true;
            ascii[')'] = "27"; needshift[')'] = true;
            ascii['*'] = "25"; needshift['*'] = true;
            ascii['+'] = "2E"; needshift['+'] = true;
            ascii[','] = "36";
            ascii['-'] = "2D";
            ascii['.'] = "37";
            ascii['/'] = "38";

            ascii['0'] = "27";
            ascii['1'] = "1E";
            ascii['2'] = "1F";
            ascii['3'] = "20";
            ascii['4'] = "21";
            ascii['5'] = "22";
            ascii['6'] = "23";
            ascii['7'] = "24";
            ascii['8'] = "25";
            ascii['9'] = "26";

            ascii[':'] = "33"; needshift[':'] = true;
            ascii[';'] = "33";
            ascii['<'] = "36"; needshift['<'] = true;
            ascii['='] = "2E";
            ascii['>'] = "37"; needshift['>'] = true;
            ascii['?'] = "38"; needshift['?'] = true;

            ascii['@'] = "1F"; needshift['@'] = true;
            ascii['A'] = "04"; needshift['A'] = true;
            ascii['B'] = "05"; needshift['B'] = true;
            ascii['C'] = "06"; needshift['C'] = true;
            ascii['D'] = "07"; needshift['D'] = true;
            ascii['E'] = "08"; needshift['E'] = true;
            ascii['F'] = "09"; needshift['F'] = true;
            ascii['G'] = "0A"; needshift['G'] = true;
            ascii['H'] = "0B"; needshift['H'] = true;
            ascii['I'] = "0C"; needshift['I'] = true;
            ascii['J'] = "0D"; needshift['J'] = true;
            ascii['K'] = "0E"; needshift['K'] = true;
            ascii['L'] = "0F"; needshift['L'] = true;
            ascii['M'] = "10"; needshift['M'] = true;
            ascii['N'] = "11"; needshift['N'] = true;
            ascii['O'] = "12"; needshift['O'] = true;
            ascii['P'] = "13"; needshift['P'] = true;
            ascii['Q'] = "14"; needshift['Q'] = true;
            ascii['R'] = "15"; needshift['R'] = true;
            ascii['S'] = "16"; needshift['S'] = true;
            ascii['T'] = "17"; needshift['T'] = true;
            ascii['U'] = "18"; needshift['U'] = true;
            ascii['V'] = "19"; needshift['V'] = true;
            ascii['W'] = "1A"; needshift['W'] = true;
            ascii['X'] = "1B"; needshift['X'] = true;
            ascii['Y'] = "1C"; needshift['Y'] = true;
            ascii['Z'] = "1D"; needshift['Z'] = true;

            ascii['['] = "2F";
            ascii['\\'] = "31";
            ascii[']'] = "30";
            ascii['^'] = "23"; needshift['^'] = true;
            ascii['_'] = "2D"; needshift['_'] = true;
            ascii['`'] = "35";

            ascii['a'] = "04";
            ascii['b'] = "05";
            ascii['c'] = "06";
            ascii['d'] = "07";
            ascii['e'] = "08";
            ascii['f'] = "09";
            ascii['g'] = "0A";
            ascii['h'] = "0B";
            ascii['i'] = "0C";
            ascii['j'] = "0D";
            ascii['k'] = "0E";
            ascii['l'] = "0F";
            ascii['m'] = "10";
            ascii['n'] = "11";
            ascii['o'] = "12";
            ascii['p'] = "13";
            ascii['q'] = "14";
            ascii['r'] = "15";
            ascii['s'] = "16";
            ascii['t'] = "17";
            ascii['u'] = "18";
            ascii['v'] = "19";
            ascii['w'] = "1A";
            ascii['x'] = "1B";
            ascii['y'] = "1C";
            ascii['z'] = "1D";
            ascii['{'] = "2F"; needshift['{'] = true;
            ascii['|'] = "31"; needshift['|'] = true;
            ascii['}'] = "30"; needshift['}'] = true;
            ascii['~'] = "35"; needshift['~'] = true;

            string raw = string.Empty;

            string remainingMacro = asciimacro;
            // shifted records whether an E1 run is open. Consecutive shifted characters such as
            // "AB" therefore share one opening E1 and one closing FE E1.
            bool shifted = false;
            while (remainingMacro.Length > 0)
            {
                // The character is cast to byte, so a code above 255 wraps into 0 to 255 before
                // lookup. For example, U+0141 reads the entry for 0x41.
                int sym = (byte)remainingMacro[0];
                if (needshift[sym])
                {
                    if (!shifted)
                    {
                        raw += "E1 " + ascii[sym] + " FE " + ascii[sym] + " ";
                        shifted = true;
                    }
                    else
                    {
                        raw += ascii[sym] + " FE " + ascii[sym] + " ";
                    }
                }
                else if (shifted)
                {
                    // Leaving a shifted run, FE E1 is emitted before the unshifted character's own
                    // tokens.
                    raw += "FE E1 " + ascii[sym] + " FE " + ascii[sym] + " ";
                    shifted = false;
                }
                else
                {
                    raw += ascii[sym] + " FE " + ascii[sym] + " ";
                }

                remainingMacro = remainingMacro.Remove(0, 1);
            }
            // A run still open at the end of the text is closed here, so every E1 has a matching
            // FE E1.
            if (shifted)
            {
                raw += "FE E1 ";
                shifted = false;
            }

            return raw;
        }

        /// <summary>
        /// Strings longer than 120 characters keep their first 120 and gain "...]", giving 124
        /// characters. Shorter or equal strings return unchanged, and null throws.
        /// </summary>
        public static string TruncateTag(string s)
        {
            if (s.Length > 120)
                return s.Substring(0, 120) + "...]";
            else
                return s;
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits with no separator. For example, {0x0A,
        /// 0xFF} gives "0aff", and an empty array gives an empty string.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        // Enviroment Variables

        public static void LogMessageToFile(string msg)
        {
            // The log sits directly in the folder named by the TEMP environment variable. A
            // backslash is added when missing so the file name is not joined onto the folder name.
            string appdatatemp = Environment.GetEnvironmentVariable("TEMP");
            if (!appdatatemp.EndsWith("\\")) appdatatemp = appdatatemp + "\\";
            // File.AppendText creates the file if needed and appends to it. The finally block
            // closes the writer even when formatting or writing throws.
            var sw = File.AppendText(appdatatemp + "MW3Log.txt");

            try
            {
                // Each entry is the local time in general date-time format, a colon, the message
                // and a trailing period.
                string logLine = string.Format("{0:G}: {1}.", DateTime.Now, msg);
                sw.WriteLine(logLine);
            }
            finally
            {
                sw.Close();
            }
        }


        /// <summary>
        /// Returns the first running process whose name contains name as a case-sensitive
        /// substring, or null when none matches. With several matches, the one returned depends on
        /// the order GetProcesses enumerates them.
        /// </summary>
        public static Diags.Process GetProcess(string name)
        {
            Diags.Process proc = null;
            foreach (Diags.Process pl in Diags.Process.GetProcesses())
            {
                if (pl.ProcessName.Contains(name))
                {
                    proc = pl;
                    break;
                }
            }
            return proc;
        }

        /// <summary>
        /// Counts only leading tab characters and stops at the first other character. For example,
        /// "\t\tx\t" gives 2 and an empty string gives 0.
        /// </summary>
        public static int CountTabsStr(string s)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)    // For each character.            
            {
                if (!s[i].Equals('\t')) break;
                count++;
            }
            return (count);
        }

        /// <summary>
        /// Splits on CRLF, LF or CR, with CRLF listed first so it counts as one break. Empty
        /// entries are removed, so blank lines disappear, and null gives an empty list.
        /// </summary>
        public static List<string> SplitScrLines(string s)
        {
            if (s == null) s = "";
            return new List<string>(s.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Returns false for null or empty input; otherwise returns true when any character is in
        /// the platform's invalid path character set.
        /// </summary>
        public static bool FilePathHasInvalidChars(string path)
        {
            return (!String.IsNullOrEmpty(path) && path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0);
        }

        /// <summary>
        /// Builds a length prefix from the number of space-separated tokens. 1 to 254 tokens give
        /// one two-digit hex byte, 255 to 65534 give "FF" followed by the high and low bytes, and
        /// 65535 or more give an empty string. Null or empty input gives "00".
        /// </summary>
        public static string MBCount(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return "00";
            }
            string macroLen = string.Empty;
            // Splitting on single spaces also counts empty tokens, so a double space or a trailing
            // space adds one to the count.
            string[] sa = System.Text.RegularExpressions.Regex.Split(s, " ");
            if (System.Linq.Enumerable.Count<string>(sa) > 0 && System.Linq.Enumerable.Count<string>(sa) < 255)
            {
                macroLen = Util.BinToHex((byte)System.Linq.Enumerable.Count<string>(sa));
            }
            else if (System.Linq.Enumerable.Count<string>(sa) > 254 && System.Linq.Enumerable.Count<string>(sa) < 65535)
            {
                // Example: 300 tokens is 0x012C, giving lsb 0x2C, msb 0x01 and the prefix "FF 01
                // 2C".
                byte lsb = (byte)System.Linq.Enumerable.Count<string>(sa);
                byte msb = (byte)(System.Linq.Enumerable.Count<string>(sa) >> 8);
                macroLen = "FF " + Util.BinToHex(msb) + " " + Util.BinToHex(lsb);
            }

            return macroLen;
        }

        /// <summary>
        /// Single-byte form of the token count with no escape. The count is cast to byte, so 255
        /// gives "FF" and 256 wraps to "00", and null or empty input also gives "00".
        /// </summary>
        public static string MBCount2(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return "00";
            }
            string macroLen = string.Empty;
            string[] sa = System.Text.RegularExpressions.Regex.Split(s, " ");
            if (System.Linq.Enumerable.Count<string>(sa) > 0)
            {
                macroLen = Util.BinToHex((byte)System.Linq.Enumerable.Count<string>(sa));
            }
            return macroLen;
        }

        /// <summary>
        /// Writes into LayerMacro the make count, the break count and then both sequences,
        /// separated by spaces. For make "04 FE 04" and an empty break this gives "03 00 04 FE 04 "
        /// before trimming, and Trim removes the trailing space left by the empty break.
        /// </summary>
        public static void BuildLayerMacro(string makeMacro, string breakMacro, ref string LayerMacro)
        {
            LayerMacro = MBCount(makeMacro) + " " + MBCount2(breakMacro) + " " + makeMacro + " " + breakMacro;
            LayerMacro = LayerMacro.Trim();
        }

        /// <summary>
        /// Returns true when the string holds at least one character other than a space, and false
        /// when it is empty or made only of spaces. Tabs count as content, and null throws when
        /// enumerated.
        /// </summary>
        public static bool ContainNothingButSpacesOrEmpty(string raw)
        {
            bool containsStuff = false;
            if (raw == string.Empty)
                containsStuff = false;
            else
            {
                foreach (char nxtChar in raw)
                {
                    if (nxtChar != ' ')
                    {
                        containsStuff = true;
                        break;
                    }
                }
            }
            return containsStuff;
        }

        /// <summary>
        /// Builds a Path from an array of strings.
        /// Should be used instead of the Path mumbo jumbo
        /// </summary>
        /// <param name="paths">An array of the strings to add to the path</param>

        public static string BuildFilePath(String[] paths)
        {
            // Combines the parts left to right, starting from an empty path. Path.Combine drops
            // earlier parts when a later part is rooted, so {"a", "C:\b"} yields "C:\b".
            String tempPath = "";
            foreach (String nextPath in paths)
                tempPath = Path.Combine(tempPath, nextPath);

            return tempPath;
        }

        /// <summary>
        /// Prefixes every entry of the list in place with manyTabs tab characters. A zero or
        /// negative count leaves the entries unchanged.
        /// </summary>
        public static void AddTabTo(ref List<string> strList, int manyTabs)
        {
            string tabs = string.Empty;
            for (int i = 0; i < manyTabs; i++)
            {
                tabs = tabs + "\t";
            }
            for (int i = 0; i < strList.Count(); i++)
            {
                strList[i] = tabs + strList[i];
            }
        }

        /// <summary>
        /// Works like the two-argument form, but when VBcommentLine is true a single quote goes
        /// between the tabs and the text. For example, 2 tabs turn "x" into tab, tab, 'x.
        /// </summary>
        public static void AddTabTo(ref List<string> strList, int manyTabs, bool VBcommentLine)
        {
            string tabs = string.Empty;
            for (int i = 0; i < manyTabs; i++)
            {
                tabs = tabs + "\t";
            }
            if (!VBcommentLine)
            {
                for (int i = 0; i < strList.Count(); i++)
                {
                    strList[i] = tabs + strList[i];
                }
            }
            else
            {
                for (int i = 0; i < strList.Count(); i++)
                {
                    strList[i] = tabs + "'" + strList[i];
                }
            }
        }

        /// <summary>
        /// Modifies the passed list in place and returns that same list instance, not a copy.
        /// </summary>
        public static List<string> AddTabTo(List<string> strList, int manyTabs)
        {
            string tabs = string.Empty;
            for (int i = 0; i < manyTabs; i++)
            {
                tabs = tabs + "\t";
            }
            for (int i = 0; i < strList.Count(); i++)
            {
                strList[i] = tabs + strList[i];
            }

            return strList;
        }

        /// <summary>
        /// Returns s preceded by manyTabs tabs; the input string itself is not changed.
        /// </summary>
        public static string AddTabTo(string s, int manyTabs)
        {
            string tabs = string.Empty;
            for (int i = 0; i < manyTabs; i++)
            {
                tabs = tabs + "\t";
            }

            return tabs + s;
        }

        /// <summary>
        /// String form of the comment-aware overload: tabs, then a single quote only when
        /// VBcommentLine is true, then s.
        /// </summary>
        public static string AddTabTo(string s, int manyTabs, bool VBcommentLine)
        {
            string tabs = string.Empty;
            for (int i = 0; i < manyTabs; i++)
            {
                tabs = tabs + "\t";
            }
            if (!VBcommentLine)
            {
                return tabs + s;
            }
            else
            {
                return tabs + "'" + s;
            }
        }

        /// <summary>
        /// int.TryParse reports failure through its result instead of throwing, so the catch is
        /// reached only on unexpected errors. Null, "12.5" and values outside the Int32 range give
        /// false, while " -42 " gives true.
        /// </summary>
        public static bool IsNumeric(string s)
        {
            int t; // var not used since it would be changed by the tryparse output var. 
            bool isNum = false;
            try
            {
                isNum = int.TryParse(s, out t);
            }
            catch (Exception e)
            {
                // The first argument is the box text, and the exception message goes in the
                // caption.
                MessageBox.Show("Error in IsNumeric()", e.Message, MessageBoxButtons.OK);
            }

            return isNum;
        }

        /// <summary>
        /// Scans linearly for the largest value. The list must hold at least one element, because
        /// Array[0] is read first.
        /// </summary>
        public static float MaxValue(List<float> Array)
        {
            float tempmax = Array[0];
            for (int i = 1; i < Array.Count; i++)
                if (Array[i] > tempmax)
                    tempmax = Array[i];

            return tempmax;
        }

        /// <summary>
        /// Parses each entry as a 16-bit integer and skips entries that fail. The running maximum
        /// starts at 0, so negative values never win and a list with no valid entries gives "0".
        /// </summary>
        public static string MaxValue(IList<string> Array)
        {
            int tempmax = 0;
            for (int i = 0; i < Array.Count; i++)
            {
                try
                {
                    int temp = Convert.ToInt16(Array[i]);
                    if (temp > tempmax)
                        tempmax = temp;
                }
                catch
                {
                }
            }

            // A maximum above 255 is replaced by 1. For {"3", "300", "x"} the maximum is 300, so
            // "1" is returned.
            if (tempmax > 255) tempmax = 1;
            return tempmax.ToString();
        }

        /// <summary>
        /// Scans linearly for the smallest value; an empty list throws when Array[0] is read.
        /// </summary>
        public static float MinValue(List<float> Array)
        {
            float tempmin = Array[0];
            for (int i = 1; i < Array.Count; i++)
                if (Array[i] < tempmin)
                    tempmin = Array[i];

            return tempmin;
        }

        /// <summary>
        /// Integer version of the same scan, with the same non-empty requirement.
        /// </summary>
        public static int MinValue(List<int> Array)
        {
            int tempmin = Array[0];
            for (int i = 1; i < Array.Count; i++)
                if (Array[i] < tempmin)
                    tempmin = Array[i];

            return tempmin;
        }

        /// <summary>
        /// Evaluates a comparison written as "left op right". For "3 &lt;= 5" the operands are 3
        /// and 5. " &lt; " and " &gt; " do not match because a space must follow the symbol, so "
        /// &lt;= " matches and true is returned.
        /// </summary>
        public static bool EvaluateString(string s)
        {
            int arg1 = 0;
            int arg2 = 0;
            // The left operand is the text before the first space and the right operand the text
            // after the last space. A string with no space throws because Substring receives a
            // length of -1.
            arg1 = Convert.ToInt32(s.Substring(0, s.IndexOf(' ')));
            arg2 = Convert.ToInt32(s.Substring(s.LastIndexOf(' ') + 1));

            if (s.Contains(" < ")) return arg1 < arg2;
            if (s.Contains(" > ")) return arg1 > arg2;
            if (s.Contains(" <= ")) return arg1 <= arg2;
            if (s.Contains(" >= ")) return arg1 >= arg2;

            // Any other operator, such as ==, falls through to false.
            return false;
        }

        /// <summary>
        /// Removes only leading tabs and spaces; newlines and other whitespace stay.
        /// </summary>
        public static string TrimLeadingWhiteSpaces(string raw)
        {
            string newString = raw.TrimStart(new char[2] { '\t', ' ' });
            return newString;
        }

        /// <summary>
        /// Only tabs and spaces are removed from the end of the string.
        /// </summary>
        public static string TrimTrailingWhiteSpaces(string raw)
        {
            string newString = raw.TrimEnd(new char[2] { '\t', ' ' });
            return newString;
        }

        /// <summary>
        /// Parses a base-2 string as a 64-bit value and casts it to int, so bits above the low 32
        /// are dropped. For example, "1010" gives 10.
        /// </summary>
        public static int BinaryToDecimal(string bin)
        {
            return (int)Convert.ToInt64(bin, 2);
        }

        /// <summary>
        /// ASCII encoding turns characters outside 0 to 127 into 63 ('?') instead of failing.
        /// </summary>
        public static List<byte> ToByteArray(string str)
        {
            byte[] b = new ASCIIEncoding().GetBytes(str);
            List<byte> lb = new List<byte>(b.Length);
            lb.AddRange(b);
            return lb;
        }

        /// <summary>
        /// Returns true only when both arrays exist, have equal length and match element by
        /// element. Two null arrays compare as false, and two empty arrays compare as true.
        /// </summary>
        public static bool CompareArray(int[] A, int[] B)
        {
            if (A == null || B == null || A.Length != B.Length)
                return false;
            for (int i = 0; i < A.Length; i++)
                if (A[i] != B[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Keeps, in order, the characters for which Char.IsNumber is true, which also includes
        /// Unicode numerals such as '½'. For example, "A1-b23" gives "123". The result starts as
        /// null, so input with no numeric character, including an empty string, returns null.
        /// </summary>
        public static string ExtractNumbers(string Expression)
        {

            string temp = null;
            for (int i = 0; i < Expression.Length; i++)
            {
                char c = Convert.ToChar(Expression.Substring(i, 1));
                if (Char.IsNumber(c))
                    temp += c.ToString();
            }
            return temp;
        }

        /// <summary>
        /// Widens each byte into an int at the same index, so values stay in 0 to 255.
        /// </summary>
        public static int[] ByteArrayToIntArray(byte[] _byte)
        {
            int[] _int = new int[_byte.Count()];
            for (int i = 0; i < _byte.Count(); i++)
                _int[i] = _byte[i];
            return _int;
        }

        public static string BinToHex(byte value)
        {
            // Create a builder to hold 
            // the hexadecimal string.
            StringBuilder sb = new StringBuilder("");

            // Format the byte as two uppercase 
            // hex characters, and add to the builder.
            sb.Append(value.ToString("X2"));

            // Return the built string.
            return sb.ToString();
        }

        /// <summary>
        /// Formats the byte as hex and parses it back as hex, so the returned byte always equals
        /// the input.
        /// </summary>
        public static byte BinToHex2(byte value)
        {
            StringBuilder sb = new StringBuilder("");
            sb.Append(value.ToString("X2"));
            return byte.Parse(sb.ToString(), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// For sbyte the X2 format uses the two's-complement byte, so -1 gives "FF" and 16 gives
        /// "10".
        /// </summary>
        public static string BinToHex(sbyte value)
        {
            StringBuilder sb = new StringBuilder("");
            sb.Append(value.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Parses hex into an int and keeps only the low byte. So "1FF" gives 255 and "2A" gives
        /// 42.
        /// </summary>
        public static byte HexToBin(string value)
        {
            return (byte)Convert.ToInt32(value, 16);
        }

        // Double Quotes with Single Quotes
        public static string DQwSQ(string source)
        {
            // Collapses each pair of double-quote characters into one, so a ""b"" becomes a "b".
            // Single quotes are not touched.
            return source.Replace("\"\"", "\"");
        }


        /// <summary>
        /// Converts Single Quote(s) into Double Quote(s)
        /// </summary>
        /// <param name="source">The string to Convert</param>
        /// <returns>A SQwDQed string of this string</returns>
        public static string SQwDQ(ref string source)
        {
            // Doubles every double-quote character, the reverse of DQwSQ. The ref argument is read
            // but not reassigned, so the caller's variable keeps its text.
            return source.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Formats the string s from "s" into the actual contents of s
        /// </summary>
        /// <param name="strIn">The string to format</param>
        /// <returns>the Formatted version of the input string</returns>
        public static string CleanInput(string strIn)
        {
            // The greedy pattern captures everything between the first and last double quote
            // within one line, and doubled quotes are then collapsed. For example, Send "a ""b"""
            // becomes a "b". Input without a quoted part returns unchanged.
            var qcleaned = Regex.Match(strIn, "\"(.+)\"").Groups[1].Value;
            qcleaned = DQwSQ(qcleaned);
            if (!string.IsNullOrEmpty(qcleaned))
                return qcleaned;
            else
                return strIn;
        }

        /// <summary>
        /// Requires more than two characters. A string of just two quote characters returns false,
        /// while "a" with its quotes returns true.
        /// </summary>
        public static bool StringDoubleQuoted(string s)
        {
            bool hasQuotes = false;
            if (!string.IsNullOrEmpty(s))
            {
                if (s.Length > 2)
                {
                    if (s.StartsWith("\"") && s.EndsWith("\""))
                    {
                        hasQuotes = true;
                    }
                }
            }
            return hasQuotes;
        }

        /// <summary>
        /// Strips one surrounding pair of quotes when present, collapses doubled quotes, and
        /// replaces each CRLF with " | ". Lone LF or CR breaks are left as they are.
        /// </summary>
        public static string RemoveDoubleQuotes(string s)
        {
            if (StringDoubleQuoted(s))
            {
                s = s.Remove(0, 1);
                s = s.Remove(s.Length - 1, 1);
            }

            s = DQwSQ(s);
            if (s.Contains("\r\n")) s = s.Replace("\r\n", " | ");
            return s;
        }

        /// <summary>
        /// Works like RemoveDoubleQuotes, except doubled inner quotes are kept.
        /// </summary>
        public static string RemoveDoubleQuotes2(string s)
        {
            if (StringDoubleQuoted(s))
            {
                s = s.Remove(0, 1);
                s = s.Remove(s.Length - 1, 1);
            }
            if (s.Contains("\r\n")) s = s.Replace("\r\n", " | ");

            return s;
        }

        /// <summary>
        /// TrimStart and TrimEnd remove every leading and trailing quote, not just one pair.
        /// Remaining inner quotes become %22, the URL percent-encoding of a quote, when url is
        /// true, and are deleted otherwise. For ""a"b" with url true the result is a%22b.
        /// </summary>
        public static string StripDQ(string s, bool url)
        {
            char[] arr = { '"' };
            s = s.TrimEnd(arr);
            s = s.TrimStart(arr);
            if (url)
                s = s.Replace("\"", "%22");
            else
                s = s.Replace("\"", "");
            return s;
        }
    }
}
