/*
 * Tests the MW lookup helpers against hand-built devices, the installed device folders,
 * application-setting files and macros. Device builds online and offline copies that share PID and
 * UID and differ only in DevID and Online, and it stores buttons out of CID order so list position
 * can be told apart from CID. Each test builds its own data, except that the installed-files test
 * and the first half of the settings test read from MW.DEVDIRPATH and MW.PATH_GLOBALAPPSETTING, so
 * they depend on the sample device and global settings found there.
 */
using System.Collections.Generic;
using System.IO;
using MWLib;
using Xunit;

namespace Tests
{
    // Devices, keys and their macros; installed device files; user settings.
    public class LookupTests
    {
        /// <summary>
        /// Index 0 of the button list holds CID 1001 and index 1 holds CID 1000, and only CID 1000
        /// is opened and selected; a negative devId gives an offline device.
        /// </summary>
        private static XKDevice Device(int pid, int uid, int devId)
        {
            XKDevice xkd = new XKDevice { PID = pid, UID = uid, DevID = devId, DeviceName = "Pad", Online = devId >= 0 };
            xkd.XKControl.XKbutton.Add(new XKButton { CID = 1001, Name = "Key 2", ScanCode = 31 });
            xkd.XKControl.XKbutton.Add(new XKButton { CID = 1000, Name = "Key 1", ScanCode = 30, ProgWndOpen = true, Selected = true });
            xkd.XKControl.XKanalog.Add(new XKAnalog { CID = 2000, Name = "Jog" });
            xkd.XKControl.XKString.Add(new XKString { CID = 3000, Name = "Display" });
            return xkd;
        }

        [Fact]
        public void DevicesKeysAnalogsAndStringsAreFound()
        {
            // The offline device is listed first, so the true and false overloads prove that the
            // flag decides and list order does not; the int overloads match DevID 0 to the online
            // device and -1 to the offline one.
            XKDevice online = Device(1089, 7, 0), offline = Device(1089, 7, -1);
            List<XKDevice> devices = new List<XKDevice> { offline, online };

            Assert.Same(online, MW.GetXKDevice(devices, 1089, 7, true));
            Assert.Same(offline, MW.GetXKDevice(devices, 1089, 7, false));
            Assert.Same(online, MW.GetXKDevice(devices, 1089, 7, 0));
            Assert.Same(offline, MW.GetXKDevice(devices, -1));
            Assert.Same(offline, MW.GetXKDevice2(devices, 1089, 7, false));
            Assert.Null(MW.GetXKDevice(new List<XKDevice>(), 0));

            // Buttons are found by CID, name or scan code; the list overloads first pick a device
            // as above, so false returns the offline device's index-1 button, which has CID 1000.
            Assert.Equal("Key 1", MW.GetXKButton(online, (ushort)1000).Name);
            Assert.Equal(1001, MW.GetXKButton(online, "Key 2").CID);
            Assert.Equal(1001, MW.GetXKButtonBySC(online, 31).CID);
            Assert.Same(offline.XKControl.XKbutton[1], MW.GetXKButton(devices, 1089, 7, false, (ushort)1000));
            Assert.Same(online.XKControl.XKbutton[0], MW.GetXKButton(devices, 1089, 7, true, "Key 2"));
            Assert.Same(online.XKControl.XKbutton[0], MW.GetXKButton(devices, 1089, 7, 0, (ushort)1001));
            // An unknown CID gives null rather than throwing.
            Assert.Null(MW.GetXKButton(online, (ushort)999));
            Assert.Equal("Jog", MW.GetXKAnalog(online, (ushort)2000).Name);
            Assert.Same(offline.XKControl.XKanalog[0], MW.GetXKAnalog(devices, 1089, 7, false, (ushort)2000));
            Assert.Equal("Display", MW.GetXKString(online, (ushort)3000).Name);

            // The result is 1000 even though that key sits at index 1; an empty list gives
            // int.MaxValue.
            Assert.Equal(1000, MW.MinButtonCID(online.XKControl.XKbutton));
            Assert.Equal(int.MaxValue, MW.MinButtonCID(new List<XKButton>()));
            Assert.Equal("Key 1", MW.GetOpenedXKButton(online).Name);
            Assert.Single(MW.GetSelectedXKButtons(online));
            // Two separate objects built with equal PID, UID and DevID match, while 1089/7/0 does
            // not match the offline device, whose DevID is -1.
            Assert.True(MW.isDeviceMatch(online, Device(1089, 7, 0)));
            Assert.False(MW.isDeviceMatch(1089, 7, 0, offline));
            Assert.False(MW.isEmptyDevice(online));
            // PID 0 with UID and DevID both -1 counts as an empty device.
            Assert.True(MW.isEmptyDevice(new XKDevice { PID = 0, UID = -1, DevID = -1 }));
        }

