/*
 * Pins the exact hex strings the encoders produce for recorded keys and script calls, and the
 * results of the text and number helpers in MW and Util. The expected strings are the contract, so
 * any change in an encoder's order or spacing fails here. The script test copies the sample
 * device's output reports into an XKDevice so that calls needing a report can find one.
 */
using System.Collections.Generic;
using MWLib;
using Xunit;

namespace Tests
{
    // Hardware encoding of macros, and the text helpers.
    public class EncodingTests
    {
        /// <summary>
        /// Builds a keystroke element from pairs of scan code and state, 1 down and 0 up; unlike
        /// the harness helper, it sets no text or description.
        /// </summary>
        private static MacroElement Keys(params int[] codes)
        {
            MacroElement me = new MacroElement { isKeycaptureMacro = true };
            for (int i = 0; i < codes.Length; i += 2)
                me.ScanCodes.Add(new[] { codes[i], codes[i + 1] });
            return me;
        }

        [Fact]
        public void KeyElementsAreEncodedAsHidUsages()
        {
            string line = "";
            // The sequence is scan code 42 (Shift in the stub's table) down, 30 down and up, 42
            // up, then codes 0 and 347, which no key in that table uses. BuildMacroHex leaves a
            // trailing space, while BuildMacroHexMWII does not.
            MW.BuildMacroHex(Keys(42, 1, 30, 1, 30, 0, 42, 0, 0, 1, 347, 1), ref line);
            Assert.Equal("E1 04 FE 04 FE E1 E3 ", line);

            line = "";
            MW.BuildMacroHexMWII(Keys(42, 1, 29, 1, 30, 1, 30, 0, 42, 0, 29, 0), ref line);
            Assert.Equal("EC 02 EC 03 04 E8 04 EC 01 EC 00", line);
        }

        [Fact]
        public void ScriptCallsAreEncodedForTheHardware()
        {
            XKDevice xkd = new XKDevice();
            var outputs = new SortedList<string, OutputBytes>();
            MW.GetOutputReportsFromConfig(DeviceConfigTests.LoadSample(), ref outputs);
            foreach (var report in outputs)
                xkd.OutputType.OutputReport.Add(report.Key, report.Value);

            List<string> code = new List<string> {
                "' key macro",
                "\tHW.insertDelay(250)",
                "\tHW.MouseMoveRelative(-5, 3)",
                "\tIf x < 3 Then HW.insertDelay(10)",
                "\tHW.SetSingleRGBBacklightLED(2, 0, 1, 255, 0, 16)",
                "\tHW.SetFlashFrequency(9)",
                "\tHW.insertDelay(10)",
                "\tHW.Repeat()" };
            string line = "AA";
            // The starting "AA" is kept and ends up behind a leading FB.
            MW.HWMacroToHex(code, "", ref line, -1, -1, xkd);
            Assert.Equal("FB AA FD 19 F4 FB F5 03 F4 00 F5 00 FC 07 A5 02 00 01 FF 00 10 FC 02 B4 09 FD 01 ", line);

            // Without a device the backlight call drops the whole line's codes.
            line = "AA";
            MW.HWMacroToHex(code, "", ref line, 1, 5, null);
            Assert.Equal("AA", line);

            line = "";
            MW.HWMacroToHexMWII(new List<string> { "' Delay [tag]", "\tHW.sendMouseClick(\"Left\", true)", "\tHW.sendMouseClick(\"Left\", false)" }, "[tag]", ref line, 0, -1, xkd);
            Assert.Equal(" F5 F1 ", line);
        }

