/*
 * Static helper hub for a device-macro editor. It builds keyed tables of output and input report
 * layouts from a parsed device configuration and matches raw input packets against them. It
 * generates and patches script source by finding bracketed marker tags in its lines. It reads,
 * writes, locks and backs up script files, and looks up devices, buttons, analogs and macros in
 * lists. It also turns scan codes and HW.* script calls into space-separated hex token strings for
 * hardware macros. The static constructor sets every path and fills the three 512-entry key maps
 * before any member can run, so the conversion methods index scantohid directly. The script
 * helpers share one convention: a script is a List<string> of lines, searched with stringMatcher
 * or regexMatcher predicates, edited in place and joined again by ScriptLinesToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Net;
using MWLib.XML;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace MWLib
{
    public static class MW
    {
        public const Char UpArrow   = '↑'; 
        public const Char DownArrow = '↓';

        public const string SCRPLT_PARAM_NAME = "lbl_";     // tag value: lbl_data_NN
        /// <summary>
        /// These prefixes get a numeric suffix to form control names. SCRPLT_PARAM_NAME is itself a
        /// prefix of SCRPLT_VALUE and SCRPLT_PARAM_UNIT, so a StartsWith test on it also matches
        /// both of those.
        /// </summary>
        public const string SCRPLT_VALUE      = "lbl_data_";
        public const string SCRPLT_TXTINPUT   = "txt_data_";
        public const string SCRPLT_PARAM_UNIT = "lbl_unit_";

        public const string APPNAME = "MacroWorks 3.1";
        public const string COMPANYNAME = "Sample Devices Inc";

        /// <summary>
        /// Relative path that the static constructor combines twice: with LOCALAPPDATADIR for the
        /// per-user settings file and with STARTDIR for the install-wide copy.
        /// </summary>
        public const string APPSETTINGS_PATH = @"AppSettings\app.xml";
        public const string APPSETTINGS_FOLDER = @"AppSettings";
        /// <summary>
        /// Resolved under STARTDIR. isMW2HWModeDev and GetDeviceName scan every subfolder of it for
        /// *.xml device descriptions.
        /// </summary>
        public const string DEVICEDIR = @"Devices";
        /// <summary>
        /// Used in two places that do not agree: under MyScriptsPath for BackUpDirPath, and
        /// directly under LOCALAPPDATADIR when ScriptFileWrite builds its backup folder.
        /// </summary>
        public const string BACKUP_FOLDER = @"Backup";
        /// <summary>
        /// The image helpers try this folder first inside the device's own folder, then under
        /// STARTDIR.
        /// </summary>
        public const string IMAGESDIR = @"Images";
        public const string MACROS_FOLDER = @"Macros";
        public const string MYMACROS_FOLDER = @"MyMacros";
        public const string SCRIPTS_FOLDER = @"MyScripts";
        public const string SCRIPT_NAME = @"Script";
        public const string RUN_FOLDER = @"Run";
        public const string PLUGIN_FOLDER = @"Plugins";
        public const string INTERFACELIBPATH = @"Interfaces.dll";

        public const string TXT_NODEVICE = @"No Device Connected";
        public const string VersionXMLURL = @"http://www.vendor.example/software/mw3Version.xml";
        public const string HelpPath = @"Help\help.html";
        public const string AdvHelpPath = @"Help\Advanced Programming.html";

        /// <summary>
        /// Key maps. scantohid and scantochar are indexed by scan code and hidtoscan by HID usage.
        /// All 512 entries start as 0 or "", so an index below 512 that was never assigned reads as
        /// "no mapping" rather than throwing.
        /// </summary>
        public static int[] scantohid;
        public static int[] hidtoscan;
        public static string[] scantochar;

        /// <summary>
        /// Filled once by the static constructor from the assembly location and the user's profile.
        /// They are public and writable, so anything that reassigns them changes where every later
        /// file operation goes.
        /// </summary>
        public static string STARTDIR;
        public static string LOCALAPPDATADIR;
        public static string MyScriptsPath;
        public static string ERRORLOG;
        public static string DEVDIRPATH;
        public static string APPVERSION;
        public static string PATH_LOCALAPPSETTING;
        public static string PATH_GLOBALAPPSETTING;
        public static string BackUpDirPath;

        public const uint PACKED_MACROS_MAX_LEN = 4060;

        /// <summary>
        /// FormatEscapeChars replaces each CRLF with this single glyph and each tab with TabSymb,
        /// so multi-line text fits in one cell or CSV field. ReplaceEscapeCharsRev turns both
        /// glyphs back into CRLF and tab.
        /// </summary>
        public static Char ReturnSymb   = '¶';          // 0xB6
        public static Char TabSymb      = '→'; 
        /// <summary>
        /// FormatEscapeChars converts these curly quotes to straight ones. ReplaceEscapeCharsRev
        /// does not restore them, so that conversion is one-way.
        /// </summary>
        public static Char QutationMarkLeftDouble = '“';
        public static Char QutationMarkRightDouble = '”';

        public static bool junk = false;
        public static string junk1 = "";

        /// <summary>
        /// Static initializers run in textual order, so ReturnSymb and TabSymb are already set
        /// here. Reassigning ReturnSymb or TabSymb later does not update these strings, and the
        /// escape helpers use the string forms.
        /// </summary>
        public static string ReturnStr = ReturnSymb.ToString();
        public static string TabStr = TabSymb.ToString();

        public static string ERR_WHOLEKEYMACRO_EXISTS = "There is a 'whole-key' macro already programmed for this button. You cannot program another macro.  You need to remove the whole-key macro to proceed.";
        public static string WARN_WHOLEKEYMACRO_DELETE = "You have selected to delete a 'whole-key' macro. Proceed?";

        /// <summary>
        /// Chooses what ScriptFileWrite copies into the backup folder. Converted writes the
        /// previous source as &lt;name&gt;.old, and only when that source is non-empty. Updated
        /// writes the new source as &lt;name&gt;.bkp. None writes nothing.
        /// </summary>
        public enum ScriptBackup
        {
            Converted = 0,      // backup when conversion occurs
            Updated   = 1,      // backup everytime script is updated
            None      = 2
        }

        /// <summary>
        /// FillScripTemplate inserts these three lines, indented, under every button Case. In the
        /// VB script text the apostrophe starts a comment, so the bracketed tag is inert to the
        /// compiler but lets later edits find the lines by substring.
        /// </summary>
        public const string IF_PRESS            = @"If State 'Pressed          [MWTAG10]";
        public const string IF_RELEASE          = @"Else 'Released             [MWTAG11]";
        public const string ENDIF_PRESS_RELEASE = @"End If 'Press-Release      [/MWTAG10/MWTAG11]";

        /// <summary>
        /// AppInsertIndex_noLayer and AppInsertIndex_inLayer walk back to a line holding [MWTAG15]
        /// and "Else" but not "Else If". This Else line is what they look for, so its wording must
        /// keep "Else" without "If".
        /// </summary>
        public const string ELSE_APP            = @"Else 'App Check          [MWTAG15]";
        public const string ENDIF_APP           = @"End If 'End App Check    [/MWTAG15]";

        public const string ELSE_LAYER          = @"Else 'Layer Check          [MWTAG16]";
        /// <summary>
        /// LayerInsertIndex searches for the literal text "'End Layer Check [/MWTAG16]", which this
        /// constant contains. Changing this comment text changes what that search can find.
        /// </summary>
        public const string ENDIF_LAYER         = @"End If 'End Layer Check [/MWTAG16]";

        public const string HWTAG1  = @"[HWTAG1]";  // marker to reliably identify hardware mode code for default device: script template
        public const string HWTAG2  = @"[HWTAG2]";
        public const string HWTAG3  = @"[HWTAG3]";  // added for DisableDevPacket() script lines
        /// <summary>
        /// Every tag is bracketed so a Contains test for one cannot hit another. For example,
        /// "[MWTAG1]" is not a substring of "[MWTAG10]" or of "[/MWTAG1]". Closing forms add a
        /// slash after the opening bracket.
        /// </summary>
        public const string MWTAG1  = @"[MWTAG1]";  // Begin Converted/Populated Notes
        public const string MWTAG1_ = @"[/MWTAG1]";
        public const string MWTAG2  = @"[MWTAG2]";  // marker for library code insert location, added inbetween XKDescriptor event
        public const string MWTAG2_ = @"[/MWTAG2]"; //  change Library older version (all pre MW 3.0.6.6)
        public const string MWTAG3  = @"[MWTAG3]";
        public const string MWTAG3_ = @"[/MWTAG3]";
        public const string MWTAG4  = @"[MWTAG4]";      // marker for digital input event added to script template
        public const string MWTAG4_ = @"[/MWTAG4]";
        public const string MWTAG5  = @"[MWTAG5]";
        public const string MWTAG5_ = @"[/MWTAG5]";
        public const string MWTAG6  = @"[MWTAG6]";      // marker for string data received event added to script template
        public const string MWTAG6_ = @"[/MWTAG6]";
        public const string MWTAG7  = @"[MWTAG7]";      // marker for analog data received event added to script template
        public const string MWTAG7_ = @"[/MWTAG7]";
        /// <summary>
        /// FillScripTemplate replaces the whole line holding this tag with a "Dim MyDevice"
        /// declaration and appends the tag again, so the line can still be found after later
        /// rewrites.
        /// </summary>
        public const string MWTAG8  = @"[MWTAG8]";      // marker for device descriptor value in script template
        public const string MWTAG9  = @"[MWTAG9]";      // marker for adding conditional button check in template: <...>
        public const string MWTAG9_ = @"[/MWTAG9]";
        public const string MWTAG10 = @"[MWTAG10]";     // marker for style guide style press code in template: ' State Pressed [MWTAG10] ... ' End If [/MWTAG10]
        public const string MWTAG11 = @"[MWTAG11]";     // marker for style guide style release code in template: ' Else Released [MWTAG10] ... End ' If [/MWTAG10/MWTAG11]
        public const string MWTAG10_11_ = @"[/MWTAG10/MWTAG11]";
        public const string MWTAG12  = @"[MWTAG12]";    // marker for presence of template lib calss added: added after XKAnalogSendChange event, like MWTAG2 for the template codes
        public const string MWTAG12_ = @"[/MWTAG12]";   //  change Template lib class
        public const string MWTAG13  = @"[MWTAG13]";    // marker for adding conditional check for analog input event for specific analog data received events added to template
        public const string MWTAG13_ = @"[/MWTAG13]";
        public const string MWTAG14  = @"[MWTAG14]";    // marker for adding conditional check for string data received events of a specific custom message added to script template
        public const string MWTAG14_ = @"[/MWTAG14]"; 
        public const string MWTAG15  = @"[MWTAG15]";    // mark for blocks for add conditional checks for specific applications within script
        public const string MWTAG15_ = @"[/MWTAG15]";
        public const string MWTAG16  = @"[MWTAG16]";    // for adding conditionals for layers
        public const string MWTAG16_ = @"[/MWTAG16]";
        public const string MWTAG17  = @"[MWTAG17]";    // for disabling event parsing conditionals - lib code
        public const string MWTAG17_ = @"[/MWTAG17]";
        public const string MWTAG18  = @"[MWTAG18]";
        public const string MWTAG19  = @"[MWTAG19]";    // Last update
        /// <summary>
        /// Only FillScripTemplate writes the Start Date line. UpdateScriptTimeStamp rewrites just
        /// the Last Update line each time a device script is saved.
        /// </summary>
        public const string MWTAG20  = @"[MWTAG20]";    // Start Date
        public const string MWTAG21  = @"[MWTAG21]";    // Last update Date

        /// <summary>
        /// Runs once before the first use of any MW member. Its order matters: the arrays must
        /// exist before FillScanHidMap writes into them, and STARTDIR and LOCALAPPDATADIR must be
        /// set before the paths derived from them.
        /// </summary>
        static MW()
        {
            // Every map is 512 long, so scan codes folded into 0..383 (see BuildMacroHex) and the
            // extended values stored in hidtoscan stay in range.
            scantohid = new int[512];
            hidtoscan = new int[512];
            scantochar = new string[512];

            // Folder of the assembly that holds this class, which is not necessarily the process
            // working directory. Devices, images and the global settings file are all resolved
            // from here.
            STARTDIR = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Per-user root: the local application data folder, then COMPANYNAME, then a fixed
            // subfolder. Scripts, backups, local settings and the error log all live below it.
            LOCALAPPDATADIR = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), COMPANYNAME), @"MacroWorks 3");
            MyScriptsPath = Path.Combine(LOCALAPPDATADIR, SCRIPTS_FOLDER);
            PATH_LOCALAPPSETTING = Path.Combine(LOCALAPPDATADIR, APPSETTINGS_PATH);
            // Install-wide settings copy next to the assembly. It is kept separate from the
            // per-user file so per-user edits never touch the install folder.
            PATH_GLOBALAPPSETTING = Path.Combine(STARTDIR, APPSETTINGS_PATH);

            ERRORLOG = LOCALAPPDATADIR + @"\ErrorLog.txt";

            DEVDIRPATH = Path.Combine(STARTDIR, DEVICEDIR);

            // Note that ScriptFileWrite builds its backup folder from LOCALAPPDATADIR, not from
            // this value, so the two locations differ.
            BackUpDirPath = Path.Combine(MyScriptsPath, MW.BACKUP_FOLDER);      

            try
            {
                // The file name is relative, so it resolves against the process current directory.
                // If that file is missing or is not a managed assembly, GetAssemblyName throws and
                // the catch falls back to this library's own assembly version.
                APPVERSION = AssemblyName.GetAssemblyName("MacroWorks3r.exe").Version.ToString();
            }
            catch (Exception)
            {
                APPVERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }      

            // Needs the three arrays allocated above. It first clears every slot, then assigns
            // only the known keys.
            FillScanHidMap();
        }

        //================================
        //  Methods to interrogate config file and convert to byte string for output reports as
        //  defined in the current device config xml file.
        public static void GetOutputReportsFromConfig( Device device, ref SortedList<string, OutputBytes> OutputReports )
        {
            // Copies each named output report of the device into OutputBytes form and stores it in
            // OutputReports. The key is the runtime class name of the report object, so lookups
            // that use a literal report name depend on those class names. Existing keys are
            // overwritten, other entries in the dictionary are left alone, and a null report
            // object throws NullReferenceException.
            string          reportName      = "";
            List<OutputCommandBytes> commandBytes    = new List<OutputCommandBytes>();
            List<OutputControlBytes> controlBytes    = new List<OutputControlBytes>();
            OutputBytes outputBytes = new OutputBytes(new List<OutputCommandBytes>(), new List<OutputControlBytes>());

            // SetLed
            reportName = device.output.SetLed.GetType().Name;
            // Fresh lists for every report. Reusing one pair of lists would make every OutputBytes
            // entry share and accumulate the same bytes.
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetLed.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetLed.ControlBytes)
            {
                // Control bytes also carry Bit and Cid. The RGB backlight branch of HWMacroToHex
                // matches Cid to find the value to send.
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            // Add-or-replace makes the method repeatable: calling it again on the same dictionary
            // refreshes entries instead of throwing on a duplicate key.
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // IndexLed1
            reportName = device.output.IndexLed1.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.IndexLed1.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.IndexLed1.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // IndexLed2
            reportName = device.output.IndexLed2.GetType().Name;
            // The remaining blocks repeat the same copy-and-store steps, one per named report.
            // Block order does not affect lookups, because SortedList keeps keys in name order,
            // not insertion order.
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.IndexLed2.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.IndexLed2.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // IndexLed3
            reportName = device.output.IndexLed3.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.IndexLed3.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.IndexLed3.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // IndexLed4
            reportName = device.output.IndexLed4.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.IndexLed4.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.IndexLed4.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetFreq
            reportName = device.output.SetFreq.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetFreq.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetFreq.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetUID
            reportName = device.output.SetUID.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetUID.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetUID.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetTimeStamp
            reportName = device.output.SetTimeStamp.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetTimeStamp.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetTimeStamp.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetMode
            reportName = device.output.SetMode.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetMode.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetMode.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SendDescriptor
            reportName = device.output.SendDescriptor.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SendDescriptor.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SendDescriptor.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // GetDeviceState
            reportName = device.output.GetDeviceState.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.GetDeviceState.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.GetDeviceState.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetBacklight
            reportName = device.output.SetBacklight.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetBacklight.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetBacklight.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetBacklightP3
            reportName = device.output.SetBacklightP3.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetBacklightP3.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetBacklightP3.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetBacklightRGB
            reportName = device.output.SetBacklightRGB.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetBacklightRGB.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetBacklightRGB.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetBacklightIntensity
            reportName = device.output.SetBacklightIntensity.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetBacklightIntensity.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetBacklightIntensity.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // IncrementalIntensity
            reportName = device.output.IncrementalIntensity.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.IncrementalIntensity.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.IncrementalIntensity.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // ToggleBacklight
            reportName = device.output.ToggleBacklight.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.ToggleBacklight.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.ToggleBacklight.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // EnableScrLk
            reportName = device.output.EnableScrLk.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.EnableScrLk.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.EnableScrLk.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // BacklightRows
            reportName = device.output.BacklightRows.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.BacklightRows.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.BacklightRows.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SaveBLState
            reportName = device.output.SaveBLState.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SaveBLState.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SaveBLState.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // ClearLCD
            reportName = device.output.ClearLCD.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.ClearLCD.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.ClearLCD.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // ShowPreSavedMessage
            reportName = device.output.ShowPreSavedMessage.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.ShowPreSavedMessage.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.ShowPreSavedMessage.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // WriteLCD
            reportName = device.output.WriteLCD.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.WriteLCD.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.WriteLCD.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // EnableDisableReader
            reportName = device.output.EnableDisableReader.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.EnableDisableReader.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.EnableDisableReader.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // ControlBeep
            reportName = device.output.ControlBeep.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.ControlBeep.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.ControlBeep.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // BlinkDisplay
            reportName = device.output.BlinkDisplay.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.BlinkDisplay.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.BlinkDisplay.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // InitializeDevice
            reportName = device.output.InitializeDevice.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.InitializeDevice.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.InitializeDevice.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SendKB
            reportName = device.output.SendKB.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SendKB.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SendKB.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SendJoy
            reportName = device.output.SendJoy.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SendJoy.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SendJoy.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SuppressParse
            reportName = device.output.SuppressParse.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SuppressParse.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SuppressParse.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetReportRate
            reportName = device.output.SetReportRate.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetReportRate.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetReportRate.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;

            // SetDigOutput
            reportName = device.output.SetDigOutput.GetType().Name;
            commandBytes = new List<OutputCommandBytes>();
            controlBytes = new List<OutputControlBytes>();
            foreach (CommandByte cb in device.output.SetDigOutput.CommandBytes)
            {
                commandBytes.Add(new OutputCommandBytes(cb.Byte, cb.Value, cb.Name));
            }
            foreach (ControlByte cb in device.output.SetDigOutput.ControlBytes)
            {
                controlBytes.Add(new OutputControlBytes(cb.Byte, cb.Bit, cb.Value, cb.Name, cb.Cid));
            }
            outputBytes = new OutputBytes(commandBytes, controlBytes);
            if (!OutputReports.ContainsKey(reportName))
                OutputReports.Add(reportName, outputBytes);
            else
                OutputReports[reportName] = outputBytes;
        }

        // convert config input report info into a list of InputReports (written as C# classes) and for each, a
        // sorted list in "InputReports", byte index and keyvaluepair of byte location and value.  Assumes at least 2 entries in each
        // input report, device state id as the first (value 65 for buttons, 66 for analog, 67 for string, etc) info and
        // second entry with MPI_ID value
        public static void GetInputReportsFromConfig( Device device,
                                                     ref SortedList<string, SortedList<byte,string>> InputReports )
        {
            // One list per section, filled across the loop. The dictionary entry is reassigned
            // each pass but always to the same list, so it ends up holding every byte of the
            // section. A section with no bytes adds no entry at all. A repeated byte index within
            // a section makes SortedList.Add throw ArgumentException.
            SortedList<byte, string> databytes = new SortedList<byte,string>();
            string reportname = "";
            foreach (DataTypeByte db in device.input.generalData.datatypebytes)
            {
                // The key is the section's class name, which GetInputReportType later parses as an
                // InputReport member (case-insensitively). The two names must therefore
                // correspond.
                reportname = device.input.generalData.GetType().Name;
                databytes.Add(db.Byte,db.Value);
                if (!InputReports.ContainsKey(reportname))
                    InputReports.Add(reportname, databytes);
                else
                    InputReports[reportname] = databytes;
            }

            // A new list before each section, so sections never share pattern bytes.
            databytes = new SortedList<byte, string>();
            foreach (DataTypeByte db in device.input.deviceState.datatypebytes)
            {
                reportname = device.input.deviceState.GetType().Name;
                databytes.Add(db.Byte, db.Value);
                if (!InputReports.ContainsKey(reportname))
                    InputReports.Add(reportname, databytes);
                else
                    InputReports[reportname] = databytes;
            }

            databytes = new SortedList<byte, string>();
            foreach (DataTypeByte db in device.input.descriptor.datatypebytes)
            {
                reportname = device.input.descriptor.GetType().Name;
                databytes.Add(db.Byte, db.Value);
                if (!InputReports.ContainsKey(reportname))
                    InputReports.Add(reportname, databytes);
                else
                    InputReports[reportname] = databytes;
            }

            databytes = new SortedList<byte, string>();
            foreach (DataTypeByte db in device.input.dumpEeprom.datatypebytes)
            {
                reportname = device.input.dumpEeprom.GetType().Name;
                databytes.Add(db.Byte, db.Value);
                if (!InputReports.ContainsKey(reportname))
                    InputReports.Add(reportname, databytes);
                else
                    InputReports[reportname] = databytes;
            }

            databytes = new SortedList<byte, string>();
            foreach (DataTypeByte db in device.input.acknowledgement.datatypebytes)
            {
                reportname = device.input.acknowledgement.GetType().Name;
                databytes.Add(db.Byte, db.Value);
                if (!InputReports.ContainsKey(reportname))
                    InputReports.Add(reportname, databytes);
                else
                    InputReports[reportname] = databytes;
            }

            databytes = new SortedList<byte,string>();
        }

        //================================
        // pull descriptor info from config:  in an p table:  <descriptoridx> <bit mask> <descriptor name>
        // store into a List
        public static void GetDescriptorDataFromConfig( Device device, 
                                                        ref List<DescriptorInfo> Descriptors )
        {
            // Appends rather than replaces, so calling twice with the same list duplicates every
            // descriptor. Only Byte, Bit and Name are carried over.
            foreach (DescriptorData df in device.input.descriptor.DescriptorByte)
            {
                DescriptorInfo descriptorinfo = new DescriptorInfo();
                descriptorinfo.Bit = df.Bit;
                descriptorinfo.Byte = df.Byte;
                descriptorinfo.Name = df.Name;
                Descriptors.Add(descriptorinfo);
            }
        }

        //================================
        public static InputReport GetInputReportType( Device device, byte[] data )
        {
            // Rebuilds the pattern table from the configuration on every call. The overload below
            // runs the same matching against a table the caller built once, which suits
            // classifying many packets.
            InputReport reportType = InputReport.None;
            SortedList<string, SortedList<byte, string>> InputReports = new  SortedList<string, SortedList<byte,string>>();
            GetInputReportsFromConfig(device, ref InputReports);
            List<string> indvReport = new List<string>();

            // Reports are tried in key order, which is name order. The first report whose every
            // pattern byte matches wins, so when two patterns could both match one packet, the
            // alphabetically earlier name is returned.
            foreach (KeyValuePair<string, SortedList<byte,string>> report in InputReports)
            {
                // A pattern value takes one of three forms. A comparison such as "> 66" is
                // evaluated by Util.EvaluateString with the packet byte in front. "a|b" accepts
                // either value. Anything else must parse as a decimal byte equal to the packet
                // byte. A packet shorter than the highest pattern index throws
                // IndexOutOfRangeException.
                foreach (KeyValuePair<byte, string> val in report.Value)
                {
                    // if val.Value has any 'less than', 'greater than' or '==' (etc) conditional, use the general script's 'evaluatestring'
                    if ((val.Value.Contains("< ")) || (val.Value.Contains("> ")) ||
                        (val.Value.Contains("<= ")) || (val.Value.Contains(">= ")))
                    {
                        // Example: pattern "> 66" at index 0 with packet byte 70 builds the text
                        // "70 > 66" for evaluation.
                        string valstring = data[(int)val.Key] + @" " + val.Value;
                        if (!Util.EvaluateString(valstring))
                        {
                            indvReport.Add("None");
                            // Stops at the first failed byte; the single "None" entry is enough
                            // for the check below to reject this report.
                            break;
                        }
                        else
                            indvReport.Add(report.Key);
                    }
                    else if (val.Value.Contains(@"|"))
                    {
                        // Only the first two alternatives are read, so "2|4|6" accepts 2 or 4. A
                        // mismatch here records "None" without stopping; later bytes are still
                        // checked, but the report is rejected anyway.
                        string [] vals = val.Value.Split(new char[] {'|'});
                        byte valone = Convert.ToByte(vals[0]);
                        byte val2 = Convert.ToByte(vals[1]);
                        if ((data[val.Key] == valone) || (data[val.Key] == val2))
                            indvReport.Add(report.Key);
                        else
                            indvReport.Add("None");
                    }
                    else if (data[val.Key] != Convert.ToByte(val.Value))
                    {
                        // no match for input report data constant values as specified in config.xml
                        indvReport.Add("None");
                        // Same early exit as the comparison branch, for a plain-value mismatch.
                        break;
                    }
                    else
                        indvReport.Add(report.Key);
                }

                // here we verify that is only one report identified in indvReport as properly matching device data input values
                bool foundone = true;
                string foundreport = "";
                // indvReport holds one entry per byte checked. Within one report every non-"None"
                // entry equals report.Key, so acceptance comes down to a non-empty list with no
                // "None".
                if (indvReport.Count() < 1)
                    foundone = false;
                foreach (string ind in indvReport)
                {
                    if (ind == "None")
                    {
                        foundone = false;
                        break;
                    }
                    if (foundreport == "")
                        foundreport = ind;
                    else
                    {
                        if (ind != foundreport)
                        {
                            foundone = false;
                            break;
                        }
                    }
                }
                if (foundone)
                {
                    // Case-insensitive parse. It throws ArgumentException if the matched report's
                    // class name has no InputReport member.
                    reportType = (InputReport)Enum.Parse(typeof(InputReport), foundreport, true);
                    break;
                }
                else
                    indvReport = new List<string>();
            }

            // InputReport.None when no report matched or the configuration has no input sections.
            return reportType;
        }

        /// <summary>
        /// Same matching as the configuration-driven overload, against a table the caller prepared
        /// with GetInputReportsFromConfig.
        /// </summary>
        public static InputReport GetInputReportType(SortedList<string, SortedList<byte, string>> InputReports, byte[] data)
        {
            List<string> indvReport = new List<string>();
            InputReport reportType = InputReport.None;

            foreach (KeyValuePair<string, SortedList<byte, string>> report in InputReports)
            {
                foreach (KeyValuePair<byte, string> val in report.Value)
                {
                    // if val.Value has any 'less than', 'greater than' or '==' (etc) conditional, use the general script's 'evaluatestring'
                    if ((val.Value.Contains("< ")) || (val.Value.Contains("> ")) ||
                        (val.Value.Contains("<= ")) || (val.Value.Contains(">= ")))
                    {
                        // Worked case: pattern {0:"2", 1:"65|66"}. Packet [2,66] gives [K,K], so
                        // report K is returned. Packet [2,70] gives [K,"None"], so the next report
                        // is tried.
                        string valstring = data[(int)val.Key] + @" " + val.Value;
                        if (!Util.EvaluateString(valstring))
                        {
                            indvReport.Add("None");
                            break;
                        }
                        else
                            indvReport.Add(report.Key);
                    }
                    else if (val.Value.Contains("|"))
                    {
                        string[] vals = val.Value.Split(new char[] { '|' });
                        byte valone = Convert.ToByte(vals[0]);
                        byte val2 = Convert.ToByte(vals[1]);
                        if ((data[val.Key] == valone) || (data[val.Key] == val2))
                            indvReport.Add(report.Key);
                        else
                            indvReport.Add("None");
                    }
                    else if (data[val.Key] != Convert.ToByte(val.Value))
                    {
                        // no match for input report data constant values as specified in config.xml
                        indvReport.Add("None");
                        break;
                    }
                    else
                        indvReport.Add(report.Key);
                }

                // here we verify that is only one report identified in indvReport as properly matching device data input values
                bool foundone = true;
                string foundreport = "";
                if (indvReport.Count() < 1)
                    foundone = false;
                foreach (string ind in indvReport)
                {
                    if (ind == "None")
                    {
                        foundone = false;
                        break;
                    }
                    if (foundreport == "")
                        foundreport = ind;
                    else
                    {
                        if (ind != foundreport)
                        {
                            foundone = false;
                            break;
                        }
                    }
                }
                if (foundone)
                {
                    reportType = (InputReport)Enum.Parse(typeof(InputReport), foundreport, true);
                    break;
                }
                else
                    indvReport = new List<string>();
            }

            return reportType;
        }

        // here we write the new script (with libs/exception handling etc) to script file:
        public static void ScriptFileWrite(string path, bool append, System.Text.Encoding encoding, 
                                           string newScr, string origScr, ScriptBackup createBackup)
        {
            // The extension is dropped, so backups of "X.mws" are named "X.old" or "X.bkp".
            string filename = Path.GetFileNameWithoutExtension(path);
            // check if direcotry exists
            if (!System.IO.Directory.Exists(Directory.GetParent(path).ToString()))
                System.IO.Directory.CreateDirectory(Directory.GetParent(path).ToString());

            // check backup exists
            string filepathbackup = Util.BuildFilePath(new string[] { MW.LOCALAPPDATADIR, MW.BACKUP_FOLDER, Directory.GetParent(path).Name });
            // The backup folder is built from LOCALAPPDATADIR, BACKUP_FOLDER and the name of the
            // script's parent folder, and is created on demand. Scripts with the same file name in
            // folders of the same name share one backup file.
            if (!System.IO.Directory.Exists(filepathbackup))
                System.IO.Directory.CreateDirectory(filepathbackup);

            // write updated script to permanent user script location
            using (StreamWriter sw = new StreamWriter(path, append, encoding))
            {
                // With append false the file is replaced. With Encoding.Unicode the writer starts
                // a new file with a two-byte byte order mark, which GetScriptSource skips when
                // reading back.
                sw.Write(newScr);
                sw.Close();
            }

            // The backup is written only after the main write returns. If the main write throws,
            // no backup is made.
            if (createBackup != ScriptBackup.None)
            {
                // write to backup file
                if ((createBackup == ScriptBackup.Converted) && (!string.IsNullOrEmpty(origScr)))
                {
                    // The append flag also applies here, so with append true the .old file
                    // accumulates. When the mode is Converted and the original is empty, nothing
                    // is written: the branch does not fall through to the .bkp case.
                    SaveScriptAsOld(Path.Combine(filepathbackup, filename + ".old"), origScr, append, encoding);
                }
                else if (createBackup == ScriptBackup.Updated)
                {
                    // A copy of the new source. With append false each update overwrites the
                    // previous .bkp.
                    using (StreamWriter sw = new StreamWriter(Path.Combine(filepathbackup, filename + ".bkp"), append, encoding))
                    {
                        sw.Write(newScr);
                        sw.Close();
                    }
                }
            }
        }

        // here we writ the file based on param path & source/text 
        public static void SaveScriptAsOld(string path, string source, bool append, System.Text.Encoding encoding)
        {

            // Creates the file, or replaces it when append is false. The parent folder must
            // already exist; ScriptFileWrite creates it before calling.
            using (StreamWriter sw = new StreamWriter(path, append, encoding))
            {
                sw.Write(source);
                sw.Close();
            }
        }

        // return funcparam value given index as string
        public static string GetFuncParamValFromIndex(ScripletFunc sfc, int index)
        {
            // Matches on ParamIndex, not on list position, and the first match wins.
            foreach(FuncParam fp in sfc.FuncParams)
            {
                if (fp.ParamIndex == index)
                    return fp.ParamVal;
            }
            // Null, not "", when no parameter has the index, so callers can tell "absent" from
            // "empty".
            return null;
        }
        
        // update updated date in script file
        private static void UpdateScriptTimeStamp(ref XKDevice xkd)
        {
            // No-op for a null device; otherwise only ScriptSource is changed, not the file.
            if (xkd == null)
                return;

            DateTime updatetime = DateTime.Now;
            List<string> scriptLines = Util.SplitScrLines(xkd.ScriptSource);
            // Finds the first line containing [MWTAG21].
            int lastupdate = scriptLines.FindIndex(0,new Predicate<string>(new stringMatcher(MW.MWTAG21).Match));
            // Requires an index above 0, so a tag on the script's first line, like a missing tag
            // (-1), leaves the text unchanged.
            if (lastupdate > 0)
                scriptLines[lastupdate] = @"' Last Update: " + updatetime.ToString() + @" [MWTAG21]";
            // The rejoined text is fully trimmed by ScriptLinesToString, so leading indentation of
            // the first line and trailing blank lines are lost.
            xkd.ScriptSource = MW.ScriptLinesToString(scriptLines);
        }

        // written for writing DeviceDescriptor of new/removed dev, to .mws file
        // saves the time stamp of when the script is updated
        //
        public static void UpdateDeviceScriptFile(ref XKDevice xkd)
        {
            // obtain time stamp - update/save to script file
            UpdateScriptTimeStamp(ref xkd);

            // The device holds a read-share lock on its script file, which must be released before
            // writing and taken again afterwards. If ScriptFileWrite throws, LockScriptFile is not
            // reached and the file stays unlocked.
            UnlockScriptFile(ref xkd);
            // Unicode encoding, overwrite, and no backup copy.
            ScriptFileWrite(xkd.ScriptPath, false, System.Text.Encoding.Unicode, xkd.ScriptSource, null, ScriptBackup.None);
            LockScriptFile(ref xkd);
        }

        /// <summary>
        /// FileMode.Open throws if the file is missing. Any stream already in xkd.FileStream is
        /// replaced without being closed, so the unlock, write, lock order in
        /// UpdateDeviceScriptFile matters.
        /// </summary>
        public static void LockScriptFile(ref XKDevice xkd)
        {
            // Other readers may open the script; writers are refused until UnlockScriptFile.
            xkd.FileStream = new FileStream(xkd.ScriptPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public static void UnlockScriptFile(ref XKDevice xkd)
        {
            // Closes the stream but leaves the reference set. LockScriptFile later overwrites it.
            if (xkd.FileStream != null)
                xkd.FileStream.Close();
        }

        // fill a device code template - script - with values from config device xml file
        // causes a set number of button, analog, and string if check statements to be automatically
        // added to assist user with adding their own 'if check' code - as per style guide (not mandatory)
        // inputs include the input file (raw), the XKDevice object to add device specs from
        // and a bool that says if this input file (raw) already exists or not. If it does not, then
        // all of the button, analog, string if check statements are added.
        public static string FillScripTemplate(System.IO.StreamReader raw, XKDevice xkd, bool TemplateFileExists)
        {
            // Reads the template, writes the device descriptor and start date, and, for a new
            // template, adds Select Case blocks listing every button, analog and string input of
            // the device. The template must contain the marker tags searched for below.
            List<string> lines          = new List<string>();       // all the data from script template
            List<string> listitemsPress = new List<string>();       //  block for inclusion with style guide type buttonstates
            List<string> listitems2     = new List<string>();       // for analog list idexes
            List<string> listitems3     = new List<string>();       // for string list index additions

            string fileline = "";

            // get script template code
            while (fileline != null)
            {
                // Reads to end of stream. The caller still owns and must dispose the reader.
                fileline = raw.ReadLine();
                if (fileline != null)
                    lines.Add(fileline);
            }

            // The If/Else/End If trio inserted under each button Case, indented by Util.AddTabTo.
            listitemsPress.Add(Util.AddTabTo(MW.IF_PRESS ,3));
            listitemsPress.Add(Util.AddTabTo(MW.IF_RELEASE,3));
            listitemsPress.Add(Util.AddTabTo(MW.ENDIF_PRESS_RELEASE,3));

            // A NewLine list item joined with AppendLine yields a blank line, giving each analog
            // or string Case an empty body line.
            listitems2.Add(System.Environment.NewLine);
            listitems3.Add(System.Environment.NewLine);


            //  [MWTAG8] Device Descriptor
            int index = lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG8).Match));
            // This overload needs [MWTAG8]: with the tag missing, FindIndex gives -1 and RemoveAt
            // throws ArgumentOutOfRangeException.
            lines.RemoveAt(index);
            // Example: PID 1089 and UID 0 give "Dim MyDevice As Integer() = {1089, -1, 0} 'Device
            // Descriptor [MWTAG8]". The middle element is a fixed -1.
            lines.Insert(index, @"	Dim MyDevice As Integer() = {" + xkd.PID + ", " + -1 + ", " + xkd.UID + "}" + @" 'Device Descriptor " + @"[MWTAG8]");

            // insert updated date and start date for script
            DateTime updatetime = DateTime.Now;
            // Only Start Date is set here; a Last Update line stays as the template has it.
            int lastupdate = lines.FindIndex(0, new Predicate<string>(new stringMatcher(MW.MWTAG20).Match));
            if (lastupdate >= 0)
            {
                lines.RemoveAt(lastupdate);
                lines.Insert(lastupdate, @"' Start Date: " + updatetime.ToString() + @" [MWTAG20]");
            }

            // if the current file does not have all the check statements - add them in now otherwise skip this step
            if (!TemplateFileExists)
            {
                //  [MWTAG9] button block
                lines.Insert((lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG4).Match))) + 2, @"		Select Case CID " + "'Button Check Start [MWTAG9]");
                // The Select line goes two lines after [MWTAG4], then the closing tag is searched
                // again, because that insert shifted it. Example: [MWTAG4] at 40 and [/MWTAG4] at
                // 45 put Select at 42; the closing tag moves to 46 and End Select is inserted at
                // 45.
                lines.Insert(lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG4_).Match)) - 1, @"		End Select " + "'Button Check End [/MWTAG9]");

                // add button cases/code
                int index_ = lines.FindIndex(new Predicate<string>(new stringMatcher(MWTAG9).Match)) + 1;
                // Buttons are emitted in XKbutton list order, one block each.
                for (int i = 0; i < xkd.XKControl.XKbutton.Count(); i++)
                {
                    lines.Insert(index_, @"		Case " + xkd.XKControl.XKbutton[i].CID + " '" + xkd.XKControl.XKbutton[i].Name);
                    lines.InsertRange(index_ + 1, listitemsPress);
                    // Each button adds a Case line plus three press/release lines, so the next
                    // Case goes 4 lines later. Starting at 43: Case 43, If 44, Else 45, End If 46,
                    // next Case 47.
                    index_ += 4;
                }

                // add analog cases
                lines.Insert((lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG7).Match))) + 2, @"		Select Case CID " + "'Analog Check Start [MWTAG13]");       
                // Same placement rule as the button block, using the analog event markers.
                lines.Insert(lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG7_).Match)) - 1, @"		End Select " + "'Analog Check End [/MWTAG13]");

                index_ = lines.FindIndex(new Predicate<string>(new stringMatcher(MWTAG13).Match)) + 1;
                // Only consecutive entries with the same CID collapse into one Case. Because
                // prev_cid starts at 0, a leading run of CID 0 entries gets no Case line.
                int prev_cid = 0;
                for (int i = 0; i < xkd.XKControl.XKanalog.Count(); i++)
                {
                    if (prev_cid != xkd.XKControl.XKanalog[i].CID)
                    {
                        prev_cid = xkd.XKControl.XKanalog[i].CID;
                        lines.Insert(index_, @"		Case " + xkd.XKControl.XKanalog[i].CID + " '" + xkd.XKControl.XKanalog[i].Name);
                        lines.InsertRange(index_ + 1, listitems2);
                        // Case line plus one blank item, so each analog case advances 2 lines.
                        index_ += 2;
                    }
                }

                // add string data block custome message cases [MWTAG14] string data block
                lines.Insert((lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG6).Match))) + 2, @"		Select Case CID " + "'String Data Check Start [MWTAG14]");     
                // String-data block, built exactly like the analog one.
                lines.Insert(lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG6_).Match)) - 1, @"		End Select " + "'String Data Check End [/MWTAG14]");

                index_ = lines.FindIndex(new Predicate<string>(new stringMatcher(MWTAG14).Match)) + 1;
                prev_cid = 0;
                for (int i = 0; i < xkd.XKControl.XKString.Count(); i++)
                {
                    if (prev_cid != xkd.XKControl.XKString[i].CID)
                    {
                        prev_cid = xkd.XKControl.XKString[i].CID;
                        lines.Insert(index_, @"		Case " + xkd.XKControl.XKString[i].CID + " '" + xkd.XKControl.XKString[i].Name);
                        lines.InsertRange(index_ + 1, listitems3);
                        index_ += 2;
                    }
                }
            }

            // Joined and fully trimmed.
            return ScriptLinesToString(lines);
        }

        // fill a device code template - script - with values from config device xml file
        // causes a set number of button, analog, and string if check statements to be automatically
        // added to assist user with adding their own 'if check' code - as per style guide (not mandatory)
        // inputs include the input file (raw), the Device (from the current config file) object to add device specs from
        // also the PID and UID of the device you want to make the starter script for, as well as a bool to  indicate whether 
        // all the check statements have already been added or not in the raw stream reader input file
        public static string FillScripTemplate(System.IO.StreamReader raw, Device device, int PiD, int UID, bool TemplateFileExists)
        {
            // Same template filling as the XKDevice overload, but inputs come from the
            // configuration and PID/UID are passed in. Date tags may also be created here when the
            // template lacks them.
            List<Button> buttons = device.input.generalData.buttons;
            List<Analog> analogs = device.input.generalData.analogs;
            List<StringDataByte> stringdatabytes = device.input.generalData.stringDataBytes;

            List<string> lines = new List<string>();
            List<string> listitemsPress = new List<string>();
            List<string> listitems2 = new List<string>();
            List<string> listitems3 = new List<string>();
            int prev_cid;

            string fileline = "";

            // get script template code
            while (fileline != null)
            {
                fileline = raw.ReadLine();
                if (fileline != null)
                    lines.Add(fileline);
            }

            listitemsPress.Add(Util.AddTabTo(MW.IF_PRESS, 3));
            listitemsPress.Add(Util.AddTabTo(MW.IF_RELEASE, 3));
            listitemsPress.Add(Util.AddTabTo(MW.ENDIF_PRESS_RELEASE, 3));

            listitems2.Add(System.Environment.NewLine);
            listitems3.Add(System.Environment.NewLine);

            //  [MWTAG8] Device Descriptor
            int index = lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG8).Match));
            // Unlike the XKDevice overload, a template without [MWTAG8] is accepted and the
            // descriptor line is skipped.
            if (index >= 0)
            {
                lines.RemoveAt(index);
                lines.Insert( index, @"	Dim MyDevice As Integer() = {" + PiD + ", " + -1 + ", " + UID + "}" + @" 'Device Descriptor " + @"[MWTAG8]");
            }

            // insert updated date and start date for script - find end of packet - or use tags if they exist
            int endRaw = lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG1_).Match));
            DateTime updatetime = DateTime.Now;
            // When a date tag is missing, the line is inserted at the [/MWTAG1] index, pushing
            // that closing marker down so the date lands inside the notes block. endRaw is not
            // refreshed between the two inserts, so Last Update ends up directly above Start Date.
            int startdate = lines.FindIndex(0, new Predicate<string>(new stringMatcher(MW.MWTAG20).Match));
            if (startdate >= 0)
            {
                lines.RemoveAt(startdate);
                lines.Insert(startdate, @"' Start Date: " + updatetime.ToString() + @" [MWTAG20]");
            }
            else if (startdate == -1 && endRaw > -1)
                lines.Insert(endRaw, @"' Start Date: " + updatetime.ToString() + @" [MWTAG20]");

            // Handled the same way as the start date, at the same stale endRaw index.
            int lastupdate = lines.FindIndex(0, new Predicate<string>(new stringMatcher(MW.MWTAG21).Match));
            if (lastupdate >= 0)
            {
                lines.RemoveAt(lastupdate);
                lines.Insert(lastupdate, @"' Last Update: " + updatetime.ToString() + @" [MWTAG21]");
            }
            else if (lastupdate == -1 && endRaw > -1)
                lines.Insert(endRaw, @"' Last Update: " + updatetime.ToString() + @" [MWTAG21]");

            // if the current file does not have all the check statements - add them in now otherwise skip this step
            if (!TemplateFileExists)
            {
                // [MWTAG9] button block
                lines.Insert((lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG4).Match))) + 2, @"		Select Case CID " + "'Button Check Start [MWTAG9]");
                lines.Insert(lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG4_).Match)) - 1, @"		End Select " + "'Button Check End [/MWTAG9]");

                // Same 4-lines-per-button layout, using the configuration's lowercase cid field.
                int index_ = lines.FindIndex(new Predicate<string>(new stringMatcher(MWTAG9).Match)) + 1;
                for (int i = 0; i < buttons.Count(); i++)
                {
                    lines.Insert(index_, @"		Case " + buttons[i].cid + " '" + buttons[i].Name);
                    lines.InsertRange(index_ + 1, listitemsPress);
                    index_ += 4;
                }

                // analog script lines creation for custome message codings [MWTAG13]
                lines.Insert((lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG7).Match))) + 2, @"		Select Case CID " + "'Analog Check Start [MWTAG13]");     
                lines.Insert(lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG7_).Match)) - 1, @"		End Select " + "'Analog Check End [/MWTAG13]");

                index_ = lines.FindIndex(new Predicate<string>(new stringMatcher(MWTAG13).Match)) + 1;
                prev_cid = 0;
                for (int i = 0; i < analogs.Count(); i++)
                {
                    if (prev_cid != analogs[i].CID)
                    {
                        prev_cid = analogs[i].CID;
                        lines.Insert(index_, @"		Case " + analogs[i].CID + " '" + analogs[i].Name);
                        lines.InsertRange(index_ + 1, listitems2);
                        index_ += 2;
                    }
                }

                // sting data [MWTAG14] code block section for custom messages
                lines.Insert((lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG6).Match))) + 2, @"		Select Case CID " + "'String Data Check Start [MWTAG14]");     
                lines.Insert(lines.FindIndex(0, new Predicate<string>(new stringMatcher(MWTAG6_).Match)) - 1, @"		End Select " + "'String Data Check End [/MWTAG14]");

                index_ = lines.FindIndex(new Predicate<string>(new stringMatcher(MWTAG14).Match)) + 1;
                prev_cid = 0;
                for (int i = 0; i < stringdatabytes.Count(); i++)
                {
                    if (prev_cid != stringdatabytes[i].CID)
                    {
                        prev_cid = stringdatabytes[i].CID;
                        lines.Insert(index_, @"		Case " + stringdatabytes[i].CID + " '" + stringdatabytes[i].Name);
                        lines.InsertRange(index_ + 1, listitems3);
                        index_ += 2;
                    }
                }
            }

            return ScriptLinesToString(lines);
        }

        //  given a file name and the dir path of the connected device.
        //  returns that file or a default file name, if file name is not present on system, null is returned
        public static string ValidateImagePath( string devFolderPath, string fileName)
        {
            // Looks first in the device folder's image subfolder, then in the one under STARTDIR.
            // Example: for "front.png" it tries <devFolder>\Images\front.png, then
            // <STARTDIR>\Images\front.png, and returns null when neither exists.
            string defaultImgPath = null;
            string startDevImgPath = Path.Combine(STARTDIR, IMAGESDIR);
            string devImgPath = Path.Combine(devFolderPath, IMAGESDIR);

            if (System.IO.Directory.Exists(devImgPath))
            {
                if (File.Exists(Path.Combine(devImgPath, fileName)))
                    defaultImgPath = Path.Combine(devImgPath, fileName);
            }
            if (defaultImgPath == null && Directory.Exists(startDevImgPath))
            {
                if (File.Exists(Path.Combine(startDevImgPath, fileName)))
                    defaultImgPath = Path.Combine(startDevImgPath, fileName);
            }
            
            return defaultImgPath;
        }

        /// <summary>
        /// Same search as ValidateImagePath, with the two string parameters in swapped order. Both
        /// are strings, so swapping arguments compiles silently.
        /// </summary>
        public static string ValidateImagePath2(string fileName, string devFolderPath)
        {
            string defaultImgPath = null;
            string startDevImgPath = Path.Combine(STARTDIR, IMAGESDIR);
            string devImgPath = Path.Combine(devFolderPath, IMAGESDIR);

            if (System.IO.Directory.Exists(devImgPath))
            {
                if (File.Exists(Path.Combine(devImgPath, fileName)))
                    defaultImgPath = Path.Combine(devImgPath, fileName);
            }
            if (defaultImgPath == null && Directory.Exists(startDevImgPath))
            {
                if (File.Exists(Path.Combine(startDevImgPath, fileName)))
                    defaultImgPath = Path.Combine(startDevImgPath, fileName);
            }

            return defaultImgPath;
        }

        //  get script text via reading file.
        //  returns null if failure or if file is missing.  else returns the file
        //  as string
        public static string GetScriptSource(string Path_DevScript)
        {
            // Null when the file is missing or cannot be decoded.
            string scr = null;
            if (File.Exists(Path_DevScript))
            {
                // File.OpenRead asks for read access with read sharing, which is compatible with
                // the read-share lock from LockScriptFile, so a locked script can still be loaded.
                using (FileStream fs = File.OpenRead(Path_DevScript))
                {
                    try
                    {
                        byte[] data;
                        data = new byte[System.Convert.ToInt32(fs.Length)];
                        fs.Read(data, 0, System.Convert.ToInt32(fs.Length));
                        // Drops the first two bytes as the UTF-16 byte order mark and decodes the
                        // rest as Encoding.Unicode. A file without that mark loses its first
                        // character. A file under two bytes makes the length negative, which is
                        // caught, so a message box is shown and null is returned.
                        byte[] newdata = new Byte[data.Length - 2];
                        Array.Copy(data, 2, newdata, 0, data.Length - 2);
                        scr = (Encoding.Unicode.GetString(newdata));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error in GetScriptSource()", ex.Message, MessageBoxButtons.OK);
                    }
                }
            }

            return scr;
        }

        // read in existing script and check for image rotation degree
        public static void GetScriptRotation(ref XKDevice xkd)
        {
            // Splits on CRLF only, so a script using bare LF line ends becomes a single line.
            List<string> scriptLines = new List<string>(Regex.Split(xkd.ScriptSource, "\r\n"));
            // Reset first, then set if any line anywhere in the script contains the MIDI marker
            // text.
            xkd.MidiMacro = false;
            int startmarker = -1;
            int endmarker = -1;

            for (int i = 0; i < scriptLines.Count(); i++)
            {
                // Markers count only on comment lines, those starting with an apostrophe. The loop
                // never breaks, so the last such start and end lines are used.
                if ((scriptLines[i].StartsWith("'")) && (scriptLines[i].Contains(MW.MWTAG1)))
                    startmarker = i;
                if ((scriptLines[i].StartsWith("'")) && (scriptLines[i].Contains(MW.MWTAG1_)))
                    endmarker = i;
                if (scriptLines[i].Contains("MW3.MIDI"))
                    xkd.MidiMacro = true;
            }

            // The rotation is searched only between the markers, inclusive, and only when both
            // were found.
            if ((startmarker >= 0) && (endmarker >= 0))
            {
                for (int i = startmarker; i <= endmarker; i++)
                {
                    if ((scriptLines[i].StartsWith("'")) && (scriptLines[i].Contains("Image Rotation:")))
                    {
                        // 15 is the length of "Image Rotation:". Example: "' Image Rotation:  90 "
                        // gives "  90 ", trimmed to "90", so RotationDegree becomes 90. A later
                        // matching line overwrites earlier ones, and a non-numeric value leaves
                        // RotationDegree unchanged.
                        int startIndex = scriptLines[i].IndexOf("Image Rotation:") + 15;
                        string displayrotation = "";
                        displayrotation = scriptLines[i].Substring(startIndex);
                        displayrotation = Util.TrimLeadingWhiteSpaces(displayrotation);
                        displayrotation = Util.TrimTrailingWhiteSpaces(displayrotation);
                        if (Util.IsNumeric(displayrotation))
                            xkd.RotationDegree = Convert.ToInt16(displayrotation);
                    }
                }
            }
        }

        // add missing interface implementations to the script when the compiler reports them
        public static void UpdateScriptForError(ref XKDevice xkd, CompilerError err)
        {
            // Reacts to a compiler error saying the script class does not implement an interface
            // member by inserting an empty stub for that member, then saves the script. Other
            // errors, or a null device, change nothing.
            if (xkd == null)
                return;

            bool changed = false;

            List<string> scriptLines = Util.SplitScrLines(xkd.ScriptSource);
            List<string> linestoadd = new List<string>();
            int digitalconditionalend = -1;
            int proenddeclares = -1;
            int getDevicesBlock = -1;

            // fix any implementation errors for lib classes that are compiled into script (post-v3.0.6.6+)
            if (err.ErrorText.Contains(@"Class 'Script' must implement"))
            {
                // Everything is located relative to [MWTAG12]. If that tag is absent, FindIndex
                // gets -1 as its start index and throws ArgumentOutOfRangeException.
                proenddeclares = scriptLines.FindIndex(0, new Predicate<string>(new stringMatcher(MW.MWTAG12).Match));
                digitalconditionalend = scriptLines.FindIndex(proenddeclares, new Predicate<string>(new stringMatcher(MW.MWTAG12_).Match));
                getDevicesBlock = scriptLines.FindIndex(proenddeclares, new Predicate<string>(new stringMatcher(MW.MWTAG4).Match));

                // The analog check is a separate if. The remaining checks form one else-if chain
                // in which the first matching member name wins, so at most one of those stubs is
                // added per call. "XKEvent" is not a substring of "XKAnalogEvent" or
                // "XKStringEvent", so the names do not collide.
                if (err.ErrorText.Contains(@"XKAnalogEvent"))
                {
                    linestoadd.Add(@"'=↓=↓=↓= Analog Data Received Event Start =↓=↓=↓=↓=↓=↓=↓=↓ [MWTAG7]");
                    linestoadd.Add(@"	Public Sub XKAnalogEvent(CID As Integer, Value As Int(), Repeat As Integer, TimeStamp as Long, data As Integer) Implements Interfaces.IScript.XKAnalogEvent");
                    linestoadd.Add(@"	End Sub" );
                    linestoadd.Add(@"'=↑=↑=↑= Analog Data Received Event End ↑=↑=↑=↑=↑=↑=↑=↑=↑= [/MWTAG7]");
                    // The event stubs go one line above the line before [/MWTAG12]. Example:
                    // closing tag at 200 puts the four stub lines at 199-202 and moves the tag to
                    // 204.
                    scriptLines.InsertRange(digitalconditionalend - 1, linestoadd);
                    changed = true;
                }

                if (err.ErrorText.Contains(@"XKEvent"))
                {
                    linestoadd.Add(@"'=↓=↓=↓= Digital State Change Event Start =↓=↓=↓=↓=↓=↓=↓=↓ [MWTAG4]");
                    linestoadd.Add(@"	Public Sub XKEvent(CID As Integer, State As Boolean, Repeat As Integer, TimeStamp as Long, MessageData As Integer) Implements Interfaces.IScript.XKEvent");
                    linestoadd.Add(@"	End Sub" );
                    linestoadd.Add(@"'=↑=↑=↑= Digital State Change Event End ↑=↑=↑=↑=↑=↑=↑=↑=↑= [/MWTAG4]");
                    scriptLines.InsertRange(digitalconditionalend - 1, linestoadd);
                    changed = true;
                }
                else if (err.ErrorText.Contains(@"XKStringEvent"))
                {
                    linestoadd.Add(@"'=↓=↓=↓=String Data Received Event Start =↓=↓=↓=↓=↓=↓=↓=↓= [MWTAG6]");
                    linestoadd.Add(@"	Public Sub XKStringEvent(CID As Integer, s As String, Repeat As Integer, TimeStamp as Long, data As Integer) Implements Interfaces.IScript.XKStringEvent");
                    linestoadd.Add(@"	End Sub" );
                    linestoadd.Add(@"'=↑=↑=↑= String Data Received Event End ↑=↑=↑=↑=↑=↑=↑=↑=↑= [/MWTAG6]");
                    scriptLines.InsertRange(digitalconditionalend - 1, linestoadd);
                    changed = true;
                }   // base script events
                else if (err.ErrorText.Contains("SysPowerChange"))
                {
                    linestoadd.Add(@"	Public Sub SysPowerChange(PowerState As Byte) Implements Interfaces.IScript.SysPowerChange");
                    linestoadd.Add(@"	End Sub" );
                    // The interface-level methods go directly above the first [MWTAG4] found after
                    // [MWTAG12].
                    scriptLines.InsertRange(getDevicesBlock, linestoadd);
                    changed = true;
                }
                else if (err.ErrorText.Contains("ScriptLoad"))
                {
                    linestoadd.Add(@"	Public Sub ScriptLoad() Implements Interfaces.IScript.ScriptLoad");
                    linestoadd.Add(@"	End Sub" );
                    scriptLines.InsertRange(getDevicesBlock, linestoadd);
                    changed = true;
                }
                else if (err.ErrorText.Contains("ScriptUnload"))
                {
                    linestoadd.Add(@"	Public Function ScriptUnload() As Boolean Implements Interfaces.IScript.ScriptUnload");
                    linestoadd.Add(@"	End Function" );
                    scriptLines.InsertRange(getDevicesBlock, linestoadd);
                    changed = true;
                }
                else if (err.ErrorText.Contains("ActiveAppChange"))
                {
                    linestoadd.Add(@"	Public Sub ActiveAppChange(ActiveAppTitle As String, ActiveAppName As String) Implements Interfaces.IScript.ActiveAppChange");
                    linestoadd.Add(@"	End Sub" );
                    scriptLines.InsertRange(getDevicesBlock, linestoadd);
                    changed = true;
                }
                else if (err.ErrorText.Contains("DeviceChange"))
                {
                    linestoadd.Add(@"	Public Sub DeviceChange(DevInfo As Integer(), plugged As Boolean) Implements Interfaces.IScript.DeviceChange");
                    linestoadd.Add(@"	End Sub" );
                    scriptLines.InsertRange(getDevicesBlock, linestoadd);
                    changed = true;
                }
                else if (err.ErrorText.Contains("Initializing"))
                {
                    linestoadd.Add(@"	Public Sub Initializing() Implements Interfaces.IScript.Initializing");
                    linestoadd.Add(@"	End Sub" );
                    scriptLines.InsertRange(getDevicesBlock, linestoadd);
                    changed = true;
                }
            }

            // Writes back only when something was inserted. UpdateDeviceScriptFile then stamps
            // Last Update and rewrites the file under unlock and lock.
            if (changed)
            {
                string updatedSource = "";
                // This overload trims only trailing line breaks, but the timestamp step that
                // follows re-joins with the fully trimming overload.
                ScriptLinesToString(scriptLines, ref updatedSource);
                xkd.ScriptSource = updatedSource;
                UpdateDeviceScriptFile(ref xkd);
            }
        }

        // build a new script string from a list of script lines, skips blank lines at end
        public static void ScriptLinesToString(List<string> ScriptLines, ref string source)
        {
            // Each line is followed by Environment.NewLine, then only trailing CR/LF are cut.
            // Leading indentation and trailing spaces or tabs survive. Example: ["\tA", "", ""]
            // gives "\tA".
            StringBuilder sb = new StringBuilder();
            foreach (string line in ScriptLines)
                sb.AppendLine(line);
            source = sb.ToString();
            source = source.TrimEnd(new char[] { '\r', '\n' });
        }

        /// <summary>
        /// Unlike the ref overload, Trim() removes all outer whitespace. Example: ["\tDim x",
        /// "End", ""] gives "Dim x\r\nEnd", losing the first line's tab.
        /// </summary>
        public static string ScriptLinesToString(List<string> ScriptLines)
        {
            string scriptStr = null;

            StringBuilder sb = new StringBuilder();
            foreach (string line in ScriptLines)
                sb.AppendLine(line);
            scriptStr = sb.ToString();

            // Never null, because the builder always produces a string.
            return scriptStr.Trim();
        }
        
        // look up user supplied image for device (as singed by xml) - returns null is not found
        public static string LookupDeviceImage(string devFolderPath)
        {
            // Every top-level *.xml in the folder is parsed, and every XKImage named "device"
            // overwrites imgPath. The result comes from the last match in the last file
            // enumerated, and GetFiles does not promise an order.
            string imgPath = null;

            if (Directory.Exists(devFolderPath))
            {
                string[] xmlFileNames = Directory.GetFiles(devFolderPath, "*.xml", SearchOption.TopDirectoryOnly);
                foreach (string fileName in xmlFileNames)
                {
                    // Malformed XML throws here and is not caught in this method.
                    XElement xmlDevFile = XElement.Load(fileName);

                    IEnumerable<XElement> xkimages = from el in xmlDevFile.Elements("XKImages").Elements("XKImage")
                                                     where (string)el.Attribute("name") == "device"
                                                     select el;

                    foreach (var temp in xkimages)
                        imgPath = temp.LastAttribute.Value;
                }
            }

            return imgPath;
        }

        // check if URL is legit
        public static bool checkURL(string url)
        {
            // True only when a response comes back without an exception; GetResponse throws
            // WebException for error status codes, which yields false.
            HttpWebRequest webReq = (System.Net.HttpWebRequest)WebRequest.Create(url);
            // A null proxy makes the request go direct instead of through the system proxy.
            webReq.Proxy = null;
            try
            {   
                // Closing the response releases the connection; only reachability is needed, not
                // the body.
                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();
                webResp.Close();
                return true;
            }
            catch (Exception e)
            {
                (e as WebException)?.Response?.Close();
                return false;
            }
        }

        //
        //  pass in PID - figure out if software only device, hardware script capable only device, or
        //  hardware script and direct control device
        //
        public static int isMW2HWModeDev( int PID )
        {
            // Returns the root Type of the first device file that has a Mode with this PID and
            // "Hardware" in its Name, but only when that Type is "2" (returns 2) or "1" (returns
            // 1). A matching file with another Type does not stop the search. -1 means no such
            // file was found.
            if (Directory.Exists(Path.Combine(STARTDIR, DEVICEDIR)))
            {
                foreach (string dev in Directory.GetDirectories(Path.Combine(STARTDIR, DEVICEDIR), "*", SearchOption.TopDirectoryOnly))
                {
                    string[] xmlFileNames = Directory.GetFiles(dev, "*.xml", SearchOption.TopDirectoryOnly);
                    foreach (string fileName in xmlFileNames)
                    {
                        // GetFiles already returns full paths, and Path.Combine returns its second
                        // argument when that argument is rooted, so this is simply fileName. A
                        // missing attribute throws NullReferenceException.
                        XElement xmlDevFile = XElement.Load(Path.Combine(dev,fileName));

                        IEnumerable<XElement> activestate = from el in xmlDevFile.Elements("Modes").Elements("Mode")
                                                            select el;

                        foreach (XElement el in activestate)
                        {
                            if ((el.Attribute("PID").Value == PID.ToString()) && (el.Attribute("Name").Value.Contains("Hardware")))
                            {
                                // direct con
                                if (xmlDevFile.Attribute("Type").Value == "2")
                                    return 2;
                                // script hw control only
                                else if (xmlDevFile.Attribute("Type").Value == "1")
                                    return 1;
                            }
                        }
                    }
                }
            }

            // Also returned when the devices folder does not exist.
            return -1;
        }

        // dongle individual check function (verify first byte string = 'Dongle Key'
        public static bool IsDongleCheckData(byte[] data)
        {
            // Compares bytes 1 through 10 with fixed values; byte 0 is not examined. data must
            // hold at least 11 bytes or indexing throws.
            if ((data[1] == 68) && (data[2] == 111) && (data[3] == 110) && (data[4] == 103) && (data[5] == 108) &&
                (data[6] == 101) && (data[7] == 32) && (data[8] == 75) && (data[9] == 101) && (data[10] == 121))
                return true;
            return false;
        }

        //==============================================
        // from a device PID, obtain a device friendly name from the device xml config file
        public static string GetDeviceName(int PID)
        {
            // Scans every device file; a file counts when any Mode's PID attribute equals the
            // decimal text of PID.
            string devName = null;

            if (Directory.Exists(Path.Combine(STARTDIR, DEVICEDIR)))
            {
                foreach (string dev in Directory.GetDirectories(Path.Combine(STARTDIR, DEVICEDIR), "*", SearchOption.TopDirectoryOnly))
                {
                    string[] xmlFileNames = Directory.GetFiles(dev, "*.xml", SearchOption.TopDirectoryOnly);
                    foreach (string fileName in xmlFileNames)
                    {
                        XElement xmlDevFile = XElement.Load(Path.Combine(dev, fileName));

                        IEnumerable<XElement> activestate = from el in xmlDevFile.Elements("Modes").Elements("Mode")
                                                            select el;

                        foreach (XElement el in activestate)
                        {
                            if (el.Attribute("PID").Value == PID.ToString())
                            {
                                devName = xmlDevFile.Attribute("Name").Value;
                                // Leaves only the Mode loop. The file and folder loops continue,
                                // so a later file with the same PID overwrites devName: the last
                                // match wins.
                                break;
                            }
                        }
                    }
                }
            }

            return devName;
        }


        //==============================================
        // checks if to device objects are the same device
        //
        public static bool isDeviceMatch(XKDevice xkd1, XKDevice xkd2)
        {
            // All three identifiers must agree. A null on either side gives false, even when both
            // are null.
            if ((xkd1 != null) && (xkd2 != null))
                if ((xkd1.PID == xkd2.PID) && (xkd1.UID == xkd2.UID) && (xkd1.DevID == xkd2.DevID))
                    return true;
            return false;
        }

        /// <summary>
        /// Same rule for a loose PID/UID/DevID triple against one device.
        /// </summary>
        public static bool isDeviceMatch(int pid1, int uid1, int devid1, XKDevice xkd2)
        {
            if (xkd2 != null)
                if ((pid1 == xkd2.PID) && (uid1 == xkd2.UID) && (devid1 == xkd2.DevID))
                    return true;
            return false;
        }

        //==============================================
        //  some utility functions for managing list indexes
        //

        // for custom message blocks: from script lines - starting at st_index and ending at end_index, find the line
        // index for the state code indicated, 'Pressed', 'Released' or 'Pressed-Released' and return that line index
        public static int GetIndexForState(List<string> scriptLines, int st_index, int end_index, string state)
        {
            // end_index is inclusive and must be below the list count. Returns the first line
            // containing the state text. Example: in [Case, If Pressed, Else Released, End If]
            // starting at 10, "Released" returns 12.
            int i = -1;

            for (int x = st_index; x <= end_index; x++)
            {
                if (scriptLines[x].Contains(state))
                {
                    i = x;
                    break;
                }
            }
            return i;
        }

        public static int LayerExistsForCID(List<string> scriptLines, int cidStart, int cidEnd, Layer layer)
        {
            // cidEnd is exclusive. A line counts when it holds both [MWTAG16] and the layer's
            // VarName, and the loop keeps the last such line. A VarName that is a substring of
            // another, such as "L1" in "L12", matches both lines.
            int lyr = -1;
            for (int i = cidStart; i < cidEnd; i++)
            {
                if (scriptLines[i].Contains(MWTAG16) && scriptLines[i].Contains(layer.VarName))
                {
                    lyr = i;
                }
            }
            return lyr;
        }

        public static int getAppElse(List<string> scriptLines)
        {
            // Last line in the whole script holding the opening app tag, whether on an If or on
            // the Else; closing-tag lines do not match.
            return scriptLines.FindLastIndex(new Predicate<string>(new stringMatcher(MWTAG15).Match));
        }

        public static int getLayerElse(List<string> scriptLines)
        {
            // Same as getAppElse, for layer tags.
            return scriptLines.FindLastIndex(new Predicate<string>(new stringMatcher(MWTAG16).Match));
        }

        public static List<string> GetExistingMacroBlock_App_noLayer(List<string> scriptLines, int cid_start, int cid_end)
        {
            List<string> codeLines = new List<string>();

            for (int i = cid_start + 1; i <= cid_end; i++)
            {
                codeLines.Add(scriptLines[i]);
            }

            // Count equals cid_end - cid_start, which covers exactly the copied lines.
            scriptLines.RemoveRange(cid_start + 1, (cid_end - cid_start));

            return codeLines;
        }

        public static void AppInsertIndex_noLayer(List<string> scriptLines, int cid_start, int cid_end, ref int appIndex, ref bool appBlockExists)
        {
            // Finds the last closing app tag within the CID block, then walks back to the nearest
            // plain Else app line. The result is encoded as "Else If_<line before the Else>" or,
            // when no closing tag exists, "If_<line after Case>", then parsed back into appIndex
            // and appBlockExists.
            string rootstring = "";
            int appelsestart = -1;
            for (int i = cid_start; i <= cid_end; i++)
            {
                if (scriptLines[i].Contains(MWTAG15_))
                {
                    appelsestart = i;
                }
            }
            if (appelsestart > -1)
            {
                // If a closing tag exists but no plain Else line is found, rootstring stays empty
                // and the parse below throws FormatException.
                for (int i = appelsestart; i >= cid_start; i--)
                {
                    if (scriptLines[i].Contains(MWTAG15) && scriptLines[i].Contains("Else") && !scriptLines[i].Contains("Else If"))
                    {
                        // Example: Else at 30 gives appIndex 29 and appBlockExists true.
                        rootstring = "Else If_" + (i - 1).ToString();
                        break;
                    }
                }
            }
            else
            {
                // No app block yet, so the new If goes right under the Case line. Example: Case at
                // 12 gives appIndex 13 and appBlockExists false.
                rootstring = "If_" + (cid_start + 1).ToString();
            }
            // Convert.ToInt16 limits line indexes to 32767; larger scripts overflow here.
            appIndex = Convert.ToInt16(rootstring.Substring(rootstring.IndexOf('_') + 1));
            string requesttype = rootstring.Substring(0, rootstring.IndexOf('_'));

            if (requesttype == "Else If")
            {
                appBlockExists = true;
            }
            else if (requesttype == "If")
            {
                appBlockExists = false;
            }
        }

        public static int AppExistsForCID(List<string> scriptLines, int cidStart, int cidEnd, App app)
        {
            // cidEnd is exclusive. For each [MWTAG15] line, the text inside the first pair of
            // double quotes is compared exactly, case included, with the process name, and the
            // last matching line wins.
            int appin_indx = -1 ;

            for (int i = cidStart; i < cidEnd; i++)
            {
                if (scriptLines[i].Contains(MWTAG15))
                {
                    // A tagged line without quotes yields "", which matches only an empty
                    // ProcessName.
                    string comp = (Regex.Match(scriptLines[i], "\"(?<InQuote>[^\"]*)\"")).Groups[1].Value;
                    if (comp == app.ProcessName)
                    {
                       appin_indx = i;
                    }
                }
            }
            
            return appin_indx;
        }

        public static List<string> GetExistingMacroBlock_Lyr(List<string> scriptLines, int cid_start, int cid_end)
        {
            // Same copy-and-remove behavior as GetExistingMacroBlock_App_noLayer, used for layer
            // blocks.
            List<string> codeLines = new List<string>();

            for (int i = cid_start + 1; i <= cid_end; i++)
            {
                codeLines.Add(scriptLines[i]);
            }

            scriptLines.RemoveRange(cid_start + 1, (cid_end - cid_start));

            return codeLines;
        }

        public static void LayerInsertIndex(List<string> scriptLines, int cid_start, int cid_end, ref int LyrIndex, ref bool LyrBlockExists)
        {
            // Same encoding as AppInsertIndex_noLayer, but the closing layer line is found by its
            // literal comment text rather than by the tag alone.
            string rootstring = "";
            int layerelseStart = -1;
            for (int i = cid_start; i <= cid_end; i++)
            {
                // Depends on the exact wording of ENDIF_LAYER.
                if (scriptLines[i].Contains("'End Layer Check [/MWTAG16]"))
                {
                    layerelseStart = i;
                }
            }
            if (layerelseStart > -1)
            {
                for (int i = layerelseStart; i >= cid_start; i--)
                {
                    if (scriptLines[i].Contains(MWTAG16) && scriptLines[i].Contains("Else") && !scriptLines[i].Contains("Else If"))
                    {
                        rootstring = "Else If_" + (i - 1).ToString();
                        break;
                    }
                }
            }
            else
            {
                rootstring = "If_" + (cid_start + 1).ToString();
            }
            LyrIndex = Convert.ToInt16(rootstring.Substring(rootstring.IndexOf('_') + 1));
            string requesttype = rootstring.Substring(0, rootstring.IndexOf('_'));

            if (requesttype == "Else If")
            {
                LyrBlockExists = true;
            }
            else if (requesttype == "If")
            {
                LyrBlockExists = false;
            }
        }

        public static List<string> GetExistingMacroBlock_App_inLayer(List<string> scriptLines, int layer_start, int cid_end)
        {
            List<string> codeLines = new List<string>();
            int end = -1;

            for (int i = layer_start + 1; i < cid_end; i++)
            {
                if (scriptLines[i].Contains(MWTAG16) || scriptLines[i].Contains(MWTAG16_))
                {
                    end = i;
                    break;
                }
            }
            for (int i = layer_start + 1; i < end; i++)
            {
                codeLines.Add(scriptLines[i]);
            }
            // Count excludes both the layer line and the bounding tag line.
            scriptLines.RemoveRange(layer_start + 1, (end - layer_start - 1));

            return codeLines;
        }

        public static void AppInsertIndex_inLayer(List<string> scriptLines, int layer_start, int cid_end, ref int appIndex, ref bool appBlockExists)
        {
            string rootstring = "";
            // First bounds the search to the current layer branch, ending at the next layer tag;
            // then it applies the same Else search as AppInsertIndex_noLayer inside that branch.
            // With no layer tag after layer_start, the range is empty, so the new If goes right
            // under the layer line.
            int layerelse_index = -1;
            int appelse_index = -1;
            for (int i = layer_start + 1; i <= cid_end; i++)
            {
                if (scriptLines[i].Contains(MWTAG16) || scriptLines[i].Contains(MWTAG16_))
                {
                    layerelse_index = i;
                    break;
                }
            }
            // The last closing app tag inside the layer branch marks an existing app block.
            for (int i = layer_start; i <= layerelse_index; i++)
            {
                if (scriptLines[i].Contains(MWTAG15_))
                {
                    appelse_index = i;
                }
            }
            if (appelse_index > -1)
            {
                for (int i = appelse_index; i >= layer_start; i--)
                {
                    if (scriptLines[i].Contains(MWTAG15) && scriptLines[i].Contains("Else") && !scriptLines[i].Contains("Else If"))
                    {
                        rootstring = "Else If_" + (i - 1).ToString();
                        break;
                    }
                }
            }
            else
            {
                rootstring = "If_" + (layer_start + 1).ToString();
            }
            appIndex = Convert.ToInt16(rootstring.Substring(rootstring.IndexOf('_') + 1));
            string requesttype = rootstring.Substring(0, rootstring.IndexOf('_'));

            if (requesttype == "Else If")
            {
                appBlockExists = true;
            }
            else if (requesttype == "If")
            {
                appBlockExists = false;
            }
        }

        public static int AppExistsForLayer(List<string> scriptLines, int layerStart, int layerEnd, App app)
        {
            // Limited to the current layer branch, up to the next layer tag before layerEnd. With
            // no such tag the second loop never runs, so the result is -1. Otherwise the
            // quoted-name rule of AppExistsForCID applies.
            int exists = -1;
            int end = -1;
            for (int i = layerStart + 1; i < layerEnd; i++)
            {
                if (scriptLines[i].Contains(MWTAG16) || scriptLines[i].Contains(MWTAG16_))
                {
                    end = i;
                    break;
                }
            }
            for (int i = layerStart + 1; i < end; i++)
            {
                if (scriptLines[i].Contains(MWTAG15))
                {
                    string comp = (Regex.Match(scriptLines[i], "\"(?<InQuote>[^\"]*)\"")).Groups[1].Value;
                    if (comp == app.ProcessName)
                    {
                        exists = i;
                    }
                }
            }
            return exists;
        }

        //==============================================
        // Given a button CID and the script lines, find the start and end line indexes of that CID's Case block.
        // Returns false if either index could not be found.
        public static bool UpdateSectionIndexes(MWLib.Device dev, XKDevice xkd, List<string> ScriptLines, int CID, ref int cid_start, ref int cid_end)
        {
            // Uses the device's button list when a device is given, otherwise the configuration's.
            // If the CID is in neither, the ref values are left as the caller passed them, so
            // callers that preset -1 get false.
            if (xkd != null)
            {
                // given a CID value, find the correct start and end index location to set cids to find the correct code block section
                // to add/modify/delete other specified app/layer macro section for CID
                XKButton bt = null;
                foreach (XKButton xkbt in xkd.XKControl.XKbutton)
                {
                    if (xkbt.CID == CID)
                        bt = xkbt;
                }
                if (bt != null)
                {
                    // The first line matching "Case <CID>" starts the block.
                    cid_start = ScriptLines.FindIndex(0, new Predicate<string>(new regexMatcher("Case " + bt.CID).Match));
                    if (cid_start > -1)
                    {
                        // The block ends one line before the next Case whose number is 1 followed
                        // by three digits. Example: Case 1001 at 50 and Case 1002 at 55 give
                        // 50..54.
                        cid_end = ScriptLines.FindIndex(cid_start + 1, new Predicate<string>(new regexMatcher(@"Case 1\d\d\d").Match)) - 1;
                        // For the last button no later Case matches. FindIndex returns -1, and
                        // minus 1 gives -2, so the end falls back to the line before [/MWTAG9].
                        if (cid_end <= -1)
                            cid_end = ScriptLines.FindIndex(cid_start, new Predicate<string>(new stringMatcher(MWTAG9_).Match)) - 1;
                    }
                }
            }
            else
            {
                // Configuration path: same search, using the lowercase cid field.
                List<Button> butts = dev.input.generalData.buttons;

                Button bt = null;
                foreach (Button butt in butts)
                {
                    if (butt.cid == CID)
                        bt = butt;
                }
                if (bt != null)
                {
                    cid_start = ScriptLines.FindIndex(0, new Predicate<string>(new regexMatcher("Case " + bt.cid).Match));
                    if (cid_start > -1)
                    {
                        cid_end = ScriptLines.FindIndex(cid_start + 1, new Predicate<string>(new regexMatcher(@"Case 1\d\d\d").Match)) - 1;
                        if (cid_end <= -1)
                            cid_end = ScriptLines.FindIndex(cid_start, new Predicate<string>(new stringMatcher(MWTAG9_).Match)) - 1;
                    }
                }
            }

            // Both indexes must have been found.
            if ((cid_start <= -1) || (cid_end <= -1))
                return false;
            else return true;
        }

        /// <summary>
        /// Connected devices have DevID 0 or more, and stored offline ones use -1. Returns the
        /// first entry matching PID, UID and that state, or null.
        /// </summary>
        public static XKDevice GetXKDevice(List<XKDevice> XKdevices, int DevPID, int DevUID, bool connected)
        {
            if ((XKdevices == null) || (XKdevices.Count()==0))
                return null;

            if (connected)
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID >= 0))
                        return xkd;
            }
            else
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID == -1))
                        return xkd;
            }

            return null;
        }

        /// <summary>
        /// Exact match on all three identifiers; the first hit is returned.
        /// </summary>
        public static XKDevice GetXKDevice(List<XKDevice> XKdevices, int DevPID, int DevUID, int DevID)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            foreach (XKDevice xkd in XKdevices)
                if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID == DevID))
                    return xkd;

            return null;
        }

        /// <summary>
        /// First device with this DevID. Passing -1 returns the first offline device of any kind.
        /// </summary>
        public static XKDevice GetXKDevice(List<XKDevice> XKdevices, int DevID)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            foreach (XKDevice xkd in XKdevices)
                if (xkd.DevID == DevID)
                    return xkd;

            return null;
        }

        /// <summary>
        /// First button with the CID, or null for a null device or no match.
        /// </summary>
        public static XKButton GetXKButton(XKDevice xkd, ushort ButtonCID)
        {
            if (xkd == null)
                return null;

            foreach (XKButton bt in xkd.XKControl.XKbutton)
                if (bt.CID == ButtonCID)
                    return bt;

            return null;
        }

        /// <summary>
        /// First button whose ScanCode equals scan.
        /// </summary>
        public static XKButton GetXKButtonBySC(XKDevice xkd, int scan)
        {
            if (xkd == null)
                return null;

            foreach (XKButton bt in xkd.XKControl.XKbutton)
                if (bt.ScanCode == scan)
                    return bt;
            return null;
        }

        /// <summary>
        /// An empty list returns int.MaxValue, so callers must check before using the value as a
        /// CID.
        /// </summary>
        public static int MinButtonCID(List<XKButton> XKbuttons)
        {
            int min = int.MaxValue;

            foreach (XKButton xkbt in XKbuttons)
            {
                if (xkbt.CID<min)
                    min = xkbt.CID;
            }
            return min;
        }

        /// <summary>
        /// A device that matches but lacks the button does not end the search; the next matching
        /// device is tried.
        /// </summary>
        public static XKButton GetXKButton(List<XKDevice> XKdevices, int DevPID, int DevUID, int DevID, ushort ButtonCID)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            foreach (XKDevice xkd in XKdevices)
                if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID == DevID))
                {
                    foreach (XKButton xkbt in xkd.XKControl.XKbutton)
                        if (xkbt.CID == ButtonCID)
                            return xkbt;
                }

            return null;
        }

        /// <summary>
        /// Combines the connected/offline rule of GetXKDevice with a CID lookup.
        /// </summary>
        public static XKButton GetXKButton(List<XKDevice> XKdevices, int DevPID, int DevUID, bool connected, ushort ButtonCID)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            if( connected )
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID >= 0))
                    {
                        foreach (XKButton xkbt in xkd.XKControl.XKbutton)
                            if (xkbt.CID == ButtonCID)
                                return xkbt;
                    }
            }
            else
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID == -1))
                    {
                       foreach( XKButton xkbt in xkd.XKControl.XKbutton)
                            if (xkbt.CID == ButtonCID)
                                return xkbt;
                    }
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive name comparison.
        /// </summary>
        public static XKButton GetXKButton(XKDevice xkd, string ButtonName)
        {
            if (xkd == null)
                return null;

            foreach (XKButton bt in xkd.XKControl.XKbutton)
                if (bt.Name == ButtonName)
                    return bt;

            return null;
        }

        /// <summary>
        /// First button whose programming window is flagged open.
        /// </summary>
        public static XKButton GetOpenedXKButton(XKDevice xkd)
        {
            if (xkd != null)
            {
                foreach (XKButton bt in xkd.XKControl.XKbutton)
                    if (bt.ProgWndOpen)
                        return bt;
            }
            return null;
        }

        /// <summary>
        /// Never returns null; a null device gives an empty list.
        /// </summary>
        public static List<XKButton> GetSelectedXKButtons(XKDevice xkd)
        {
            List<XKButton> toRet = new List<XKButton>();

            if (xkd != null)
            {
                foreach (XKButton bt in xkd.XKControl.XKbutton)
                    if (bt.Selected)
                        toRet.Add(bt);
            }

            return toRet;
        }

        public static XKButton GetXKButton(List<XKDevice> XKdevices, int DevPID, int DevUID, bool connected, string ButtonName)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            if (connected)
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID >= 0))
                    {
                        foreach (XKButton xkbt in xkd.XKControl.XKbutton)
                            if (xkbt.Name == ButtonName)
                                return xkbt;
                    }
            }
            else
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID == -1))
                    {
                        foreach (XKButton xkbt in xkd.XKControl.XKbutton)
                            if (xkbt.Name == ButtonName)
                                return xkbt;
                    }
            }

            return null;
        }

        /// <summary>
        /// Same connected/offline device rule, then the first analog with the CID.
        /// </summary>
        public static XKAnalog GetXKAnalog(List<XKDevice> XKdevices, int DevPID, int DevUID, bool connected, ushort AnalogCID)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            if (connected)
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID >=0))
                    {
                        foreach (XKAnalog xka in xkd.XKControl.XKanalog)
                            if (xka.CID == AnalogCID)
                                return xka;
                    }
            }
            else
            {
                foreach (XKDevice xkd in XKdevices)
                    if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.DevID == -1))
                    {
                        foreach (XKAnalog xka in xkd.XKControl.XKanalog)
                            if (xka.CID == AnalogCID)
                                return xka;
                    }
            }
            return null;
        }

        /// <summary>
        /// First analog with the CID on one device.
        /// </summary>
        public static XKAnalog GetXKAnalog(XKDevice xkd, ushort AnalogCID)
        {
            if (xkd != null)
            {
                foreach (XKAnalog xka in xkd.XKControl.XKanalog)
                    if (xka.CID == AnalogCID)
                        return xka;
            }
            return null;
        }

        /// <summary>
        /// First string input with the CID on one device.
        /// </summary>
        public static XKString GetXKString(XKDevice xkd, ushort StringCID)
        {
            if (xkd != null)
            {
                foreach (XKString xks in xkd.XKControl.XKString)
                    if (xks.CID == StringCID)
                        return xks;
            }
            return null;
        }

        /// <summary>
        /// Selects by the Online flag instead of by DevID.
        /// </summary>
        public static XKDevice GetXKDevice2(List<XKDevice> XKdevices, int DevPID, int DevUID, bool online)
        {
            if ((XKdevices == null) || (XKdevices.Count() == 0))
                return null;

            foreach (XKDevice xkd in XKdevices)
                if ((xkd.PID == DevPID) && (xkd.UID == DevUID) && (xkd.Online == online))
                    return xkd;

            return null;
        }

        //==============================================
        // read in the app.xml file, verify well-formedness, if corrupt - return default setting as specified in the external
        // global settings file - meaning user specific user updated Settings defaults no longer retained.
        //
        public static void LoadUserAppSetting(string path, ref Font font, ref string progMode, ref string errLogMode,
                                              ref bool HWModeEnabled, ref bool WizardsEnabled, ref bool AdvEditorEnabled)
        {
            // Copies settings into the ref arguments. When the file cannot be read, every argument
            // keeps the value the caller passed in, so callers should preset defaults. An empty
            // Font or ErrorLog value is repaired and saved back to the file.
            AppSettings AppSetting = null;

            if (!string.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    try
                    {
                        AppSetting = ObjectXMLSerializer<AppSettings>.Load(path);
                    }
                    catch (Exception ex)
                    {
                        // Logged on a background thread; execution continues with a null
                        // AppSetting.
                        MW.LogErrorText(ex, true);
                    }

                    // Also reached after a failed load.
                    if (AppSetting == null)
                        return;

                    // An empty font name stores "+" and saves it, and the font argument is left
                    // unchanged. A non-empty name builds an 8.25-point font.
                    string preferredFontName = AppSetting.Font;

                    if (string.IsNullOrEmpty(preferredFontName))
                    {
                        AppSetting.Font = @"+";
                        ObjectXMLSerializer<AppSettings>.Save(AppSetting, path);
                        preferredFontName = @"Arial";
                    }
                    else
                    {
                        font = new Font(preferredFontName, 8.25f);
                    }

                    // Copied as stored; it may be null.
                    progMode = AppSetting.Mode;

                    // An empty value becomes "1" and is saved. Any value other than "0" or "1"
                    // becomes "1" in memory only; the file is not rewritten.
                    if (string.IsNullOrEmpty(AppSetting.ErrorLog))
                    {
                        AppSetting.ErrorLog = @"1";
                        ObjectXMLSerializer<AppSettings>.Save(AppSetting, path);
                        errLogMode = @"1";
                    }
                    else
                    {
                        // Only "0" and "1" pass through unchanged.
                        if( (AppSetting.ErrorLog != "0") && (AppSetting.ErrorLog != "1") )
                              errLogMode = @"1";
                        else
                            errLogMode = AppSetting.ErrorLog;
                    }

                    // Only exactly "0" disables, and any other text enables. A missing value
                    // (null) throws NullReferenceException from Equals; the same holds for the two
                    // flags below.
                    if (AppSetting.EnableHWMode.Equals("0"))
                        HWModeEnabled = false;
                    else
                        HWModeEnabled = true;

                    if (AppSetting.EnableWizards.Equals("0"))
                        WizardsEnabled = false;
                    else
                        WizardsEnabled = true;

                    if (AppSetting.EnableAdvancedEditor.Equals("0"))
                        AdvEditorEnabled = false;
                    else
                        AdvEditorEnabled = true;
                }
            }
        }

        //==============================================
        // used to compare an array of macros for software mode script gui - if all 0 or 1 macros are the same per array element - return true

        public static bool CompareMacros(List<Macro> m1, List<Macro> m2)
        {
            // Both null counts as equal and one null as unequal. Otherwise lists must have the
            // same length and each pair of macros must have the same element count and the same
            // Text at each position. No other element field is compared.
            bool isequal = true;
            if ((m1 == null) && (m2 == null))
                return true;
            else if ((m1 == null) || (m2 == null))
                return false;

            // Example: two lists of two macros that differ only in one element's Text give false.
            if (m1.Count() != m2.Count())
            { isequal = false; }
            else
            {
                for (int i = 0; i < m1.Count(); i++)
                {
                    if (m1[i].MacroElements.Count() != m2[i].MacroElements.Count())
                    { isequal = false; break; }
                    else
                    {
                        for (int j = 0; j < m1[i].MacroElements.Count(); j++)
                        {
                            if (m1[i].MacroElements[j].Text != m2[i].MacroElements[j].Text)
                            { isequal = false; break; }
                        }
                    }
                }
            }

            return isequal;
        }

        public static bool CompareMacros(Macro m1, Macro m2)
        {
            // Like the list overload for one macro, except that where m1's element is a shortcut
            // macro its WebBrowser must match too.
            bool isequal = true;
            if ((m1 == null) && (m2 == null))
                return true;
            else if( ((m1==null) && (m2!=null)) || ((m2==null) && (m1!=null)) )
                return false;

            if (m1.MacroElements.Count() != m2.MacroElements.Count())
            {
                return false;
            }
            else
            {
                for (int j = 0; j < m1.MacroElements.Count(); j++)
                {
                    for (int k = 0; k < m1.MacroElements.Count(); k++)
                    {
                        // m1's flag alone decides whether WebBrowser is compared.
                        if (m1.MacroElements[k].isShortcutMacro)
                        {
                            if( (m1.MacroElements[k].Text != m2.MacroElements[k].Text) || (m1.MacroElements[k].WebBrowser != m2.MacroElements[k].WebBrowser) )
                            { isequal = false; break; }
                        }
                        else
                        {
                            if (m1.MacroElements[k].Text != m2.MacroElements[k].Text)
                            { isequal = false; break; }
                        }
                    }
                }
            }

            return isequal;
        }

        /// <summary>
        /// Software modes return MacroSW and hardware modes MacroHW_scr; any other mode returns
        /// null.
        /// </summary>
        public static List<Macro> GetMacroForScope(XKButton xkbt, GUIMode gm)
        {
            if ((gm == GUIMode.Software) || (gm == GUIMode.SoftwareOnly))
                return xkbt.MacroSW;
            else if ((gm == GUIMode.Hardware) || (gm == GUIMode.HardwareOnly))
                return xkbt.MacroHW_scr;
            return null;
        }

        /// <summary>
        /// A macro matches when App.ProcessName, Layer.DisplayName and MacroState all equal the
        /// arguments; the first match is returned. app, layer and each macro's App and Layer must
        /// be non-null.
        /// </summary>
        public static Macro GetMacroForScope(XKButton xkbt, GUIMode gm, App app, Layer layer, MacroState state)
        {
            if ((gm == GUIMode.Software) || (gm == GUIMode.SoftwareOnly))
            {
                if (xkbt.MacroSW != null)
                {
                    foreach (Macro m in xkbt.MacroSW)
                    {
                        if ((app.ProcessName.Equals(m.App.ProcessName)) && (layer.DisplayName.Equals(m.Layer.DisplayName)) && (state.Equals(m.MacroState)))
                            return m;
                    }
                }
            }
            else if ((gm == GUIMode.Hardware) || (gm == GUIMode.HardwareOnly))
            {
                if (xkbt.MacroHW_scr != null)
                {
                    foreach (Macro m in xkbt.MacroHW_scr)
                    {
                        if ((app.ProcessName.Equals(m.App.ProcessName)) && (layer.DisplayName.Equals(m.Layer.DisplayName)) && (state.Equals(m.MacroState)))
                            return m;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same matching as GetMacroForScope, but returns the position in the mode's list, or -1.
        /// The list for the mode must be non-null, because it is not checked here.
        /// </summary>
        public static int GetMacroIndexForScope(XKButton xkbt, GUIMode gm, App app, Layer layer, MacroState state)
        {
            if ((gm == GUIMode.Software) || (gm == GUIMode.SoftwareOnly))
            {
                for (int i = 0; i < xkbt.MacroSW.Count(); i++)
                {
                    Macro m = xkbt.MacroSW[i];
                    if ((app.ProcessName.Equals(m.App.ProcessName)) && (layer.DisplayName.Equals(m.Layer.DisplayName)) && (state.Equals(m.MacroState)))
                        return i;
                }
            }
            if ((gm == GUIMode.Hardware) || (gm == GUIMode.HardwareOnly))
            {
                for (int i = 0; i < xkbt.MacroHW_scr.Count(); i++)
                {
                    Macro m = xkbt.MacroHW_scr[i];
                    if ((app.ProcessName.Equals(m.App.ProcessName)) && (layer.DisplayName.Equals(m.Layer.DisplayName)) && (state.Equals(m.MacroState)))
                        return i;
                }
            }

            return -1;
        }

        //==============================================
        // Display the about box window, must pass in a reference to the mainwindow to retain focus (set the dialog as a child of mainwindow 'owner' - i.e. as 
        // a modal dialog)
        //
        public static void ShowAbout(Form parentForm)
        {
            // The extra lines appended to the dialog text end with the error log location.
            String s = "";
            s += Environment.NewLine + Environment.NewLine;
            s += "http://www.products.example/" + Environment.NewLine;
            s += "http://www.vendor.example/" + Environment.NewLine;
            s += "mailto:tech@vendor.example" + Environment.NewLine;
            s += Environment.NewLine;

            string log = MW.ERRORLOG;
            s += "Error Log location: " + log + Environment.NewLine;

            // AppMoreInfo is appended to with +=, so text set by the dialog itself is kept.
            Form about = new AboutBox();
            ((AboutBox)about).AppMoreInfo += s;
            // Passing the owner makes the dialog modal to parentForm and keeps it above it.
            about.ShowDialog((IWin32Window)parentForm);
            // A form shown with ShowDialog is hidden, not disposed, on close, so it is disposed
            // explicitly.
            about.Dispose();
        }

        //==============================================
        //
        // determines if any matching restricted or keylock buttons are currently selected to prevent some actions
        public static bool isButtonsRestricted(List<XKButton> selButts, bool allKeys)
        {
            // True when every selected button is restricted, or when some but not all are and
            // allKeys is false. Example: 3 selected with 1 restricted gives true when allKeys is
            // false and false when it is true. An empty selection gives false.
            List<bool> rstr_butts = new List<bool>();
            foreach (XKButton xkbt in selButts)
                if (xkbt.Restricted)
                    rstr_butts.Add(true);

            // rstr_butts holds only true entries, so its count is the number of restricted
            // buttons.
            if ((rstr_butts.Count() > 0) && (rstr_butts.Count() == selButts.Count()))
                return true;
            else if ((rstr_butts.Count() > 0) && (rstr_butts.Count() < selButts.Count()) && (!allKeys))
                return true;

            return false;
        }

        //==============================================
        //
        // determines if any matching blocker buttons are currently selected to prevent some actions
        public static bool isButtonsBlocker(List<XKButton> selButts, bool allKeys)
        {
            // Same rule as isButtonsRestricted, applied to the Blocked flag.
            List<bool> blk_butts = new List<bool>();
            foreach (XKButton xkbt in selButts)
                if ( xkbt.Blocked )
                    blk_butts.Add(true);

            if ((blk_butts.Count() > 0) && (blk_butts.Count() == selButts.Count()))
                return true;
            else if ((blk_butts.Count() > 0) && (blk_butts.Count() < selButts.Count()) && (!allKeys))
                return true;

            return false;
        }

        // determines if any matching large key buttons are currently selected to prevent some actions
        public static bool isButtonsLargeKey(List<XKButton> selButts, bool allKeys)
        {
            // A button counts as large when its MultiKey is non-empty. Unlike the two checks
            // above, an all-large selection returns true only when allKeys is true.
            List<bool> multkey_butt = new List<bool>();
            foreach (XKButton xkbt in selButts)
                if (!string.IsNullOrEmpty(xkbt.MultiKey))
                    multkey_butt.Add(true);

            // Example: 2 of 2 large gives true only with allKeys; 1 of 2 large gives true only
            // without it.
            if ((multkey_butt.Count() > 0) && (multkey_butt.Count() == selButts.Count()) && (allKeys))
                return true;
            else if ((multkey_butt.Count() > 0) && (multkey_butt.Count() < selButts.Count()) && (!allKeys) && (!allKeys))
                return true;

            return false;
        }

        public static bool isEmptyDevice(XKDevice xkd)
        {
            // The placeholder shape: no name, PID 0, UID -1, DevID -1. A null device gives false.
            if (xkd!=null)
                return ( string.IsNullOrEmpty(xkd.DeviceName) && (xkd.PID == 0) && (xkd.UID == -1) && (xkd.DevID ==-1));
            return false;
        }

        //===============================================
        //  converts a Macro element's scancodes into a hex string of HID codes for hardware mode;
        //  key releases are prefixed with FE
        public static void BuildMacroHex(MacroElement mL, ref string HWMacroLine)
        {
            // Each scan code entry is [code, press]. Press 1 emits the usage, press 0 emits "FE"
            // before it, and any other press value emits nothing. Codes with no HID usage (0) are
            // skipped. The result is appended to HWMacroLine without trimming.
            string hxStr = "";
            foreach (int[] sc in mL.ScanCodes)
            {
                int key_code = sc[0];
                int press = sc[1];
                // Folds codes above 255 down by 128 until they fit. Example: 328 becomes 200,
                // which maps to usage 0x52; 347 becomes 219.
                for (; key_code > 255; key_code -= 128) ;
                string hexArr = Util.BinToHex( Convert.ToByte(scantohid[key_code]) );
                if (hexArr != "00") // skip the "0"
                {
                    // Example: a press then release of scan 42 (usage 0xE1) emits "E1 " then "FE
                    // E1 ".
                    if (press == 1)
                        hxStr += hexArr + " ";
                    else if (press == 0)
                        hxStr += "FE " + hexArr + " ";
                }
            }

            HWMacroLine = HWMacroLine + hxStr;
        }

        // version involving toggle mods for xkm (mw3 script) - 0xEC + modifier press and 0xE8 modifier release
        // adding mod press and mod release prefixed commands
        public static void BuildMacroHexMWII(MacroElement mL, ref string HWMacroLine)
        {
            // Modifier usages 224-231 are tracked as a bitmask, bit = usage - 224. Each modifier
            // press or release emits "EC" and the whole current mask; other keys emit the usage on
            // press and "E8" plus the usage on release. The mask starts at 0 on every call, so
            // modifiers are not carried between elements.
            string hxStr = "";
            byte toggle = 0;
            foreach (int[] sc in mL.ScanCodes)
            {
                int key_code = sc[0];
                int press = sc[1];
                for (; key_code > 255; key_code -= 128) ;
                string hexArr = Util.BinToHex(Convert.ToByte(scantohid[key_code]));
                if (hexArr != "00") // skip the "0"
                {
                    if (press == 1)
                    {
                        // The range covers exactly the eight modifier usages, 0xE0 through 0xE7.
                        if ((scantohid[key_code] > 223) && (scantohid[key_code] < 232))
                        {
                            // Example: LShift (scan 42, usage 0xE1) sets bit 1, so the mask is
                            // 0x02 and "EC 02" is emitted.
                            toggle = (byte)(toggle | (byte)Math.Pow(2, scantohid[key_code] - 224));
                            hxStr += @"EC " + Util.BinToHex(toggle) + @" ";
                        }
                        else
                            hxStr += hexArr + " ";
                    }
                    else if (press == 0)
                    {
                        if ((scantohid[key_code] > 223) && (scantohid[key_code] < 232))
                        {
                            // Clears the modifier's bit. Releasing LShift from mask 0x02 emits "EC
                            // 00".
                            toggle = (byte)((byte)(toggle) & (byte)~(byte)Math.Pow((double)2, (double)(scantohid[key_code] - 224)));
                            hxStr += @"EC " + Util.BinToHex(toggle) + @" ";
                        }
                        else
                            hxStr += @"E8 " + hexArr + " ";
                    }
                }
            }

            HWMacroLine = HWMacroLine + hxStr;
            // Trimming also strips whitespace that HWMacroLine already had at its start.
            HWMacroLine = HWMacroLine.Trim();
        }

        //================================
        // scan code to HID usage, HID usage to scan code and scan code to key name maps
        private static void FillScanHidMap()
        {
            // Clears every slot first, then fills known keys. Unassigned scan codes map to usage
            // 0, which both hex builders skip.
            for (int i = 0; i < 512; i++)
            {
                scantohid[i] = 0;
                scantochar[i] = "";
                hidtoscan[i] = 0;
            }
            // Several codes are explicitly set to 0; they have a name in scantochar but no HID
            // usage, so hex conversion drops them.
            scantohid[0] = 0x00;
            scantohid[1] = 0x29;
            scantohid[2] = 0x1E;
            scantohid[3] = 0x1F;
            scantohid[4] = 0x20;
            scantohid[5] = 0x21;
            scantohid[6] = 0x22;
            scantohid[7] = 0x23;
            scantohid[8] = 0x24;
            scantohid[9] = 0x25;
            scantohid[10] = 0x26;
            scantohid[11] = 0x27;
            scantohid[12] = 0x2D;
            scantohid[13] = 0x2E;
            scantohid[14] = 0x2A;
            scantohid[15] = 0x2B;
            scantohid[16] = 0x14;
            scantohid[17] = 0x1A;
            scantohid[18] = 0x08;
            scantohid[19] = 0x15;
            scantohid[20] = 0x17;
            scantohid[21] = 0x1C;
            scantohid[22] = 0x18;
            scantohid[23] = 0x0C;
            scantohid[24] = 0x12;
            scantohid[25] = 0x13;
            scantohid[26] = 0x2F;
            scantohid[27] = 0x30;
            scantohid[28] = 0x28;
            scantohid[29] = 0xE0;	// 0x1D 
            scantohid[30] = 0x04;
            scantohid[31] = 0x16;
            scantohid[32] = 0x07;
            scantohid[33] = 0x09;
            scantohid[34] = 0x0A;
            scantohid[35] = 0x0B;
            scantohid[36] = 0x0D;
            scantohid[37] = 0x0E;
            scantohid[38] = 0x0F;
            scantohid[39] = 0x33;
            scantohid[40] = 0x34;
            scantohid[41] = 0x35;
            scantohid[42] = 0xE1;   // 0x2A VKeyScan: 0x10
            scantohid[43] = 0x31;
            scantohid[44] = 0x1D;
            scantohid[45] = 0x1B;
            scantohid[46] = 0x06;
            scantohid[47] = 0x19;
            scantohid[48] = 0x05;
            scantohid[49] = 0x11;
            scantohid[50] = 0x10;
            scantohid[51] = 0x36;
            scantohid[52] = 0x37;
            scantohid[53] = 0x38;
            scantohid[54] = 0xE5;	//  0x36
            scantohid[55] = 0x55;   // 0x37 - keypad multiply
            scantohid[56] = 0xE2;	//  0x38 - VKeyScan: 0x12   Alt
            scantohid[57] = 0x2C;
            scantohid[58] = 0x39;
            scantohid[59] = 0x3A;
            scantohid[60] = 0x3B;
            scantohid[61] = 0x3C;
            scantohid[62] = 0x3D;
            scantohid[63] = 0x3E;
            scantohid[64] = 0x3F;
            scantohid[65] = 0x40;
            scantohid[66] = 0x41;
            scantohid[67] = 0x42;
            scantohid[68] = 0x43;
            scantohid[69] = 0x53;//NumLock  and clear
            scantohid[70] = 0x47;
            scantohid[71] = 0x5F;	// keypad 7 and not home
            scantohid[72] = 0x60;	// keypad 8 and up
            scantohid[73] = 0x61;	// keypad 9 and pageup
            scantohid[74] = 0x56;	// keypad minus
            scantohid[75] = 0x5C;	// keypad 4 and left
            scantohid[76] = 0x5D;	// keypad 5
            scantohid[77] = 0x5E;	// keypad 6 and right
            scantohid[78] = 0x57;	// keypad plus
            scantohid[79] = 0x59;	// number pad 1 and END
            scantohid[80] = 0x5A;	// keypad 2 and down
            scantohid[81] = 0x5B;	// keypad 3 and Pg down
            scantohid[82] = 0x62;	// keypad 0 and Ins
            scantohid[83] = 0x63;   // keypad decimal and Del
            scantohid[86] = 0x64;
            scantohid[87] = 0x44;	// F11
            scantohid[88] = 0x45;	// F12
            scantohid[89] = 0x67;	// Keypad =
            scantohid[92] = 0x8c; // Keyboard JIS Ro
            scantohid[100] = 0x68;   // VK_F13
            scantohid[101] = 0x69;  // VK_F14
            scantohid[102] = 0x6a;  // VK_F15
            scantohid[103] = 0x6b;  // VK_F16
            scantohid[104] = 0x6c;  // VK_F17
            scantohid[105] = 0x6d;  // VK_F18
            scantohid[106] = 0x6e;  // VK_F19
            scantohid[107] = 0x6f;  // VK_F20
            scantohid[108] = 0x70;  // VK_F21
            scantohid[109] = 0x71;  // VK_F22
            scantohid[110] = 0x72;  // VK_F23
            scantohid[112] = 0x88; // Keyboard Kana
            scantohid[115] = 0x87;                              // VK_C1 ('/?' of Brazilian keyboards)
            scantohid[118] = 0x73;  // VK_F24
            scantohid[119] = 0x93;  // Keyboard LANG4
            scantohid[120] = 0x92;  // Keyboard LANG3
            scantohid[121] = 0x8a;  // KEY_HENKAN
            scantohid[123] = 0x8b;  // KEY_MUHENKAN
            scantohid[125] = 0x89;  // Keyboard Int'l3 (Yen)
            scantohid[126] = 0x85;                              // VK_HANGEUL
            scantohid[141] = 0x00;  // Keypad =
            scantohid[144] = 0x00;
            scantohid[145] = 0x00;
            scantohid[146] = 0x00;
            scantohid[147] = 0x00;
            scantohid[148] = 0x00;
            scantohid[149] = 0x00;
            scantohid[150] = 0x00;
            scantohid[151] = 0x00;
            scantohid[153] = 0x00;
            scantohid[156] = 0x58;   // VK_NUMPADENTER
            scantohid[157] = 0xE4;   // RCtrl
            scantohid[160] = 0x00;  // VK_MUTE
            scantohid[161] = 0x00;  // VK_LAUNCH_APP2
            scantohid[162] = 0x00;  // VK_PLAY
            scantohid[164] = 0x00;  // VK_MEDIA_STOP
            scantohid[174] = 0x00;  // VK_VOLUME_DOWN
            scantohid[176] = 0x00;  // VK_VOLUME_UP
            scantohid[178] = 0x00;  // VK_BROWSER_HOME
            scantohid[179] = 0x00;  // VK_NUMPADCOMMA
            scantohid[181] = 0x54; // VK_DIVIDE
            scantohid[309] = 0x54; // VK_DIVIDE
            scantohid[182] = 0xE5;   // RShift
            scantohid[183] = 0x46;  // VK_PRINT
            scantohid[184] = 0xE6;   //RAlt
            scantohid[197] = 0x48;  // VK_PAUSE
            scantohid[199] = 0x4A;  // VK_HOME
            scantohid[200] = 0x52;  // VK_UP
            scantohid[201] = 0x4B;  // VK_PRIOR
            scantohid[203] = 0x50;  // VK_LEFT
            scantohid[205] = 0x4F;  // VK_RIGHT
            scantohid[207] = 0x4D;  // VK_END
            scantohid[208] = 0x51;  // VK_DOWN
            scantohid[209] = 0x4E;  // VK_NEXT
            scantohid[210] = 0x49;  // VK_INSERT
            scantohid[211] = 0x4C;  // VK_DELETE
            scantohid[212] = 0x46;  // VK_PRINT
            scantohid[219] = 0xE3; // VK_LWIN: 0x5B
            scantohid[220] = 0xE7; // VK_RWIN: 0x5C
            scantohid[221] = 0x65;  // VK_APPS
            scantohid[222] = 0x81;  // system power
            scantohid[223] = 0x82;  // system sleep
            scantohid[227] = 0x83;  // system wake
            scantohid[229] = 0x00;  // VK_BROWSER_SEARCH
            scantohid[230] = 0x00;  // VK_BROWSER_FAVORITES
            scantohid[231] = 0x00;  // VK_BROWSER_REFRESH
            scantohid[232] = 0x00;  // VK_BROWSER_STOP
            scantohid[233] = 0x00;  // VK_BROWSER_FORWARD
            scantohid[234] = 0x00;  // VK_BROWSER_BACK
            scantohid[235] = 0x00;  // VK_LAUNCH_APP1
            scantohid[236] = 0x00;  // VK_LAUNCH_MAIL
            scantohid[237] = 0x00;  // VK_LAUNCH_MEDIA_SELECT
            scantohid[241] = 0x91;   // VK_HANGUEL VK_HANJA
            scantohid[242] = 0x90;   // VK_KANA
            scantohid[311] = 0x46;  // VK_PRINT
            scantohid[347] = 0xE3; // VK_LWIN: 0x5B

            // hidtoscan initializations
            hidtoscan[0x04] = 0x1E; // A     KeyA
            hidtoscan[0x05] = 0x30; // B     KeyB
            hidtoscan[0x06] = 0x2E; // C     KeyC
            hidtoscan[0x07] = 0x20; // D     KeyD
            hidtoscan[0x08] = 0x12; // E     KeyE
            hidtoscan[0x09] = 0x21; // F     KeyF
            hidtoscan[0x0a] = 0x22; // G     KeyG
            hidtoscan[0x0b] = 0x23; // H     KeyH
            hidtoscan[0x0c] = 0x17; // I     KeyI
            hidtoscan[0x0d] = 0x24; // J     KeyJ
            hidtoscan[0x0e] = 0x25; // K     KeyK
            hidtoscan[0x0f] = 0x26; // L     KeyL
            hidtoscan[0x10] = 0x32; // M     KeyM
            hidtoscan[0x11] = 0x31; // N     KeyN
            hidtoscan[0x12] = 0x18; // O     KeyO
            hidtoscan[0x13] = 0x19; // P     KeyP
            hidtoscan[0x14] = 0x10; // Q     KeyQ
            hidtoscan[0x15] = 0x13; // R     KeyR
            hidtoscan[0x16] = 0x1F; // S     KeyS
            hidtoscan[0x17] = 0x14; // T     KeyT
            hidtoscan[0x18] = 0x16; // U     KeyU
            hidtoscan[0x19] = 0x2F; // V     KeyV
            hidtoscan[0x1a] = 0x11; // W     KeyW
            hidtoscan[0x1b] = 0x2D; // X     KeyX
            hidtoscan[0x1c] = 0x15; // Y     KeyY
            hidtoscan[0x1d] = 0x2C; // Z     Keyz
            hidtoscan[0x1e] = 0x02; // 1     Key1
            hidtoscan[0x1f] = 0x03; // 2     Key2
            hidtoscan[0x20] = 0x04; // 3     Key3
            hidtoscan[0x21] = 0x05; // 4     Key4
            hidtoscan[0x22] = 0x06; // 5     Key5
            hidtoscan[0x23] = 0x07; // 6     Key6
            hidtoscan[0x24] = 0x08; // 7     Key7
            hidtoscan[0x25] = 0x09; // 8     Key8
            hidtoscan[0x26] = 0x0a; // 9     Key9
            hidtoscan[0x27] = 0x0B; // 0     Key0

            hidtoscan[0x28] = 0x1c; // VK_RETURN:	KeyEnter

            hidtoscan[0x29] = 0x01; // ESC: KeyEsc

            hidtoscan[0x2A] = 0x0E; // VK_BACK:	KeyBackspace
            hidtoscan[0x2B] = 0x0F; // VK_TAB:	KeyTab
            hidtoscan[0x2C] = 0x39; // SPACE	KeySpace
            hidtoscan[0x2D] = 0x0C; // '-'	KeyMinus
            hidtoscan[0x2E] = 0x0D; // =	KeyEqual
            hidtoscan[0x2F] = 0x1A; // [	KeyLeftBrace
            hidtoscan[0x30] = 0x1B; // ]	KeyRightBrace
            hidtoscan[0x31] = 0x2B; // \	KeyBackslash

            hidtoscan[0x33] = 0x27; // ;	KeySemicolon
            hidtoscan[0x34] = 0x28; // '	KeyApostrophe
            hidtoscan[0x35] = 0x29; // `	KeyGrave
            hidtoscan[0x36] = 0x33; // ,	KeyComma
            hidtoscan[0x37] = 0x34; // .	KeyDot
            hidtoscan[0x38] = 0x35; // /	KeySlash
            hidtoscan[0x39] = 0x3A; // Caps	KeyCapslock

            hidtoscan[0x3a] = 0x3B; // F1	KeyF1
            hidtoscan[0x3b] = 0x3C; // F2	KeyF2
            hidtoscan[0x3c] = 0x3D; // F3	KeyF3
            hidtoscan[0x3d] = 0x3E; // F4	KeyF4
            hidtoscan[0x3e] = 0x3F; // F5	KeyF5
            hidtoscan[0x3f] = 0x40; // F6	KeyF6
            hidtoscan[0x40] = 0x41; // F7	KeyF7
            hidtoscan[0x41] = 0x42; // F8	KeyF8
            hidtoscan[0x42] = 0x43; // F9	KeyF9
            hidtoscan[0x43] = 0x44; // F10	KeyF10
            hidtoscan[0x44] = 0x57; // F11	KeyF11
            hidtoscan[0x45] = 0x58; // F12	KeyF12

            hidtoscan[0x46] = 0x137; // VK_SNAPSHOT:	KeySysrq

            hidtoscan[0x47] = 0x46; // Scroll Lock	KeyScrolllock
            hidtoscan[0x48] = 0xC5; // PauseKey	KeyPause

            // Some reverse mappings exceed 255, the same extended form that scantochar indexes at
            // 256 and above.
            hidtoscan[0x49] = 0x152;   // Insert
            hidtoscan[0x4a] = 0x147;   // Home
            hidtoscan[0x4b] = 0x149;   // PageUp
            hidtoscan[0x4c] = 0x153;   // Delete
            hidtoscan[0x4d] = 0x14F;   // End
            hidtoscan[0x4e] = 0x151;   // PageDown
            hidtoscan[0x4f] = 0x14D;   // Right
            hidtoscan[0x50] = 0x14B;   // Left
            hidtoscan[0x51] = 0x150;   // Down
            hidtoscan[0x52] = 0x148;   // Up

            hidtoscan[0x53] = 0x45; // NumLock	KeyNumlock
            hidtoscan[0x54] = 0x135;// /	KeyKpslash
            hidtoscan[0x55] = 0x37; // *	KeyKpasterisk
            hidtoscan[0x56] = 0x4A; // -	KeyKpminus
            hidtoscan[0x57] = 0x4E; // +	KeyKpplus
            hidtoscan[0x58] = 0x9C; // Enter	KeyKpenter
            hidtoscan[0x59] = 0x4F; // KP_END	KeyKp1
            hidtoscan[0x5A] = 0x50; // KP_DOWN	KeyKp2
            hidtoscan[0x5B] = 0x51; // KP_NEXT	KeyKp3
            hidtoscan[0x5C] = 0x4b; // KP_LEFT	KeyKp4
            hidtoscan[0x5D] = 0x4c; // KP_CLEAR	KeyKp5
            hidtoscan[0x5E] = 0x4d; // KP_RIGHT	KeyKp6
            hidtoscan[0x5F] = 0x47; // KP_HOME	KeyKp7
            hidtoscan[0x60] = 0x48; // KP_UP	KeyKp8
            hidtoscan[0x61] = 0x49; // KP_PRIOR	KeyKp9
            hidtoscan[0x62] = 0x52; // KP_INSERT	KeyKp0
            hidtoscan[0x63] = 0x53; // KP_DELETE	KeyKpDot

            hidtoscan[0x64] = 0x56; // Non US \ and |
            hidtoscan[0x65] = 0x15D; // App Menu
            hidtoscan[0x67] = 0x59; // VK_KP_EQUAL	KeyKpequal

            hidtoscan[0x68] = 0x64; // F13
            hidtoscan[0x69] = 0x65; // F14
            hidtoscan[0x6a] = 0x66; // F15
            hidtoscan[0x6b] = 0x67; // F16
            hidtoscan[0x6c] = 0x68; // F17
            hidtoscan[0x6d] = 0x69; // F18
            hidtoscan[0x6e] = 0x6a; // F19
            hidtoscan[0x6f] = 0x6b; // F20
            hidtoscan[0x70] = 0x6c; // F21
            hidtoscan[0x71] = 0x6d; // F22
            hidtoscan[0x72] = 0x6e; // F23
            hidtoscan[0x73] = 0x76; // F24

            hidtoscan[0x81] = 0xDE; // system power
            hidtoscan[0x82] = 0xDF; // system sleep
            hidtoscan[0x83] = 0xE3; // system wake

            // international key section
            hidtoscan[0x85] = 0x7E; // AbntC2
            hidtoscan[0x87] = 0x73; // AbntC1
            hidtoscan[0x88] = 0x70; // Kana
            hidtoscan[0x89] = 0x7D; // Yen
            hidtoscan[0x8a] = 0x79; // Convert
            hidtoscan[0x8b] = 0x7B; // NoConvert
            hidtoscan[0x8c] = 0x5C; // Keyboard Int'l 6
            hidtoscan[0x90] = 0xF2; // Keyboard Lang 1
            hidtoscan[0x91] = 0xF1; // Keyboard Lang 2
            hidtoscan[0x92] = 0x78; // Keyboard Lang 3
            hidtoscan[0x93] = 0x77; // Keyboard Lang 4

            // modifier keys
            hidtoscan[0xe0] = 0x1D; // (left)ctrl
            hidtoscan[0xe1] = 0x2A; // (left) shift
            hidtoscan[0xe2] = 0x38; // alt
            hidtoscan[0xe3] = 0x15B; // left win
            hidtoscan[0xe4] = 0x11D; // right ctrl
            hidtoscan[0xe5] = 0x36; // right shift
            hidtoscan[0xe6] = 0x138; // right alt
            hidtoscan[0xe7] = 0x15C; // right win

            // scan code key names
            scantochar[0] = "";
            scantochar[1] = "Escape";
            scantochar[2] = "1";
            scantochar[3] = "2";
            scantochar[4] = "3";
            scantochar[5] = "4";
            scantochar[6] = "5";
            scantochar[7] = "6";
            scantochar[8] = "7";
            scantochar[9] = "8";
            scantochar[10] = "9";
            scantochar[11] = "0";
            scantochar[12] = "-";
            scantochar[13] = "=";
            scantochar[14] = "Backspace";
            scantochar[15] = "Tab";
            scantochar[16] = "q";
            scantochar[17] = "w";
            scantochar[18] = "e";
            scantochar[19] = "r";
            scantochar[20] = "t";
            scantochar[21] = "y";
            scantochar[22] = "u";
            scantochar[23] = "i";
            scantochar[24] = "o";
            scantochar[25] = "p";
            scantochar[26] = "[";
            scantochar[27] = "]";
            scantochar[28] = "Enter";
            scantochar[29] = "LCtrl";
            scantochar[30] = "a";
            scantochar[31] = "s";
            scantochar[32] = "d";
            scantochar[33] = "f";
            scantochar[34] = "g";
            scantochar[35] = "h";
            scantochar[36] = "j";
            scantochar[37] = "k";
            scantochar[38] = "l";
            scantochar[39] = ";";
            scantochar[40] = "'";
            scantochar[41] = "`";
            scantochar[42] = "LShift";
            scantochar[43] = "\\";
            scantochar[44] = "z";
            scantochar[45] = "x";
            scantochar[46] = "c";
            scantochar[47] = "v";
            scantochar[48] = "b";
            scantochar[49] = "n";
            scantochar[50] = "m";
            scantochar[51] = ",";
            scantochar[52] = ".";
            scantochar[53] = "/";
            scantochar[54] = "RShift";
            scantochar[55] = "*";
            scantochar[56] = "LAlt";
            scantochar[57] = "Space";
            scantochar[58] = "CapsLock";
            scantochar[59] = "F1";
            scantochar[60] = "F2";
            scantochar[61] = "F3";
            scantochar[62] = "F4";
            scantochar[63] = "F5";
            scantochar[64] = "F6";
            scantochar[65] = "F7";
            scantochar[66] = "F8";
            scantochar[67] = "F9";
            scantochar[68] = "F10";
            scantochar[69] = "NumLock";
            scantochar[70] = "ScrollLock";
            scantochar[71] = "#7";
            scantochar[72] = "#8";
            scantochar[73] = "#9";
            scantochar[74] = "-";
            scantochar[75] = "#4";
            scantochar[76] = "#5";
            scantochar[77] = "#6";
            scantochar[78] = "+";
            scantochar[79] = "#1";
            scantochar[80] = "#2";
            scantochar[81] = "#3";
            scantochar[82] = "#0";
            scantochar[83] = "#Decimal";
            scantochar[86] = "Non US '' and |";
            scantochar[87] = "F11";
            scantochar[88] = "F12";
            scantochar[89] = "#=";
            scantochar[92] = "Keyboard Int'l 6";
            scantochar[100] = "F13";
            scantochar[101] = "F14";
            scantochar[102] = "F15";
            scantochar[103] = "F16";
            scantochar[104] = "F17";
            scantochar[105] = "F18";
            scantochar[106] = "F19";
            scantochar[107] = "F20";
            scantochar[108] = "F21";
            scantochar[109] = "F22";
            scantochar[110] = "F23";
            scantochar[112] = "Kana";
            scantochar[115] = "AbntC1";
            scantochar[118] = "F24";
            scantochar[119] = "Keyboard Lang 4";
            scantochar[120] = "Keyboard Lang 3";
            scantochar[121] = "Convert";
            scantochar[123] = "NoConvert";
            scantochar[125] = "Yen";
            scantochar[126] = "AbntC2";
            scantochar[141] = "Numpad =";
            scantochar[144] = "Prev Track";
            scantochar[145] = "At";
            scantochar[146] = "Colon";
            scantochar[147] = "Underline";
            scantochar[148] = "Kanji";
            scantochar[149] = "Stop";
            scantochar[150] = "AX";
            scantochar[151] = "Unlabeled";
            scantochar[153] = "Next Track";
            scantochar[156] = "#Enter";
            scantochar[157] = "RCtrl";
            scantochar[160] = "Mute";
            scantochar[161] = "Calculator";
            scantochar[162] = "Play Pause";
            scantochar[164] = "Media Stop";
            scantochar[174] = "Volume Down";
            scantochar[176] = "Volume Up";
            scantochar[178] = "Web Home";
            scantochar[179] = "#Comma";
            scantochar[181] = "#/";
            scantochar[182] = "RShift";
            scantochar[183] = "PrintScreen";
            scantochar[184] = "RAlt";
            scantochar[197] = "PauseKey";
            scantochar[199] = "Home";
            scantochar[200] = "Up";
            scantochar[201] = "PageUp";
            scantochar[203] = "Left";
            scantochar[205] = "Right";
            scantochar[207] = "End";
            scantochar[208] = "Down";
            scantochar[209] = "PageDown";
            scantochar[210] = "Insert";
            scantochar[211] = "Delete";
            scantochar[212] = "PrintScreen";
            scantochar[219] = "LWin";
            scantochar[220] = "RWin";
            scantochar[221] = "App Menu";
            scantochar[222] = "Power";
            scantochar[223] = "Sleep";
            scantochar[227] = "Wake";
            scantochar[229] = "Web Search";
            scantochar[230] = "Web Favorites";
            scantochar[231] = "Web Refresh";
            scantochar[232] = "Web Stop";
            scantochar[233] = "Web Forward";
            scantochar[234] = "Web Back";
            scantochar[235] = "My Computer";
            scantochar[236] = "Mail";
            scantochar[237] = "Media Select";
            scantochar[241] = "Keyboard Lang 2";
            scantochar[242] = "Keyboard Lang 1";
            // Keys from index 256 up repeat names found 128 lower (for example 200 and 328 both
            // read "Up"), matching the fold applied in BuildMacroHex.
            scantochar[285] = "RCtrl";
            scantochar[309] = "#/";
            scantochar[311] = "PrintScreen";
            scantochar[312] = "RAlt";
            scantochar[327] = "Home";
            scantochar[328] = "Up";
            scantochar[329] = "PageUp";
            scantochar[331] = "Left";
            scantochar[333] = "Right";
            scantochar[335] = "End";
            scantochar[336] = "Down";
            scantochar[337] = "PageDown";
            scantochar[338] = "Insert";
            scantochar[339] = "Delete";
            scantochar[340] = "PrintScreen";
            scantochar[347] = "LWin";
            scantochar[348] = "RWin";
            scantochar[349] = "App Menu";
        }

        //==============================================
        //  Logging routines:  this is used to log errors.  Initializer puts in place variables to log to responsible location
        //  for folder/file overwrite issues related to writing log data to a specific version of windows.
        //
        public static void TraceMessagePump(string msg)
        {
            // Flushed immediately so the message reaches the listeners even if the process ends
            // right after. Trace calls are compiled out when TRACE is not defined.
            Trace.WriteLine(msg);
            Trace.Flush();
        }

        // Used to log ay recoverable error as well as unrecoverable cases
        // update log with exceptions only currently
        public static void LogErrorText(Exception e, bool handled)
        {
            // log on a separate thread
            Thread logit = new Thread(()=>ErrorLog.ErrorRoutine("1", e, handled));
            // Each call starts a new, non-background thread and does not wait for it. Several
            // errors can be logged concurrently, and a pending log keeps the process alive until
            // it finishes.
            logit.Start();
        }

        //  substitute out chars for newline, tab, and quotes
        public static string FormatEscapeChars(string s)
        {
            // CRLF is replaced as a pair, so a lone "\n" or "\r" is left as it is. Example:
            // “Hi”\r\n becomes ""Hi""¶, because curly quotes are straightened before the quote
            // doubling.
            s = s.Replace("\r\n", ReturnStr);
            s = s.Replace("\t", TabStr);
            s = s.Replace(MW.QutationMarkLeftDouble, '"');
            s = s.Replace(MW.QutationMarkRightDouble, '"');
            // allow for csv file saving - if string has a quotation char in it
            // then add another so double quote is escaped - csv file specification
            s = s.Replace("\"", "\"\"");

            // The quote doubling is not reversed by ReplaceEscapeCharsRev.
            return s;
        }

        // reverse out of substitution chars
        public static string ReplaceEscapeCharsRev(string s)
        {
            // Any ¶ or → typed in the original text also turns into a line break or tab, since the
            // glyphs are not escaped.
            s = s.Replace(ReturnStr, "\r\n");
            s = s.Replace(TabStr, "\t");

            return s;
        }

        public static int[] DiffCharCodes(string aText, bool ignoreCase)
        {
            // Upper-casing with the invariant culture makes the codes independent of the user's
            // locale.
            if (ignoreCase)
                aText = aText.ToUpperInvariant();

            // One entry per UTF-16 unit, so a character outside the basic plane yields two codes.
            // Example: "ab" with ignoreCase gives [65, 66].
            var charCodes = new int[aText.Length];
            for (var i = 0; i < aText.Length; i++)
                charCodes[i] = (int)aText[i];
            return charCodes;
        }

        //===========================================
        // converts the HW.xxx(...) calls found in the given code lines into hardware macro hex codes
        // and appends them to HWMacroLine
        //
        public static void HWMacroToHex(List<string> codeLines, string macroDesc, ref string HWMacroLine, int start, int stop, XKDevice xkd)
        {
            // Scans lines start to stop-1 (-1 means the whole list) for HW.<name>(args) calls and
            // converts each known call into hex tokens. Unknown names and lines containing "<"
            // emit nothing. The tokens are added to HWMacroLine, and a Repeat call puts "FB" at
            // its very front.
            string codeLine;
            string hexstr = "";
            // The dot after HW is unescaped and so matches any character, and (.+) is greedy up to
            // the last ")" on the line. Arguments are later split on every comma, including commas
            // inside quotes. Example: HW.insertDelay(250) gives name "insertDelay" and args
            // ["250"].
            string pattern = @"HW.([A-Za-z0-9_]+)(\((.+)\))?";
            string retstr = "";

            // -1 for either bound means the whole list.
            if (start == -1)
                start = 0;
            if (stop == -1)
                stop = codeLines.Count();

            for (int i = start; i < stop; i++)
            {
                string funcName = null;    // for HW. macros
                string argText = null;    // for rs232 macro
                List<string> args = null;

                codeLine = codeLines[i];

                // A call written with empty or no parentheses leaves args null; branches that
                // index args without a null check then throw NullReferenceException.
                Match m = Regex.Match(codeLine, pattern);
                if (m.Success)
                {
                    if (m.Groups.Count >= 2)
                        funcName = m.Groups[1].Value;
                    if (m.Groups.Count >= 4)
                    {
                        argText = m.Groups[3].Value;
                        if (!string.IsNullOrEmpty(argText))
                            args = new List<string>(Regex.Split(argText, @","));
                    }
                }

                if (!string.IsNullOrEmpty(funcName))
                {
                    // not including any lines that have comparison - <, > operator in it - i.e. if statements
                    if (!codeLine.Contains(@"<"))
                    {
                        // Lines containing "<" are skipped by the guard above, so HW calls inside
                        // comparisons produce no bytes.
                        if ((funcName == "sendMouseClick"))
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                // Only args[1] is trimmed, so args[0] must be the quoted name with
                                // no surrounding spaces. Example: HW.sendMouseClick("Left", true)
                                // emits "F0 00", and false emits "FE F0 00".
                                if (args[0] == "\"Left\"")
                                {
                                    if (args[1].Trim() == "true")
                                        hexstr += "F0 00 ";
                                    else if (args[1].Trim() == "false")
                                        hexstr += "FE F0 00 ";
                                }
                                else if (args[0] == "\"Right\"")
                                {
                                    if (args[1].Trim() == "true")
                                        hexstr += "F0 01 ";
                                    else if (args[1].Trim() == "false")
                                        hexstr += "FE F0 01 ";
                                }
                                else if (args[0] == "\"Middle\"")
                                {
                                    if (args[1].Trim() == "true")
                                        hexstr += "F0 02 ";
                                    else if (args[1].Trim() == "false")
                                        hexstr += "FE F0 02 ";
                                }
                                else if (args[0] == "\"XButton1\"")
                                {
                                    if (args[1].Trim() == "true")
                                        hexstr += "F0 03 ";
                                    else if (args[1].Trim() == "false")
                                        hexstr += "FE F0 03 ";
                                }
                                else if (args[0] == "\"XButton2\"")
                                {
                                    if (args[1].Trim() == "true")
                                        hexstr += "F0 04 ";
                                    else if (args[1].Trim() == "false")
                                        hexstr += "FE F0 04 ";
                                }
                            }
                        }
                        else if (funcName == "MouseMoveRelative")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                // Each value must fit a signed byte (-128..127). One out-of-range
                                // value throws inside the try and leaves both axes at 0. Example:
                                // (-5, 10) gives x 0xFB and y 0x0A.
                                byte x = 0;
                                byte y = 0;
                                try
                                {
                                    x = (byte)Convert.ToSByte(Convert.ToInt16(Util.CleanInput(args[0])));
                                    y = (byte)Convert.ToSByte(Convert.ToInt16(Util.CleanInput(args[1])));
                                }
                                catch { }

                                // The move is followed by a zero move on both axes.
                                hexstr += "F4 " + Util.BinToHex(x) + " ";
                                hexstr += "F5 " + Util.BinToHex(y) + " ";
                                hexstr += "F4 " + Util.BinToHex((sbyte)0) + " ";
                                hexstr += "F5 " + Util.BinToHex((sbyte)0) + " ";
                            }
                        }
                        else if (funcName == "sendMouseWheel")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte z = 0;
                                // Same -128..127 range as the relative move; anything else sends
                                // 0.
                                try { z = (byte)Convert.ToSByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }
                                hexstr += "F7 " + Util.BinToHex(z) + " ";
                            }

                        }
                        else if (funcName == "MouseMoveAbsoluteHW")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte x = 0;
                                byte y = 0;
                                byte xmsb = 0;
                                byte ymsb = 0;

                                // Each coordinate is split into its low and high byte. Example:
                                // 1000 gives 0xE8 and 0x03. Each byte is parsed in its own try.
                                try { x = (byte)(Convert.ToInt32(Util.CleanInput(args[0]))); }
                                catch { }
                                try { xmsb = (byte)(Convert.ToInt32(Util.CleanInput(args[0])) >> 8); }
                                catch { }
                                try { y = (byte)(Convert.ToInt32(Util.CleanInput(args[1]))); }
                                catch { }
                                try { ymsb = (byte)(Convert.ToInt32(Util.CleanInput(args[1])) >> 8); }
                                catch { }
                                // Fixed prefix tokens, then x low, x high, y low, y high.
                                hexstr += "F3 00 C0 00 C0 F3 " + Util.BinToHex(x) + " " + Util.BinToHex(xmsb) + " " + Util.BinToHex(y) + " " + Util.BinToHex(ymsb) + " ";
                            }
                        }
                        else if (funcName == "Repeat")
                        {
                            // Goes into retstr rather than hexstr, so a single "FB" ends up before
                            // the whole line wherever Repeat appears.
                            retstr = "FB ";
                        }
                        else if (funcName == "insertDelay")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte units = 0;
                                // Delay in 10 ms units, rounded with Math.Round's default to-even
                                // rule. Example: 250 gives 25, 2554 gives 255, and 2555 rounds to
                                // 256, which overflows the byte so 0 is sent.
                                try { units = Convert.ToByte(Math.Round(Convert.ToDouble(Util.CleanInput(args[0])) / 10)); }
                                catch { }
                                hexstr += "FD " + Util.BinToHex(units) + " ";
                            }
                        }
                        else if (funcName == "LayerToggle")
                        {
                            // Only the exact quoted names "red" and "green" emit bytes.
                            if (args[0] == "\"red\"")
                                hexstr += "FC 02 D5 01 ";
                            else if (args[0] == "\"green\"")
                                hexstr += "FC 02 D5 00 ";
                        }
                        else if (funcName == "SetLED")
                        {
                            if (args[0] == "\"red\"")
                                hexstr += "FC 02 BA 80 ";
                            else if (args[0] == "\"green\"")
                                hexstr += "FC 02 BA 40 ";
                        }
                        else if (funcName == "SetGreenLED")
                        {
                            // Accepts 0/00, 1/01 or 2/02 after trimming; any other value emits
                            // nothing. SetRedLED below follows the same rule.
                            if ((args[0].Trim() == "1") || (args[0].Trim() == "01"))
                                hexstr += @"FC 03 B3 06 01 ";
                            else if ((args[0].Trim() == "0") || (args[0].Trim() == "00"))
                                hexstr += @"FC 03 B3 06 00 ";
                            else if ((args[0].Trim() == "2") || (args[0].Trim() == "02"))
                                hexstr += @"FC 03 B3 06 02 ";
                        }
                        else if (funcName == "SetRedLED")
                        {
                            if ((args[0].Trim() == "1") || (args[0].Trim() == "01"))
                                hexstr += @"FC 03 B3 07 01 ";
                            else if ((args[0].Trim() == "0") || (args[0].Trim() == "00"))
                                hexstr += @"FC 03 B3 07 00 ";
                            else if ((args[0].Trim() == "2") || (args[0].Trim() == "02"))
                                hexstr += @"FC 03 B3 07 02 ";
                        }
                        else if (funcName == "RS232Macro")
                        {
                            // The last argument is the message type. All earlier arguments are
                            // re-joined with commas, restoring commas the split broke inside the
                            // quoted text. Example: ("a,b", 0) splits into three pieces, re-joins
                            // to "\"a,b\"" and takes type 0. A single-argument call throws on
                            // args[1].
                            string procStr = "";
                            int MsgType = -1;

                            if (args.Count() > 2)
                            {
                                // i_ is the argument count; the loop stops before the last
                                // argument, which is the type.
                                int i_ = args.Count();
                                for (int j = 0; j < i_ - 1; j++)
                                {
                                    string rejoin = ",";
                                    if (j == (i_ - 2))
                                        rejoin = "";
                                    procStr = procStr + args[j] + rejoin;
                                }
                                MsgType = Convert.ToInt16(args[i_ - 1]);		// 0- mw3 string, 1 colon delim dec, 2 colon delim hex
                            }
                            else
                            {
                                procStr = args[0];
                                MsgType = Convert.ToInt16(args[1]);
                            }

                            // One leading and one trailing quote are removed, and only when the
                            // text is longer than one character.
                            string quote = @"""";

                            // A one-character text keeps any quote it has.
                            if (procStr.Length > 1)
                            {
                                if ((procStr.Substring(0, 1)).Equals(quote))
                                    procStr = procStr.Substring(1, procStr.Length - 1);
                                if ((procStr.Substring(procStr.Length - 1, 1)).Equals(quote))
                                    procStr = procStr.Substring(0, procStr.Length - 1);
                            }

                            if (!procStr.Equals(""))
                            {
                                // Type 0 sends the characters themselves, each cast to its low
                                // byte.
                                if (MsgType == 0)  // MW3 cmd string
                                {
                                    // process a string - break up into 32 byte blocks, prepend each block with
                                    // FC, the block length, D8 and the number of bytes, then these bytes
                                    List<string> strList = new List<string>();
                                    // Splits into 32-character chunks. Example: 40 characters give
                                    // chunks of 32 and 8.
                                    for (int j = 0; j < procStr.Length; j += 32)
                                    {
                                        if ((j + 32) < procStr.Length)
                                        {
                                            strList.Add(procStr.Substring(j, 32));
                                        }
                                        else
                                        {
                                            strList.Add(procStr.Substring(j));
                                        }
                                    }

                                    byte[] DLPE_otherdata = new byte[36];
                                    foreach (string portion in strList)
                                    {
                                        // Trimming before each block keeps single spaces between
                                        // packets.
                                        hexstr = hexstr.Trim();
                                        for (int j = 0; j < 36; j++)
                                            DLPE_otherdata[j] = 0;
                                        DLPE_otherdata[0] = 0;
                                        DLPE_otherdata[1] = 0xD8;
                                        DLPE_otherdata[2] = (byte)portion.Length;
                                        // Header per chunk: "FC", then length + 2, then "D8", then
                                        // length. Example: a 32-character chunk gives 0x22 and
                                        // 0x20; an 8-character chunk gives 0x0A and 0x08.
                                        hexstr += " FC " + Util.BinToHex((byte)(DLPE_otherdata[2] + 2)) + @" D8 " + Util.BinToHex(DLPE_otherdata[2]) + @" ";

                                        for (int j = 0; j < portion.Length; j++)
                                            DLPE_otherdata[j + 3] = (byte)portion[j];

                                        for (int j = 0; j < portion.Length; j++)
                                            hexstr += Util.BinToHex(DLPE_otherdata[j + 3]) + " ";

                                    }
                                }
                                else
                                {
                                    // all other MsgTypes are the same - simply send the data format as specified
                                    List<Byte> strList = new List<Byte>();
                                    // Other types take colon-separated values: type 2 is parsed
                                    // with Util.HexToBin, all others as decimal bytes. Example:
                                    // "1:2:255" with type 1 gives [1, 2, 255]. A value outside the
                                    // byte range throws out of this method.
                                    string procStrCp = procStr;
                                    while (procStrCp.Length > 0)
                                    {
                                        int ind = procStrCp.IndexOf(":");
                                        if (ind == -1)
                                        {
                                            // Last value, which has no colon after it.
                                            if (MsgType == 2)
                                                strList.Add(Util.HexToBin(procStrCp.Trim()));
                                            else
                                                strList.Add(Convert.ToByte(procStrCp.Trim()));
                                            procStrCp = "";
                                        }
                                        else
                                        {
                                            string procStrCpCp = procStrCp.Substring(0, ind);
                                            if (MsgType == 2)
                                                strList.Add(Util.HexToBin(procStrCpCp.Trim()));
                                            else
                                                strList.Add(Convert.ToByte(procStrCpCp.Trim()));
                                            procStrCp = procStrCp.Remove(0, ind + 1).Trim();
                                        }
                                    }

                                    // One packet plus one for each 32-byte step that still leaves
                                    // data. Example: 70 bytes give 3 packets (32, 32, 6), and
                                    // exactly 64 give 2.
                                    int numpackets = 1;
                                    for (int j = 0; j < strList.Count(); j += 32)
                                    {
                                        if ((j + 32) < strList.Count())
                                            numpackets++;
                                    }

                                    int pkt = 0;
                                    byte[] DLPE_otherdata = new byte[36];
                                    while (numpackets > 0)
                                    {
                                        // Only the final packet can be shorter than 32 bytes.
                                        if (numpackets == 1)
                                        {
                                            hexstr = hexstr.Trim();
                                            for (int j = 0; j < 36; j++)
                                                DLPE_otherdata[j] = 0;
                                            DLPE_otherdata[0] = 0;
                                            DLPE_otherdata[1] = 0xD8;
                                            // Remaining count after the full packets. Example: 70
                                            // - 64 = 6.
                                            DLPE_otherdata[2] = (byte)(strList.Count() - (32 * pkt));
                                            hexstr += " FC " + Util.BinToHex((byte)(DLPE_otherdata[2] + 2)) + @" D8 " + Util.BinToHex(DLPE_otherdata[2]) + @" ";

                                            for (int j = 0; j < (DLPE_otherdata[2]); j++)
                                                DLPE_otherdata[j + 3] = strList[j + (pkt * 32)];

                                            for (int j = 0; j < (DLPE_otherdata[2]); j++)
                                                hexstr += Util.BinToHex(DLPE_otherdata[j + 3]) + " ";
                                        }
                                        else
                                        {
                                            hexstr = hexstr.Trim();
                                            for (int j = 0; j < 36; j++)
                                                DLPE_otherdata[j] = 0;
                                            DLPE_otherdata[0] = 0;
                                            DLPE_otherdata[1] = 0xD8;
                                            DLPE_otherdata[2] = 32;
                                            hexstr += " FC " + Util.BinToHex((byte)(DLPE_otherdata[2] + 2)) + @" D8 " + Util.BinToHex(DLPE_otherdata[2]) + @" ";

                                            for (int j = 0; j < (32); j++)
                                                DLPE_otherdata[j + 3] = strList[j + (pkt * 32)];

                                            for (int j = 0; j < 32; j++)
                                                hexstr += Util.BinToHex(DLPE_otherdata[j + 3]) + " ";
                                        }
                                        numpackets--;
                                        pkt++;
                                    }
                                }
                            }
                        }
                        else if (funcName == "ClearLCD")
                        {
                            // Line and position must each be 0 or 1; any other pair emits nothing.
                            // The sixteen fixed bytes overwrite one display row from that
                            // position.
                            int line = Convert.ToInt16(args[0]);
                            int pos = Convert.ToInt16(args[1]);

                            if ((line == 0) && (pos == 0))
                                hexstr += "FC 13 CE 00 00 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 ";
                            else if ((line == 0) && (pos == 1))
                                hexstr += "FC 13 CE 00 01 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 ";
                            else if ((line == 1) && (pos == 0))
                                hexstr += "FC 13 CE 01 00 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 ";
                            else if ((line == 1) && (pos == 1))
                                hexstr += "FC 13 CE 01 01 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 20 ";
                        }
                        else if (funcName == "WriteLCD")
                        {
                            // The text is unquoted, cut to 16 characters and padded with spaces to
                            // exactly 16, then sent with the same header as ClearLCD. A comma
                            // inside the text splits args and shifts line and position.
                            string procString = args[0];

                            string quote = @"""";

                            if (procString.Length > 1)
                            {
                                if ((procString.Substring(0, 1)).Equals(quote))
                                    procString = procString.Substring(1, procString.Length - 1);
                                if ((procString.Substring(procString.Length - 1, 1)).Equals(quote))
                                    procString = procString.Substring(0, procString.Length - 1);
                            }

                            // Example: a 20-character text keeps its first 16 characters.
                            if (procString.Length > 16)
                                procString = procString.Substring(0, 16);

                            string hexString = "";
                            string pad = "                ";
                            // Example: "Hi" is padded with 14 spaces.
                            procString = procString + pad.Substring(0, (16 - procString.Length));

                            for (int j = 0; j < procString.Length; j++)
                                hexString = hexString + Util.BinToHex((byte)(procString[j])) + " ";

                            int line = Convert.ToInt16(args[1]);
                            int pos = Convert.ToInt16(args[2]);

                            if ((line == 0) && (pos == 0))
                                hexstr += @"FC 13 CE 00 00 " + hexString;
                            else if ((line == 0) && (pos == 1))
                                hexstr += @"FC 13 CE 00 01 " + hexString;
                            else if ((line == 1) && (pos == 0))
                                hexstr += @"FC 13 CE 01 00 " + hexString;
                            else if ((line == 1) && (pos == 1))
                                hexstr += @"FC 13 CE 01 01 " + hexString;
                        }
                        else if (funcName == "SendBuffer")
                        {
                            hexstr += @"FC 01 CF ";
                        }
                        else if (funcName == "ClearBuffer")
                        {
                            hexstr += @"FC 01 D1 ";
                        }
                        else if (funcName == "BackspaceBuffer")
                        {
                            // Only "1" or "0" emit bytes.
                            if (args[0].Trim() == "1")
                                hexstr += @"FC 03 D0 01 01 ";
                            else if (args[0].Trim() == "0")
                                hexstr += @"FC 03 D0 01 00 ";
                        }
                        else if (funcName == "SaveBuffer")
                        {
                            // args[1] is the buffer text, converted by Util.AsciiToHidMacro2.
                            // args[0] is a second quoted string sent byte by byte. args[2] "0"
                            // selects "00", anything else "01".
                            string secondstring = args[1].Trim();
                            string quote = @"""";

                            if (secondstring.Length > 1)
                            {
                                if ((secondstring.Substring(0, 1)).Equals(quote))
                                    secondstring = secondstring.Remove(0, 1);
                                if ((secondstring.Substring(secondstring.Length - 1, 1)).Equals(quote))
                                    secondstring = secondstring.Remove(secondstring.Length - 1, 1);
                            }

                            string bufferstring = "";
                            int numbufferpackets = 0;
                            // Empty text is sent as a single "AB" token with count 1.
                            if (secondstring.Length == 0)
                            {
                                bufferstring = "AB";
                                numbufferpackets = 1;
                            }
                            else
                            {
                                bufferstring = Util.AsciiToHidMacro2(secondstring);
                                // Counts tokens assuming each is two hex digits and a space.
                                numbufferpackets = bufferstring.Length / 3;
                                bufferstring = bufferstring.Trim();
                            }

                            string buffer2string = args[0];

                            // An argument of exactly two characters, such as "", is treated as
                            // empty.
                            if (buffer2string.Length > 2)
                            {
                                if ((buffer2string.Substring(0, 1)).Equals(quote))
                                    buffer2string = buffer2string.Substring(1, buffer2string.Length - 1);
                                if ((buffer2string.Substring(buffer2string.Length - 1, 1)).Equals(quote))
                                    buffer2string = buffer2string.Substring(0, buffer2string.Length - 1);
                            }
                            else if (buffer2string.Length == 2)
                                buffer2string = "";

                            string buffer2hex = "";
                            int buffer2length = 0;
                            if (buffer2string.Length == 0)
                            {
                                buffer2hex = @"AB ";
                                buffer2length = 3;  // single packet representation
                            }
                            else
                            {
                                // convert string to hex representation
                                while (buffer2string.Length > 0)
                                {
                                    char val = buffer2string[0];
                                    buffer2hex = buffer2hex + Util.BinToHex((byte)val) + @" ";
                                    buffer2string = buffer2string.Remove(0, 1);
                                }
                                // Token count plus 2. Example: "ab" gives 2 tokens, so the length
                                // is 4 and the FC header byte is 6. The empty case above (3)
                                // follows the same rule for one token.
                                buffer2length = buffer2hex.Length / 3 + 2;
                            }

                            // Any value other than "0" sends "01".
                            string numpackets2 = @"01 ";
                            if (args[2].Trim() == "0")
                                numpackets2 = @"00 ";

                            hexstr += @"FC " + Util.BinToHex((byte)(numbufferpackets + 2)) + @" F1 " + Util.BinToHex((byte)(numbufferpackets)) +
                                " " + bufferstring + " FC " + Util.BinToHex((byte)(buffer2length + 2)) + @" F2 " + Util.BinToHex((byte)(buffer2length)) + " 01 " + numpackets2 + buffer2hex;
                        }
                        else if (funcName == "RawHWMacro")
                        {
                            // Since args were split on commas, only the text before the first
                            // comma is passed through.
                            string hexstr2 = Util.CleanInput(args[0]);
                            hexstr += hexstr2.Trim() + " ";
                        }
                        else if (funcName == "sendScanCode")
                        {
                            // Each argument has the form "code:state"; state 0 means release and
                            // is prefixed with "FE". Example: ("42:1", "42:0") emits the usage of
                            // scan 42, then "FE" and that usage.
                            for (int j = 0; j < args.Count(); j++)
                            {
                                string localstr = args[j];

                                string quote = @"""";
                                // Only the first quote is removed; the trailing quote is ignored
                                // because only one character after the colon is read.
                                int indexval = localstr.IndexOf(quote);
                                if (indexval != -1)
                                    localstr = localstr.Remove(indexval, 1);

                                indexval = localstr.IndexOf(":");
                                if (indexval != -1)
                                {
                                    // The state must be a single digit.
                                    short hilo = Convert.ToInt16(localstr.Substring(indexval + 1, 1));
                                    int scancode = Convert.ToInt16(localstr.Substring(0, indexval));
                                    // Unlike BuildMacroHex, codes are reduced once and only when
                                    // above 256.
                                    if (scancode > 256)
                                        scancode -= 128;
                                    int hexvalue = scantohid[scancode];

                                    if (hilo == 0)
                                        hexstr += "FE " + Util.BinToHex((byte)hexvalue) + " ";
                                    else
                                        hexstr += Util.BinToHex((byte)hexvalue) + " ";
                                }
                            }
                        }
                        else if (funcName == "SetFlashFrequency")
                        {
                            // Not inside a try: non-numeric text or a value above 255 throws out
                            // of the whole method.
                            byte val = Convert.ToByte(Util.CleanInput(args[0]));
                            hexstr += "FC 02 B4 " + Util.BinToHex(val) + " ";
                        }
                        else if (funcName == "SetSingleBacklightLED")
                        {
                            if ((args != null) && (args.Count() == 3))
                            {
                                // Returning here discards every token gathered so far in this call
                                // and leaves HWMacroLine unchanged.
                                if (xkd == null)    // xkd is not initialized - return without writing
                                    return;

                                int cid_backlight = 0;
                                byte val = 0;

                                try
                                {
                                    byte type = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1])));
                                    // Backlight CID is 10000 + index, or 11000 + index when type
                                    // is 1. Example: index 5 gives 10005 or 11005. Its stored
                                    // value is sent, or 0 when no backlight has that CID.
                                    cid_backlight = Convert.ToInt16(Util.CleanInput(args[0])) + 10000;

                                    if (type == 1)
                                        cid_backlight = 11000 + Convert.ToInt16(Util.CleanInput(args[0]));

                                    foreach (XKBacklight xkbl in xkd.XKControl.XKbacklight)
                                    {
                                        if (xkbl.CID == cid_backlight)
                                        {
                                            // The backlight's current value is truncated to its
                                            // low byte.
                                            val = (byte)xkbl.Val;
                                            break;
                                        }
                                    }
                                }
                                catch { }
                                byte nums = 0;
                                try { nums = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[2]))); }
                                catch { }

                                hexstr += "FC 03 B5 " + Util.BinToHex(val) + " " + Util.BinToHex(nums) + " ";
                            }
                        }
                        else if (funcName == "SetSingleRGBBacklightLED")
                        {
                            if ((args != null) && (args.Count() == 6))
                            {
                                if (xkd == null)    // xkd is not initialized - return without writing
                                    return;

                                int cid_backlight = 0;
                                byte val = 0;

                                byte type = 0;
                                try
                                {
                                    type = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1])));
                                    cid_backlight = Convert.ToInt16(Util.CleanInput(args[0])) + 10000;

                                    if (type == 1)
                                        cid_backlight = 11000 + Convert.ToInt16(Util.CleanInput(args[0]));
                                    // search the device's SetBacklightRGB output report control bytes for this CID_backlight value - and get the 'val' associated
                                    for (int k = 0; k < xkd.OutputType.OutputReport.Count(); k++)
                                    {
                                        // Looks for the "SetBacklightRGB" output report and takes
                                        // the control byte whose Cid equals the computed CID; 0 if
                                        // none.
                                        if (xkd.OutputType.OutputReport.Keys[k] == @"SetBacklightRGB")
                                        {
                                            for (int j = 0; j < xkd.OutputType.OutputReport.Values[k].ControlBytes.Count(); j++)
                                            {
                                                if (xkd.OutputType.OutputReport.Values[k].ControlBytes[j].Cid == cid_backlight)
                                                {
                                                    val = (byte)xkd.OutputType.OutputReport.Values[k].ControlBytes[j].Value;
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                catch { }
                                byte nums = 0;
                                try { nums = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[2]))); }
                                catch { }
                                byte red = 0;
                                try { red = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[3]))); }
                                catch { }
                                byte green = 0;
                                try { green = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[4]))); }
                                catch { }
                                byte blue = 0;
                                try { blue = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[5]))); }
                                catch { }

                                hexstr += "FC 07 A5 " + Util.BinToHex(val) + " " + Util.BinToHex(type) + " " + Util.BinToHex(nums) + " " +
                                                      Util.BinToHex(red) + " " + Util.BinToHex(green) + " " + Util.BinToHex(blue) + " ";
                            }
                        }
                        else if (funcName == "SetAllBacklightLED")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte nums = 0;
                                try { nums = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }
                                byte brightness = 0;
                                try
                                {
                                    brightness = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1])));
                                    // A brightness of 1 is sent as 255; other values are sent
                                    // unchanged.
                                    if (brightness == 1)
                                        brightness = 255;
                                }
                                catch { }

                                hexstr += "FC 03 B6 " + Util.BinToHex(nums) + " " + Util.BinToHex(brightness) + " ";
                            }
                        }
                        else if (funcName == "SetAllRGBBacklightLED")
                        {
                            if ((args != null) && (args.Count() == 4))
                            {
                                byte nums = 0;
                                try { nums = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }
                                byte red = 0;
                                try { red = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1]))); }
                                catch { }
                                byte green = 0;
                                try { green = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[2]))); }
                                catch { }
                                byte blue = 0;
                                try { blue = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[3]))); }
                                catch { }

                                hexstr += "FC 05 A6 " + Util.BinToHex(nums) + " " + Util.BinToHex(red) + " " + Util.BinToHex(green) +
                                                                 " " + Util.BinToHex(blue) + " ";
                            }
                        }
                        else if (funcName == "SetRowsBacklightLED")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte nums = 0;
                                try { nums = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }
                                byte fields = 0;
                                try { fields = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1]))); }
                                catch { }
                                // Same leading tokens as SetAllBacklightLED, with the second byte
                                // taken directly from args[1].
                                hexstr += "FC 03 B6 " + Util.BinToHex(nums) + " " + Util.BinToHex(fields) + " ";
                            }
                        }
                        else if (funcName == "SetAnnunciatorBeep")
                        {
                            if ((args != null) && (args.Count() == 3))
                            {
                                byte eventid = 0;
                                try { eventid = (byte)(Convert.ToInt32(Util.CleanInput(args[0]))); }
                                catch { }
                                byte frequencylsb = 0;
                                byte frequencymsb = 0;
                                try
                                {
                                    // Low and high byte of the frequency. Example: 2000 gives 0xD0
                                    // and 0x07.
                                    frequencylsb = (byte)(Convert.ToInt32(Util.CleanInput(args[1])));
                                    frequencymsb = (byte)(Convert.ToInt32(Util.CleanInput(args[1])) >> 8);
                                }
                                catch { }
                                byte durationms = 0;
                                // Only the low byte is kept. Example: 300 is sent as 44.
                                try { durationms = (byte)(Convert.ToInt32(Util.CleanInput(args[2]))); }
                                catch { }

                                hexstr += "FC 05 C8 " + Util.BinToHex(eventid) + " " + Util.BinToHex(frequencylsb) + " " + Util.BinToHex(frequencymsb) +
                                                                 " " + Util.BinToHex(durationms) + " ";
                            }
                        }
                        else if (funcName == "SetBacklightIntensity")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte eventid = 0;
                                try { eventid = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }

                                byte intensity = 0;
                                try { intensity = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1]))); }
                                catch { }

                                hexstr += "FC 03 BB " + Util.BinToHex(eventid) + " " + Util.BinToHex(intensity) + " ";
                            }
                        }
                        else if (funcName == "SetRGBBacklightIntensity")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte index = 0;
                                try
                                {
                                    index = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0])));
                                    // A zero index or zero intensity is raised to 1.
                                    if (index == 0)
                                        index = 0x01;
                                }
                                catch { }
                                byte intensity = 0;
                                try
                                {
                                    intensity = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1])));
                                    if (intensity == 0)
                                        intensity = 0x01;
                                }
                                catch { }

                                hexstr += "FC 03 A4 " + Util.BinToHex(index) + " " + Util.BinToHex(intensity) + " ";
                            }
                        }
                        else if (funcName == "IncrementalIntensity")
                        {
                            if ((args != null) && (args.Count() == 3))
                            {
                                byte backlight = 0;
                                try { backlight = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }

                                byte fadeinout = 0;
                                try { fadeinout = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1]))); }
                                catch { }

                                byte percentage = 0;
                                try { percentage = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[2]))); }
                                catch { }

                                // Three single-byte values; any that fails to parse is sent as 0.
                                hexstr += "FC 04 AD " + Util.BinToHex(backlight) + " " + Util.BinToHex(fadeinout) + " " + Util.BinToHex(percentage) + " ";
                            }
                        }
                        else if (funcName == "sendReflectorMultimedia")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte usagelo = 0;
                                try { usagelo = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                catch { }

                                byte usagehi = 0;
                                try { usagehi = Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[1]))); }
                                catch { }

                                // Low and high usage bytes are given as two separate arguments.
                                hexstr += "FC 03 E1 " + Util.BinToHex(usagelo) + " " + Util.BinToHex(usagehi) + " ";
                            }
                        }
                        // movements here are -128 through 127, sent as byte values
                        else if (funcName == "sendJoystickXY")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte xval = 0;
                                try
                                {
                                    // make byte-ize negative values to allow intuitive GUI entry - -128-127 but really byte values of 0 - 255, conv
                                    int xcharval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    // Adding 256 maps -128..-1 onto 128..255. Example: -1 becomes
                                    // 255. Values below -128 are not rejected: -200 becomes 56.
                                    // Values above 255 fail the byte conversion and send 0.
                                    if (xcharval < 0)
                                        xcharval += 256;
                                    xval = (byte)Convert.ToByte(xcharval);
                                }
                                catch { }

                                // make byte-ize negative values to allow intuitive GUI entry - -128-127 but really byte values of 0 - 255, conv
                                byte yval = 0;
                                try
                                {
                                    int ycharval = Convert.ToInt16(Util.CleanInput(args[1]));
                                    if (ycharval < 0)
                                        ycharval += 256;
                                    yval = (byte)Convert.ToByte(ycharval);
                                }
                                catch { }

                                hexstr += "E9 " + Util.BinToHex(xval) + " " + Util.BinToHex(yval) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickDeltaXY")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte x = 0;
                                byte y = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    x = (byte)Convert.ToByte(charval);
                                    charval = Convert.ToInt16(Util.CleanInput(args[1]));
                                    if (charval < 0)
                                        charval += 256;
                                    y = (byte)Convert.ToByte(charval);
                                }
                                catch { }

                                // Delta moves on both axes share this leading token with the
                                // single-axis variants below.
                                hexstr += "EC " + Util.BinToHex(x) + " " + Util.BinToHex(y) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickDeltaX")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte x = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    x = (byte)Convert.ToByte(charval);
                                }
                                catch { }

                                // X-only delta: Y is sent as 0 in the same token pair.
                                hexstr += "EC " + Util.BinToHex(x) + " " + Util.BinToHex((sbyte)0) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickDeltaY")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte y = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    y = (byte)Convert.ToByte(charval);
                                }
                                catch { }

                                hexstr += "EC " + Util.BinToHex((sbyte)0) + " " + Util.BinToHex(y) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickDeltaZr")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte zr = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    zr = (byte)Convert.ToByte(charval);
                                }
                                catch { }
                                hexstr += "ED " + Util.BinToHex(zr) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickZ")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte z = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    z = (byte)Convert.ToByte(charval);
                                }
                                catch { }
                                hexstr += "EE " + Util.BinToHex(z) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickZr")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte zr = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    zr = (byte)Convert.ToByte(charval);
                                }
                                catch { }
                                hexstr += "EA " + Util.BinToHex(zr) + " ";
                            }
                        }
                        // movement here is -128 through 127
                        else if (funcName == "sendJoystickSlider")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte sl = 0;

                                try
                                {
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval < 0)
                                        charval += 256;
                                    sl = (byte)Convert.ToByte(charval);
                                }
                                catch { }
                                hexstr += "EF " + Util.BinToHex(sl) + " ";
                            }
                        }
                        // position: 0=center (sent as 8), 1-8 in script sent as 0-7
                        else if (funcName == "sendJoystickHat")
                        {
                            if ((args != null) && (args.Count() == 1))
                            {
                                byte hat = 0;

                                try
                                {
                                    // Example: position 3 is sent as 2. Values above 8 shift down
                                    // too, so 9 becomes 8, the same as center.
                                    int charval = Convert.ToInt16(Util.CleanInput(args[0]));
                                    if (charval == 0)
                                        charval = 8;
                                    else
                                        charval--;
                                    hat = (byte)Convert.ToByte(charval);
                                }
                                catch { }
                                hexstr += "EB " + Util.BinToHex(hat) + " ";
                            }
                        }
                        // movement here is position: 0=up, 1=down
                        else if (funcName == "sendJoystickButton")
                        {
                            if ((args != null) && (args.Count() == 2))
                            {
                                byte hat = 0;

                                try
                                {
                                    // State 0 sets the high bit. Example: button 1 gives 128 with
                                    // state 0 and 0 otherwise.
                                    if (Convert.ToInt16(Util.CleanInput(args[1])) == 0)
                                        hat = (byte)Convert.ToByte((Convert.ToInt16(Util.CleanInput(args[0])) - 1) + 128);
                                    else
                                        hat = (byte)Convert.ToByte(Convert.ToInt16(Util.CleanInput(args[0])) - 1);
                                }
                                catch { }
                                hexstr += "E8 " + Util.BinToHex(hat) + " ";
                            }
                        }
                    }
                }
            }

            // Adds a separating space only when needed, then appends this call's tokens.
            if (!HWMacroLine.EndsWith(" "))
                HWMacroLine = HWMacroLine + " ";
            HWMacroLine = HWMacroLine + hexstr;
            // TrimStart with an empty array trims whitespace. Example: "" plus "FD 19 " with
            // Repeat gives "FB FD 19 ".
            HWMacroLine = retstr + HWMacroLine.TrimStart(new char[] { });
        }

        // same as above but for rev IV codes mw3 commands (prefix to command - probably later switch or simplify to only use either
        // c-sharp or psuedo (mw3 vb cmds) commands)
        public static void HWMacroToHexMWII(List<string> codeLines, string macroDesc, ref string HWMacroLine, int start, int stop, XKDevice xkd)
        {
            // Converts an older, smaller command set. Each call is also filtered by macroDesc,
            // there is no Repeat handling, and the result is not trimmed.
            string codeLine;
            string hexstr = "";
            string pattern = @"HW.([A-Za-z0-9_]+)(\((.+)\))?";

            if (start == -1)
                start = 0;
            if (stop == -1)
                stop = codeLines.Count();

            for (int i = start; i < stop; i++)
            {
                string funcName = null;    // for HW. macros
                string argText = null;    // for rs232 macro
                List<string> args = null;

                codeLine = codeLines[i];

                Match m = Regex.Match(codeLine, pattern);
                if (m.Success)
                {
                    if (m.Groups.Count >= 2)
                        funcName = m.Groups[1].Value;
                    if (m.Groups.Count >= 4)
                    {
                        argText = m.Groups[3].Value;
                        if (!string.IsNullOrEmpty(argText))
                            args = new List<string>(Regex.Split(argText, @","));
                    }
                }

                if (!string.IsNullOrEmpty(funcName))
                {
                    // A call counts when macroDesc is empty, when it is on the first line, or when
                    // the line above contains macroDesc. Example: with macroDesc "Macro 3",
                    // HW.insertDelay(600) directly under a "' Macro 3" line is converted.
                    if ((string.IsNullOrEmpty(macroDesc)) || (i - 1 < 0) || (codeLines[i - 1].Contains(macroDesc)))
                    {
                        // not including any lines that have comparison - <, > operator in it - i.e. if statements
                        if (!codeLine.Contains(@"<"))
                        {
                            if ((funcName == "sendMouseClick"))
                            {
                                if ((args != null) && (args.Count() == 2))
                                {
                                    if (args[0] == "\"Left\"")
                                    {
                                        // Any release emits "F5 F0", whichever button was named;
                                        // "Button" presses like Left.
                                        if (args[1].Trim() == "true")
                                            hexstr += "F5 F1 ";
                                        else if (args[1].Trim() == "false")
                                            hexstr += "F5 F0 ";
                                    }
                                    else if (args[0] == "\"Right\"")
                                    {
                                        if (args[1].Trim() == "true")
                                            hexstr += "F5 F2 ";
                                        else if (args[1].Trim() == "false")
                                            hexstr += "F5 F0 ";
                                    }
                                    else if (args[0] == "\"Middle\"")
                                    {
                                        if (args[1].Trim() == "true")
                                            hexstr += "F5 F4 ";
                                        else if (args[1].Trim() == "false")
                                            hexstr += "F5 F0 ";
                                    }
                                    else if (args[0] == "\"Button\"")
                                    {
                                        if (args[1].Trim() == "true")
                                            hexstr += "F5 F1 ";
                                        else if (args[1].Trim() == "false")
                                            hexstr += "F5 F0 ";
                                    }
                                }
                            }
                            else if (funcName == "MouseMoveRelative")
                            {
                                if ((args != null) && (args.Count() == 2))
                                {
                                    byte x = 0;
                                    byte y = 0;
                                    try
                                    {
                                        x = (byte)Convert.ToSByte(Convert.ToInt16(Util.CleanInput(args[0])));
                                        y = (byte)Convert.ToSByte(Convert.ToInt16(Util.CleanInput(args[1])));
                                    }
                                    catch { }

                                    // Only one axis per call: y 0 sends the X move, otherwise x 0
                                    // sends the Y move, and when both are non-zero nothing is
                                    // sent.
                                    if (y == 0)
                                        hexstr += "F1 " + Util.BinToHex(x) + " ";
                                    else if (x == 0)
                                        hexstr += "F0 " + Util.BinToHex(y) + " ";
                                }
                            }
                            else if (funcName == "sendMouseWheel")
                            {
                                if ((args != null) && (args.Count() == 1))
                                {
                                    byte z = 0;
                                    try { z = (byte)Convert.ToSByte(Convert.ToInt16(Util.CleanInput(args[0]))); }
                                    catch { }
                                    hexstr += "F2 " + Util.BinToHex(z) + " ";
                                }

                            }
                            else if (funcName == "insertDelay")
                            {
                                if ((args != null) && (args.Count() == 1))
                                {
                                    int val = 0;
                                    int units = 0;
                                    try
                                    {
                                        // 500 ms units, one "E9" each, and any positive delay
                                        // under 500 counts as one unit. Example: 1600 gives three
                                        // tokens, 200 gives one and 0 gives none.
                                        val = Convert.ToInt16(Util.CleanInput(args[0]));
                                        units = val / 500;
                                        if ((units == 0) && (val > 0))
                                            units = 1;
                                    }
                                    catch { }
                                    string outstr = "";
                                    for (int j = 0; j < units; j++)
                                        outstr = outstr + "E9 ";
                                    outstr = outstr.Trim();
                                    hexstr += outstr + " ";
                                }
                            }
                            else if (funcName == "LayerToggle")
                            {
                                // One fixed token; arguments are ignored.
                                hexstr += "EA ";
                            }
                            else if (funcName == "RawHWMacro")
                            {
                                // Same pass-through as in HWMacroToHex.
                                string hexstr2 = Util.CleanInput(args[0]);
                                hexstr += hexstr2.Trim() + " ";
                            }
                        }
                    }
                }
            }

            // Adds a separating space, then appends; nothing is trimmed.
            if (!HWMacroLine.EndsWith(" "))
                HWMacroLine = HWMacroLine + " ";
            HWMacroLine = HWMacroLine + hexstr;
        }

        //==============================================
        // Determines whether at least 1 whole key macro is used anywhere as a script or software macro in the xkbutton parameter
        //
        // lets any software or hardware mode macro prevent goto software btn or hardware script btn actions

        public static bool ContainsWholeKeyMacro(XKButton xkb)
        {
            // Searches the software macros, then the hardware script macros, and returns at the
            // first element whose scriplet is whole-key. Null macro lists are skipped.
            if (xkb.MacroSW != null)
            {
                foreach (Macro mL in xkb.MacroSW)
                {
                    foreach (MacroElement me in mL.MacroElements)
                    {
                        if (me.Scriplet != null)
                            if (me.Scriplet.wholekey)
                                return true;
                    }
                }
            }
            if (xkb.MacroHW_scr != null)
            {
                foreach (Macro mL in xkb.MacroHW_scr)
                {
                    foreach (MacroElement me in mL.MacroElements)
                    {
                        if (me.Scriplet != null)
                            if (me.Scriplet.wholekey)
                                return true;
                    }
                }
            }
            return false;
        }

        //==============================================
        // checks a datagrid cell to see if the current datagrid row has a macroelement defined
        public static bool GridRowHasMacro(DataGridViewCell dc)
        {
            // Whatever cell is passed, the macro is read from column 1 of its row; that cell's Tag
            // must hold a MacroElement.
            if (dc == null)
                return false;

            DataGridViewRow row = dc.OwningRow;

            // Any other Tag type counts as no macro.
            if ((row.Cells[1].Tag != null) && (row.Cells[1].Tag is MacroElement))
                return true;

            return false;
        }

        // same as above but if the row has a macro, dc is set to the row's macro cell
        public static bool GridRowHasMacro(ref DataGridViewCell dc)
        {
            // Like the overload above, but on success dc is redirected to the row's macro cell so
            // the caller works on that cell.
            if (dc == null)
                return false;

            DataGridViewRow row = dc.OwningRow;

            if ((row.Cells[1].Tag != null) && (row.Cells[1].Tag is MacroElement))
            {
                // The reassignment only happens when a different cell was passed in.
                if (dc != row.Cells[1])
                    dc = row.Cells[1];
                return true;
            }
            return false;
        }

        //==============================================
        // checks a datagrid cell to see if it has a keycapture macroelement defined
        public static bool GridCellHasKeyMacro(DataGridViewCell dc)
        {
            // || binds looser than |, so a null dc returns false before Tag is read. The single |
            // evaluates the type test even when Tag is null; an is-test on null yields false, so
            // the result is false there.
            if ((dc == null) || (dc.Tag == null) | !(dc.Tag is MacroElement))
                return false;

            return ((MacroElement)dc.Tag).isKeycaptureMacro;
        }

        //==============================================
        // checks a datagrid cell to see if it has a shortcut macroelement defined
        public static bool GridCellHasShortCutMacro(DataGridViewCell dc)
        {
            // Same guard as GridCellHasKeyMacro. The flag read here is the one CompareMacros uses
            // to decide whether WebBrowser is compared.
            if ((dc == null) || (dc.Tag == null) | !(dc.Tag is MacroElement))
                return false;

            return ((MacroElement)dc.Tag).isShortcutMacro;
        }

        //==============================================
        // checks a datagrid cell to see if it has a text/application macroelement defined
        public static bool GridCellHasTextMacro(DataGridViewCell dc)
        {
            // Same guard; returns the element's text flag.
            if ((dc == null) || (dc.Tag == null) | !(dc.Tag is MacroElement))
                return false;


            return ((MacroElement)dc.Tag).isTextMacro;
        }

        //==============================================
        // checks a datagrid cell to see if it has a func script macroelement defined
        public static bool GridCellHasFuncMacro(DataGridViewCell dc)
        {
            // Same guard; returns the element's function flag.
            if ((dc == null) || (dc.Tag == null) | !(dc.Tag is MacroElement))
                return false;

            return ((MacroElement)dc.Tag).isFunctionMacro;
        }
    }
}
