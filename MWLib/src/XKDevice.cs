using System.Collections.Generic;
using System.IO;

namespace MWLib
{
    /// <summary>
    /// A device as the application holds it at run time: its identity, its script file and the
    /// controls read from its configuration. DevID is -1 while the device is disconnected.
    /// </summary>
    public class XKDevice
    {
        /// <summary>
        /// Created once and exposed without a setter, so XKControl and OutputType are never null
        /// and every caller shares the same instance.
        /// </summary>
        private XKControl xkControl = new XKControl();
        private OutputType outputType = new OutputType();

        public string DeviceName { get; set; }
        public int PID { get; set; }
        public int UID { get; set; }
        public int DevID { get; set; }
        public bool Online { get; set; }

        public string ScriptPath { get; set; }
        public string ScriptSource { get; set; }
        /// <summary>
        /// Held open by MW.LockScriptFile so no other writer can change the script.
        /// </summary>
        public FileStream FileStream { get; set; }
        public bool MidiMacro { get; set; }
        public int RotationDegree { get; set; }

        public XKControl XKControl
        {
            get { return xkControl; }
        }

        public OutputType OutputType
        {
            get { return outputType; }
        }
    }

    public class XKControl
    {
        /// <summary>
        /// These lists are never replaced; callers fill and clear them in place through the
        /// getters.
        /// </summary>
        private List<XKButton> xkbutton = new List<XKButton>();
        private List<XKAnalog> xkanalog = new List<XKAnalog>();
        private List<XKString> xkstring = new List<XKString>();
        private List<XKBacklight> xkbacklight = new List<XKBacklight>();

        public List<XKButton> XKbutton { get { return xkbutton; } }
        public List<XKAnalog> XKanalog { get { return xkanalog; } }
        public List<XKString> XKString { get { return xkstring; } }
        public List<XKBacklight> XKbacklight { get { return xkbacklight; } }
    }

    /// <summary>
    /// The device's output reports, keyed by report name (see MW.GetOutputReportsFromConfig).
    /// </summary>
    public class OutputType
    {
        /// <summary>
        /// Keys stay sorted by the default string comparer; adding a report name that is already
        /// present throws ArgumentException.
        /// </summary>
        private SortedList<string, OutputBytes> outputReport = new SortedList<string, OutputBytes>();

        public SortedList<string, OutputBytes> OutputReport
        {
            get { return outputReport; }
        }
    }

    public class XKButton
    {
        public int CID { get; set; }
        public string Name { get; set; }
        public int ScanCode { get; set; }
        public bool ProgWndOpen { get; set; }
        public bool Selected { get; set; }
        public bool Restricted { get; set; }
        public bool Blocked { get; set; }
        public string MultiKey { get; set; }
        /// <summary>
        /// Both macro lists start out null and stay so until assigned.
        /// </summary>
        public List<Macro> MacroSW { get; set; }
        public List<Macro> MacroHW_scr { get; set; }
    }

    public class XKAnalog
    {
        public int CID { get; set; }
        public string Name { get; set; }
    }

    public class XKString
    {
        public int CID { get; set; }
        public string Name { get; set; }
    }

    public class XKBacklight
    {
        public int CID { get; set; }
        /// <summary>
        /// A byte, so the value is limited to 0 through 255.
        /// </summary>
        public byte Val { get; set; }
    }

    public class OutputBytes
    {
        private List<OutputCommandBytes> commandBytes;
        private List<OutputControlBytes> controlBytes;

        /// <summary>
        /// Keeps the given lists themselves, not copies, so later changes to them show through
        /// CommandBytes and ControlBytes; a null argument stays null.
        /// </summary>
        public OutputBytes(List<OutputCommandBytes> commandBytes, List<OutputControlBytes> controlBytes)
        {
            this.commandBytes = commandBytes;
            this.controlBytes = controlBytes;
        }

        public List<OutputCommandBytes> CommandBytes { get { return commandBytes; } }
        public List<OutputControlBytes> ControlBytes { get { return controlBytes; } }
    }

    public class OutputCommandBytes
    {
        /// <summary>
        /// Every property has a private setter, so an instance cannot change after construction;
        /// the same holds for OutputControlBytes.
        /// </summary>
        public OutputCommandBytes(byte Byte, byte Value, string Name)
        {
            this.Byte = Byte;
            this.Value = Value;
            this.Name = Name;
        }

        public byte Byte { get; private set; }
        public byte Value { get; private set; }
        public string Name { get; private set; }
    }

    public class OutputControlBytes
    {
        public OutputControlBytes(byte Byte, byte Bit, byte Value, string Name, int Cid)
        {
            this.Byte = Byte;
            this.Bit = Bit;
            this.Value = Value;
            this.Name = Name;
            this.Cid = Cid;
        }

        public byte Byte { get; private set; }
        public byte Bit { get; private set; }
        public byte Value { get; private set; }
        public string Name { get; private set; }
        public int Cid { get; private set; }
    }

    /// <summary>
    /// Unlike the output byte classes, all three properties here are publicly settable.
    /// </summary>
    public class DescriptorInfo
    {
        public byte Bit { get; set; }
        public byte Byte { get; set; }
        public string Name { get; set; }
    }
}