        [Fact]
        public void UtilEncodesTextAndCounts()
        {
            // Capitals and "!" are wrapped in E1, the code that scantohid gives for scan code 42.
            Assert.Equal("04 FE 04 E1 05 FE 05 FE E1 ", Util.AsciiToHidMacro2("aB"));
            Assert.Equal("E1 1E FE 1E FE E1 ", Util.AsciiToHidMacro2("!"));
            Assert.Equal('a', Util.HidToAscii(0x04));
            // Shifted characters sit 0xED above their plain code: 0x04 + 0xED = 0xF1 gives 'A'.
            Assert.Equal('A', Util.HidToAscii(0x04 + 0xED));
            // A code with no character gives -1.
            Assert.Equal(-1, Util.HidToAscii(0x03));
            Assert.Equal("03", Util.MBCount("04 FE 04"));
            Assert.Equal("00", Util.MBCount(""));
            // Joining 300 empty strings gives 299 spaces, which count as 300 entries, and a count
            // of 300 is written as FF followed by the two bytes 01 2C.
            Assert.Equal("FF 01 2C", Util.MBCount(string.Join(" ", new string[300])));
            string layer = "";
            Util.BuildLayerMacro("04 FE", "04", ref layer);
            Assert.Equal("02 01 04 FE 04", layer);
            Assert.Equal(0xE1, MW.scantohid[42]);
            Assert.Equal(42, MW.hidtoscan[0xE1]);
            Assert.Equal("Enter", MW.scantochar[28]);
        }

        [Fact]
        public void TextHelpersEscapeParseAndCompare()
        {
            string escaped = MW.FormatEscapeChars("a\r\n\t“b”");
            // CR LF becomes one ¶, a tab becomes →, and curly quotes become doubled straight ones;
            // the reverse restores CR LF and the tab but not the curly quotes.
            Assert.Equal("a¶→\"\"b\"\"", escaped);
            Assert.Equal("a\r\n\t\"\"b\"\"", MW.ReplaceEscapeCharsRev(escaped));
            // With the flag true, "ab" gives 65 and 66, the codes of upper-case A and B.
            Assert.Equal(new[] { 65, 66 }, MW.DiffCharCodes("ab", true));
            ScripletFunc f = new ScripletFunc();
            f.FuncParams.Add(new FuncParam { ParamIndex = 1, ParamVal = "500" });
            Assert.Equal("500", MW.GetFuncParamValFromIndex(f, 1));
            // Parameters are found by ParamIndex, not by list position, so index 0 finds nothing.
            Assert.Null(MW.GetFuncParamValFromIndex(f, 0));

            Assert.True(Util.EvaluateString("3 <= 5"));
            Assert.False(Util.EvaluateString("3 > 5"));
            // Takes the part after '=', drops the outer quotes and turns a doubled quote into one;
            // text without these is returned as is.
            Assert.Equal("a\"b", Util.CleanInput("x = \"a\"\"b\""));
            Assert.Equal("plain", Util.CleanInput("plain"));
            // The outer quotes go, and a line break inside becomes " | ".
            Assert.Equal("a | b", Util.RemoveDoubleQuotes("\"a\r\nb\""));
            // With the flag set, an inner quote becomes %22.
            Assert.Equal("a%22b", Util.StripDQ("\"a\"b\"", true));
            Assert.Equal("1", Util.MaxValue(new List<string> { "12", "300", "x" }));
            // Only the leading tabs count, not the one after x.
            Assert.Equal(2, Util.CountTabsStr("\t\tx\t"));
            // Both CR LF and LF split lines; an empty line is dropped, but a line of spaces is
            // kept.
            Assert.Equal(new List<string> { "a", "  ", "b" }, Util.SplitScrLines("a\r\n\r\n  \nb"));
            Assert.True(Util.ContainNothingButSpacesOrEmpty("\t"));
            // As pinned here, a lone tab passes while two spaces do not.
            Assert.False(Util.ContainNothingButSpacesOrEmpty("  "));
            Assert.Equal("12", Util.ExtractNumbers("a1b2"));
            Assert.Equal("0aff", Util.ByteArrayToString(new byte[] { 0x0A, 0xFF }));
            // -1 as a signed byte is 0xFF.
            Assert.Equal("FF", Util.BinToHex((sbyte)-1));
            Assert.Equal(5, Util.BinaryToDecimal("101"));
            // A 130-character tag is cut to 120 characters and ends with "...]".
            Assert.Equal(new string('x', 120) + "...]", Util.TruncateTag(new string('x', 130)));
            Assert.True(Util.CompareArray(new[] { 1, 2 }, new[] { 1, 2 }));
            // Two null arrays do not count as equal.
            Assert.False(Util.CompareArray(null, null));
        }
    }
}
