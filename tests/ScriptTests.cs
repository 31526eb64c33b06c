/*
 * Tests the MW script-file helpers on VB script text whose sections are marked with [MWTAGn]
 * comments: writing and backing up script files, filling a template from a device, locating and
 * cutting key, app and layer blocks in script lines, and repairing a script after a compiler
 * error. ScriptDevice writes a real UTF-16 file for the update and repair calls. Those calls keep
 * the file held open until UnlockScriptFile, which the tests call in finally blocks before
 * touching the file again. The index tests work on in-memory line lists whose positions the
 * asserts spell out.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MWLib;
using Xunit;

namespace Tests
{
    // Script files, templates, app/layer blocks and error repair.
    public class ScriptTests
    {
        /// <summary>
        /// Writes the source to Script.mws in the folder as Encoding.Unicode (UTF-16) and sets
        /// ScriptPath and ScriptSource to match that file.
        /// </summary>
        private static XKDevice ScriptDevice(string folder, string source)
        {
            XKDevice xkd = new XKDevice();
            xkd.ScriptPath = Path.Combine(folder, "Script.mws");
            xkd.ScriptSource = source;
            File.WriteAllText(xkd.ScriptPath, source, Encoding.Unicode);
            return xkd;
        }

        [Fact]
        public void ScriptFileWriteKeepsBackupsAndReadsBackAsUtf16()
        {
            string folder = TestFiles.NewFolder();
            string path = Path.Combine(folder, "Dev", "Script.mws");
            // Backups go under the local app data backup folder, in a subfolder named after the
            // script's parent folder "Dev", not next to the script.
            string backup = Path.Combine(MW.LOCALAPPDATADIR, MW.BACKUP_FOLDER, "Dev");

            // A Converted write keeps the old text as Script.old and creates no .bkp file; the ¶
            // checks that the UTF-16 text reads back unchanged.
            MW.ScriptFileWrite(path, false, Encoding.Unicode, "new ¶ script", "old script", MW.ScriptBackup.Converted);
            Assert.Equal("new ¶ script", MW.GetScriptSource(path));
            Assert.Equal("old script", File.ReadAllText(Path.Combine(backup, "Script.old")));
            Assert.False(File.Exists(Path.Combine(backup, "Script.bkp")));

            // An Updated write with null old text stores the new text in Script.bkp and leaves
            // Script.old as it was.
            MW.ScriptFileWrite(path, false, Encoding.Unicode, "newer", null, MW.ScriptBackup.Updated);
            Assert.Equal("newer", File.ReadAllText(Path.Combine(backup, "Script.bkp")));
            Assert.Equal("old script", File.ReadAllText(Path.Combine(backup, "Script.old")));

            MW.SaveScriptAsOld(path, "plain", false, Encoding.Unicode);
            Assert.Equal("plain", MW.GetScriptSource(path));
            // A missing file reads back as null.
            Assert.Null(MW.GetScriptSource(Path.Combine(folder, "missing.mws")));
        }

        [Fact]
        public void UpdatedScriptIsTimeStampedWrittenAndHeldAgainstWriters()
        {
            string folder = TestFiles.NewFolder();
            XKDevice xkd = ScriptDevice(folder, "Imports System\r\n' Last Update: never [MWTAG21]\r\nEnd Class");

            // The update rewrites the text after "Last Update" on the MWTAG21 line and keeps the
            // file open, so others can still read it but cannot write until UnlockScriptFile runs.
            MW.UpdateDeviceScriptFile(ref xkd);
            try
            {
                string written = MW.GetScriptSource(xkd.ScriptPath);
                Assert.DoesNotContain("never", written);
                Assert.Contains("' Last Update: ", written);
                Assert.Throws<IOException>(() => new FileStream(xkd.ScriptPath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite).Dispose());
                new FileStream(xkd.ScriptPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite).Dispose();
            }
            finally
            {
                MW.UnlockScriptFile(ref xkd);
            }
            // Once the file is unlocked, a plain write succeeds again.
            File.WriteAllText(xkd.ScriptPath, "free again");
        }

        /// <summary>
        /// A minimal template: notes with a start date but no last-update line, the MWTAG8 device
        /// descriptor line, and empty digital, analog and string event blocks.
        /// </summary>
        private const string Template =
            "' Notes [MWTAG1]\r\n" +
            "' Start Date: x [MWTAG20]\r\n" +
            "' [/MWTAG1]\r\n" +
            "\tDim MyDevice [MWTAG8]\r\n" +
            "'Digital [MWTAG4]\r\n" +
            "\tSub XKEvent()\r\n" +
            "\tEnd Sub\r\n" +
            "'[/MWTAG4]\r\n" +
            "'Analog [MWTAG7]\r\n" +
            "\tSub XKAnalogEvent()\r\n" +
            "\tEnd Sub\r\n" +
            "'[/MWTAG7]\r\n" +
            "'String [MWTAG6]\r\n" +
            "\tSub XKStringEvent()\r\n" +
            "\tEnd Sub\r\n" +
            "'[/MWTAG6]";

        [Fact]
        public void TemplateIsFilledWithTheDevicesControls()
        {
            XKDevice xkd = new XKDevice { PID = 1089, UID = 7 };
            xkd.XKControl.XKbutton.Add(new XKButton { CID = 1000, Name = "Key 1" });
            xkd.XKControl.XKbutton.Add(new XKButton { CID = 1001, Name = "Key 2" });
            xkd.XKControl.XKanalog.Add(new XKAnalog { CID = 2000, Name = "Jog" });
            xkd.XKControl.XKanalog.Add(new XKAnalog { CID = 2000, Name = "Jog again" });
            xkd.XKControl.XKString.Add(new XKString { CID = 3000, Name = "Display" });

            // The template is filled once from an XKDevice and once from the sample config by PID
            // and UID; both results must pass the same checks.
            List<string> fromXKDevice = Util.SplitScrLines(MW.FillScripTemplate(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(Template))), xkd, false));
            List<string> fromConfig = Util.SplitScrLines(MW.FillScripTemplate(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(Template))), DeviceConfigTests.LoadSample(), 1089, 7, false));

            foreach (List<string> lines in new[] { fromXKDevice, fromConfig })
            {
                // The descriptor array puts -1 between PID and UID.
                Assert.Contains("\tDim MyDevice As Integer() = {1089, -1, 7} 'Device Descriptor [MWTAG8]", lines);
                // Each key's Case line comes after the button-check start and is followed by
                // IF_PRESS indented three tabs; the next key's Case sits four lines lower.
                int key1 = lines.IndexOf("\t\tCase 1000 'Key 1");
                Assert.True(key1 > lines.FindIndex(l => l.Contains("Button Check Start [MWTAG9]")));
                Assert.Equal(Util.AddTabTo(MW.IF_PRESS, 3), lines[key1 + 1]);
                Assert.Equal("\t\tCase 1001 'Key 2", lines[key1 + 4]);
                // Two analogs that share CID 2000 give only one Case line.
                Assert.Single(lines.FindAll(l => l.Contains("Case 2000")));
                Assert.Contains("\t\tCase 3000 'Display", lines);
                // The start-date line is rewritten, so the template's "x" does not survive.
                Assert.DoesNotContain("' Start Date: x [MWTAG20]", lines);
            }
            // The template has a start date but no last update: the config overload adds one.
            Assert.Single(fromConfig.FindAll(l => l.StartsWith("' Last Update: ") && l.EndsWith("[MWTAG21]")));
        }

        /// <summary>
        /// Key 1000 has notepad and calc app checks plus an else branch at indexes 2 to 8; key 1001
        /// has only press and release lines before End Select at 12.
        /// </summary>
        private static List<string> AppScript()
        {
            return new List<string> {
                "\t\tSelect Case CID 'Button Check Start [MWTAG9]",
                "\t\tCase 1000 'Key 1",
                "\t\t\tIf App = \"notepad\" Then 'App Check [MWTAG15]",
                "\t\t\t\tMW3.Text(\"a\")",
                "\t\t\tElse If App = \"calc\" Then 'App Check [MWTAG15]",
                "\t\t\t\tMW3.Text(\"b\")",
                "\t\t\t" + MW.ELSE_APP,
                "\t\t\t\tMW3.Text(\"c\")",
                "\t\t\t" + MW.ENDIF_APP,
                "\t\tCase 1001 'Key 2",
                "\t\t\t" + MW.IF_PRESS,
                "\t\t\t" + MW.IF_RELEASE,
                "\t\tEnd Select 'Button Check End [/MWTAG9]" };
        }

        [Fact]
        public void AppBlocksOfAKeyAreFoundAndEdited()
        {
            List<string> lines = AppScript();
            int start = -1, end = -1;
            // Key 1000's section runs from its Case line at 1 to index 8, the line before the next
            // Case.
            Assert.True(MW.UpdateSectionIndexes(DeviceConfigTests.LoadSample(), null, lines, 1000, ref start, ref end));
            Assert.Equal(1, start);
            Assert.Equal(8, end);

            // The calc check is found at its If line, 4, and an app with no check gives -1;
            // ELSE_APP is found at 6.
            Assert.Equal(4, MW.AppExistsForCID(lines, start, end, new App { ProcessName = "calc" }));
            Assert.Equal(-1, MW.AppExistsForCID(lines, start, end, new App { ProcessName = "word" }));
            Assert.Equal(6, MW.getAppElse(lines));

            int appIndex = -1; bool exists = false;
            // The expected insert index for a new app check is 5, and exists is true because the
            // section already holds app checks.
            MW.AppInsertIndex_noLayer(lines, start, end, ref appIndex, ref exists);
            Assert.Equal(5, appIndex);
            Assert.True(exists);

            List<string> block = MW.GetExistingMacroBlock_App_noLayer(lines, start, end);
            Assert.Equal(7, block.Count);
            Assert.Equal("\t\tCase 1001 'Key 2", lines[2]);

            // The last key's block ends above End Select; a key without app blocks inserts below its Case.
            XKDevice xkd = new XKDevice();
            xkd.XKControl.XKbutton.Add(new XKButton { CID = 1001 });
            start = -1; end = -1;
            // Key 1001 is now found through the device's button, from its Case at 2 to the line at
            // 4 before End Select.
            Assert.True(MW.UpdateSectionIndexes(null, xkd, lines, 1001, ref start, ref end));
            Assert.Equal(2, start);
            Assert.Equal(4, end);
            // IF_PRESS is at 3; a range holding only the Case line has no Released line and gives
            // -1.
            Assert.Equal(3, MW.GetIndexForState(lines, start, end, "Pressed"));
            Assert.Equal(-1, MW.GetIndexForState(lines, start, start, "Released"));
            // Without app checks the insert point is 3, right below the Case line, and exists is
            // false.
            MW.AppInsertIndex_noLayer(lines, start, end, ref appIndex, ref exists);
            Assert.Equal(3, appIndex);
            Assert.False(exists);

            start = -1; end = -1;
            // A CID with no Case line in the script makes the lookup fail.
            Assert.False(MW.UpdateSectionIndexes(null, xkd, lines, 1005, ref start, ref end));
        }

        [Fact]
        public void LayerBlocksAndTheirAppBlocksAreFoundAndEdited()
        {
            List<string> lines = new List<string> {
                "\t\tSelect Case CID 'Button Check Start [MWTAG9]",
                "\t\tCase 1000 'Key 1",
                "\t\t\tIf Layer = LayerRed Then 'Layer Check [MWTAG16]",
                "\t\t\t\tIf App = \"notepad\" Then 'App Check [MWTAG15]",
                "\t\t\t\t\tMW3.Text(\"a\")",
                "\t\t\t\t" + MW.ELSE_APP,
                "\t\t\t\t\tMW3.Text(\"b\")",
                "\t\t\t\t" + MW.ENDIF_APP,
                "\t\t\t" + MW.ELSE_LAYER,
                "\t\t\t\tMW3.Text(\"c\")",
                "\t\t\t" + MW.ENDIF_LAYER,
                "\t\tEnd Select 'Button Check End [/MWTAG9]" };
            // The layer is found by its VarName: LayerRed matches the Layer Check line at 2 and
            // LayerBlue gives -1.
            Layer red = new Layer { DisplayName = "Red", VarName = "LayerRed" };

            Assert.Equal(2, MW.LayerExistsForCID(lines, 1, 11, red));
            Assert.Equal(-1, MW.LayerExistsForCID(lines, 1, 11, new Layer { VarName = "LayerBlue" }));
            // ELSE_LAYER is found at 8.
            Assert.Equal(8, MW.getLayerElse(lines));

            int index = -1; bool exists = false;
            // For the range 1..10 the layer insert index is 7 and exists is true.
            MW.LayerInsertIndex(lines, 1, 10, ref index, ref exists);
            Assert.Equal(7, index);
            Assert.True(exists);

            // Searching from the layer line at 2 finds the notepad check at 3; the in-layer app
            // insert index is 4.
            Assert.Equal(3, MW.AppExistsForLayer(lines, 2, 11, new App { ProcessName = "notepad" }));
            MW.AppInsertIndex_inLayer(lines, 2, 10, ref index, ref exists);
            Assert.Equal(4, index);
            Assert.True(exists);

            List<string> appBlock = MW.GetExistingMacroBlock_App_inLayer(lines, 2, 11);
            Assert.Equal(5, appBlock.Count);
            Assert.Equal("\t\t\t" + MW.ELSE_LAYER, lines[3]);

            // Cutting range 1..5 next takes four more lines out, leaving three lines in the list.
            List<string> layerBlock = MW.GetExistingMacroBlock_Lyr(lines, 1, 5);
            Assert.Equal(4, layerBlock.Count);
            Assert.Equal(3, lines.Count);
        }

        [Fact]
        public void MissingInterfaceMemberIsAddedAndTheScriptRewritten()
        {
            string folder = TestFiles.NewFolder();
            // A minimal class: an MWTAG12 block with one Dim, an empty digital block, then End
            // Class.
            string source = "Public Class Script [MWTAG12]\r\n\tDim x\r\n'[/MWTAG12]\r\n'Digital [MWTAG4]\r\n'[/MWTAG4]\r\nEnd Class";
            XKDevice xkd = ScriptDevice(folder, source);

            MW.UpdateScriptForError(ref xkd, new CompilerError("Script.vb", 1, 1, "BC30149", "Class 'Script' must implement 'Sub ScriptLoad()' for interface 'Interfaces.IScript'."));
            try
            {
                List<string> lines = Util.SplitScrLines(MW.GetScriptSource(xkd.ScriptPath));
                Assert.Equal("\tPublic Sub ScriptLoad() Implements Interfaces.IScript.ScriptLoad", lines[3]);
                Assert.Equal("'Digital [MWTAG4]", lines[5]);
            }
            finally
            {
                MW.UnlockScriptFile(ref xkd);
            }

            // Another error leaves the script untouched.
            XKDevice other = ScriptDevice(TestFiles.NewFolder(), source);
            // Any other error code leaves ScriptSource unchanged and opens no file stream, so no
            // unlock is needed.
            MW.UpdateScriptForError(ref other, new CompilerError("Script.vb", 1, 1, "BC30451", "'y' is not declared."));
            Assert.Equal(source, other.ScriptSource);
            Assert.Null(other.FileStream);
        }

        [Fact]
        public void RotationIsReadFromTheNotesBlockAndMidiUseFromAnyLine()
        {
            XKDevice xkd = new XKDevice();
            // Only Image Rotation lines inside the MWTAG1 notes count, so the 90 line gives the
            // rotation and the 180 line after the block is not used; a MW3.MIDI line anywhere sets
            // MidiMacro.
            xkd.ScriptSource = "' Notes [MWTAG1]\r\n' Image Rotation: 90\r\n' Image Rotation: abc\r\n' [/MWTAG1]\r\n' Image Rotation: 180\r\n\tMW3.MIDI.Send(1)";
            MW.GetScriptRotation(ref xkd);
            Assert.Equal(90, xkd.RotationDegree);
            Assert.True(xkd.MidiMacro);

            // With no notes block the rotation stays 0, and with no MIDI line MidiMacro turns
            // false.
            xkd.ScriptSource = "' Image Rotation: 270\r\nEnd Class";
            xkd.RotationDegree = 0;
            MW.GetScriptRotation(ref xkd);
            Assert.Equal(0, xkd.RotationDegree);
            Assert.False(xkd.MidiMacro);
        }
    }
}