        /// <summary>
        /// Each row gives the Restricted and Blocked flag of two keys, allKeys, and the result
        /// expected from both checks: without allKeys one flagged key is enough, with allKeys a
        /// partly flagged pair gives false, and no flags give false.
        /// </summary>
        [Theory]
        [InlineData(true, true, false, true)]     // all restricted
        [InlineData(true, false, false, true)]    // some restricted, not all keys
        [InlineData(true, false, true, false)]    // some restricted, all keys
        [InlineData(false, false, false, false)]  // none restricted
        public void SelectionRulesForRestrictedBlockedAndLargeKeys(bool first, bool second, bool allKeys, bool expected)
        {
            var keys = new List<XKButton> { new XKButton { Restricted = first, Blocked = first }, new XKButton { Restricted = second, Blocked = second } };
            Assert.Equal(expected, MW.isButtonsRestricted(keys, allKeys));
            Assert.Equal(expected, MW.isButtonsBlocker(keys, allKeys));
            // An empty list is not restricted for either allKeys value used in the rows.
            Assert.False(MW.isButtonsRestricted(new List<XKButton>(), allKeys));

            // A selection of large keys only counts with allKeys; a mixed one only without.
            var large = new List<XKButton> { new XKButton { MultiKey = first ? "1000,1001" : null }, new XKButton { MultiKey = second ? "1000,1001" : "" } };
            // A null MultiKey and an empty one both count as not large. For first=true and
            // second=false the selection is mixed, so the expected result is true without allKeys
            // and false with it.
            bool allLarge = first && second, someLarge = first != second;
            Assert.Equal((allLarge && allKeys) || (someLarge && !allKeys), MW.isButtonsLargeKey(large, allKeys));
        }

        [Fact]
        public void InstalledDeviceFilesAreQueried()
        {
            // PID 1089 has an installed name and PID 1 has none; isMW2HWModeDev returns an int, 2
            // for 1090 and -1 for 1089.
            Assert.Equal("Sample Keypad", MW.GetDeviceName(1089));
            Assert.Null(MW.GetDeviceName(1));
            Assert.Equal(2, MW.isMW2HWModeDev(1090));
            Assert.Equal(-1, MW.isMW2HWModeDev(1089));
            // The sample folder's image comes back as a bare file name, and both validators, which
            // take folder and file in opposite order, join folder, MW.IMAGESDIR and file.
            string sampleFolder = Path.Combine(MW.DEVDIRPATH, "SampleKeypad");
            string sampleImage = MW.LookupDeviceImage(sampleFolder);
            Assert.Equal("SampleKeypad.png", sampleImage);
            Assert.Equal(Path.Combine(sampleFolder, MW.IMAGESDIR, sampleImage), MW.ValidateImagePath(sampleFolder, sampleImage));
            Assert.Equal(Path.Combine(sampleFolder, MW.IMAGESDIR, sampleImage), MW.ValidateImagePath2(sampleImage, sampleFolder));
            // A folder that does not exist yields null.
            Assert.Null(MW.LookupDeviceImage(Path.Combine(MW.DEVDIRPATH, "None")));

            // An empty file under IMAGESDIR in a fresh folder is enough for its path to be
            // returned, and a name with no file gives null.
            string devFolder = TestFiles.NewFolder();
            Directory.CreateDirectory(Path.Combine(devFolder, MW.IMAGESDIR));
            File.WriteAllText(Path.Combine(devFolder, MW.IMAGESDIR, "key.png"), "");
            Assert.Equal(Path.Combine(devFolder, MW.IMAGESDIR, "key.png"), MW.ValidateImagePath(devFolder, "key.png"));
            Assert.Equal(Path.Combine(devFolder, MW.IMAGESDIR, "key.png"), MW.ValidateImagePath2("key.png", devFolder));
            Assert.Null(MW.ValidateImagePath(devFolder, "other.png"));
        }

        [Fact]
        public void UserSettingsAreLoadedAndMissingValuesWrittenBack()
        {
            System.Drawing.Font font = null;
            string mode = null, errLog = null;
            bool hw = false, wizards = false, adv = false;
            // The global settings file supplies every value: font size 8.25, Software mode, error
            // log "1" and all three feature flags on.
            MW.LoadUserAppSetting(MW.PATH_GLOBALAPPSETTING, ref font, ref mode, ref errLog, ref hw, ref wizards, ref adv);
            Assert.Equal(8.25f, font.Size);
            Assert.Equal("Software", mode);
            Assert.Equal("1", errLog);
            Assert.True(hw && wizards && adv);

            string path = Path.Combine(TestFiles.NewFolder(), "app.xml");
            // The file has no Font or ErrorLog element. font and errLog are reset so that values
            // left from the global load cannot satisfy the asserts.
            File.WriteAllText(path, "<AppSettings><Mode>Hardware</Mode><EnableHWMode>0</EnableHWMode><EnableWizards>1</EnableWizards><EnableAdvancedEditor>0</EnableAdvancedEditor></AppSettings>");
            font = null; errLog = null;
            MW.LoadUserAppSetting(path, ref font, ref mode, ref errLog, ref hw, ref wizards, ref adv);
            // Font stays null and errLog comes back as "1", while the three flags follow the
            // file's 0 and 1 values.
            Assert.Null(font);
            Assert.Equal("Hardware", mode);
            Assert.Equal("1", errLog);
            Assert.False(hw);
            Assert.True(wizards);
            Assert.False(adv);
            // Reading the file again shows the missing values were written into it, Font as "+"
            // and ErrorLog as "1".
            AppSettings saved = MWLib.XML.ObjectXMLSerializer<AppSettings>.Load(path);
            Assert.Equal("+", saved.Font);
            Assert.Equal("1", saved.ErrorLog);
        }

        /// <summary>
        /// Builds a macro for one process name and layer display name in the given state, with one
        /// element per text.
        /// </summary>
        private static Macro NewMacro(string app, string layer, MacroState state, params string[] texts)
        {
            Macro m = new Macro { App = new App { ProcessName = app }, Layer = new Layer { DisplayName = layer }, MacroState = state };
            foreach (string t in texts)
                m.MacroElements.Add(new MacroElement { Text = t });
            return m;
        }

        [Fact]
        public void MacrosAreComparedAndFoundForTheirScope()
        {
            Macro press = NewMacro("notepad", "Red", MacroState.Press, "a");
            Macro release = NewMacro("notepad", "Red", MacroState.Release, "b");
            // Both macros sit in the software list, but only the release macro sits in the
            // hardware script list.
            XKButton key = new XKButton { MacroSW = new List<Macro> { press, release }, MacroHW_scr = new List<Macro> { release } };

            // Scope is the process name, layer name and state together; new App and Layer objects
            // with equal names match, and another process gives null.
            Assert.Same(release, MW.GetMacroForScope(key, GUIMode.Software, new App { ProcessName = "notepad" }, new Layer { DisplayName = "Red" }, MacroState.Release));
            Assert.Null(MW.GetMacroForScope(key, GUIMode.Software, new App { ProcessName = "calc" }, new Layer { DisplayName = "Red" }, MacroState.Press));
            // The expected 0 matches release's position in MacroHW_scr, not in MacroSW, where it
            // is second.
            Assert.Equal(0, MW.GetMacroIndexForScope(key, GUIMode.HardwareOnly, new App { ProcessName = "notepad" }, new Layer { DisplayName = "Red" }, MacroState.Release));
            // The two-argument overload returns a whole list: the hardware script list for
            // Hardware and null for Novice.
            Assert.Same(key.MacroHW_scr, MW.GetMacroForScope(key, GUIMode.Hardware));
            Assert.Null(MW.GetMacroForScope(key, GUIMode.Novice));

            // Macros with different app, layer and state still compare equal when their element
            // texts are equal; different texts or a null macro give false.
            Assert.True(MW.CompareMacros(NewMacro("x", "y", MacroState.Press, "a", "b"), NewMacro("z", "w", MacroState.Release, "a", "b")));
            Assert.False(MW.CompareMacros(NewMacro("x", "y", MacroState.Press, "a"), NewMacro("x", "y", MacroState.Press, "b")));
            Assert.False(MW.CompareMacros(press, (Macro)null));
            // Two elements with the same text differ once one of them is marked as a shortcut with
            // a browser set.
            Macro url1 = NewMacro("x", "y", MacroState.Press, "http://a"), url2 = NewMacro("x", "y", MacroState.Press, "http://a");
            url1.MacroElements[0].isShortcutMacro = true;
            url1.MacroElements[0].WebBrowser = "firefox";
            Assert.False(MW.CompareMacros(url1, url2));
            // Lists compare macro by macro, so one-element lists with equal texts are equal; a
            // length mismatch or a null list on either side gives false.
            Assert.True(MW.CompareMacros(new List<Macro> { press }, new List<Macro> { NewMacro("q", "q", MacroState.None, "a") }));
            Assert.False(MW.CompareMacros(new List<Macro> { press }, new List<Macro>()));
            Assert.False(MW.CompareMacros(null, new List<Macro> { press }));
            Assert.False(MW.CompareMacros(new List<Macro> { press }, null));

            // The result turns true once an element of the release macro, which is held in both
            // lists, gets a wholekey scriplet.
            Assert.False(MW.ContainsWholeKeyMacro(key));
            release.MacroElements[0].Scriplet = new Scriplet { wholekey = true };
            Assert.True(MW.ContainsWholeKeyMacro(key));
        }
    }
}
