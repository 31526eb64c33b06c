using System.Collections.Generic;
using System.Xml.Serialization;

namespace MWLib
{
    /// <summary>
    /// A device configuration file (Devices\&lt;device&gt;\&lt;device&gt;.xml) as read by
    /// ObjectXMLSerializer&lt;Device&gt;. Each report is its own class, named like its member,
    /// because MW keys the reports by class name. Reports and lists absent from the file stay
    /// empty.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// XmlSerializer maps these public fields to child elements of the same name, so renaming a
        /// field changes which XML element is read.
        /// </summary>
        public DeviceOutput output = new DeviceOutput();
        public DeviceInput input = new DeviceInput();
    }

    public class DeviceOutput
    {
        /// <summary>
        /// Each field is read by name in GetOutputReportsFromConfig. A new report needs a field
        /// here, a class below and its own block there, or it never reaches OutputReports.
        /// </summary>
        public SetLed SetLed = new SetLed();
        public IndexLed1 IndexLed1 = new IndexLed1();
        public IndexLed2 IndexLed2 = new IndexLed2();
        public IndexLed3 IndexLed3 = new IndexLed3();
        public IndexLed4 IndexLed4 = new IndexLed4();
        public SetFreq SetFreq = new SetFreq();
        public SetUID SetUID = new SetUID();
        public SetTimeStamp SetTimeStamp = new SetTimeStamp();
        public SetMode SetMode = new SetMode();
        public SendDescriptor SendDescriptor = new SendDescriptor();
        public GetDeviceState GetDeviceState = new GetDeviceState();
        public SetBacklight SetBacklight = new SetBacklight();
        public SetBacklightP3 SetBacklightP3 = new SetBacklightP3();
        public SetBacklightRGB SetBacklightRGB = new SetBacklightRGB();
        public SetBacklightIntensity SetBacklightIntensity = new SetBacklightIntensity();
        public IncrementalIntensity IncrementalIntensity = new IncrementalIntensity();
        public ToggleBacklight ToggleBacklight = new ToggleBacklight();
        public EnableScrLk EnableScrLk = new EnableScrLk();
        public BacklightRows BacklightRows = new BacklightRows();
        public SaveBLState SaveBLState = new SaveBLState();
        public ClearLCD ClearLCD = new ClearLCD();
        public ShowPreSavedMessage ShowPreSavedMessage = new ShowPreSavedMessage();
        public WriteLCD WriteLCD = new WriteLCD();
        public EnableDisableReader EnableDisableReader = new EnableDisableReader();
        public ControlBeep ControlBeep = new ControlBeep();
        public BlinkDisplay BlinkDisplay = new BlinkDisplay();
        public InitializeDevice InitializeDevice = new InitializeDevice();
        public SendKB SendKB = new SendKB();
        public SendJoy SendJoy = new SendJoy();
        public SuppressParse SuppressParse = new SuppressParse();
        public SetReportRate SetReportRate = new SetReportRate();
        public SetDigOutput SetDigOutput = new SetDigOutput();
    }

    /// <summary>
    /// GetOutputReportsFromConfig copies Byte, Value and Name from each command byte, and also Bit
    /// and Cid from each control byte, into OutputBytes.
    /// </summary>
    public class OutputReportConfig
    {
        public List<CommandByte> CommandBytes = new List<CommandByte>();
        public List<ControlByte> ControlBytes = new List<ControlByte>();
    }

    /// <summary>
    /// These empty subclasses exist only to give each report its own type name, because
    /// GetType().Name becomes the key in OutputReports.
    /// </summary>
    public class SetLed : OutputReportConfig { }
    public class IndexLed1 : OutputReportConfig { }
    public class IndexLed2 : OutputReportConfig { }
    public class IndexLed3 : OutputReportConfig { }
    public class IndexLed4 : OutputReportConfig { }
    public class SetFreq : OutputReportConfig { }
    public class SetUID : OutputReportConfig { }
    public class SetTimeStamp : OutputReportConfig { }
    public class SetMode : OutputReportConfig { }
    public class SendDescriptor : OutputReportConfig { }
    public class GetDeviceState : OutputReportConfig { }
    public class SetBacklight : OutputReportConfig { }
    public class SetBacklightP3 : OutputReportConfig { }
    public class SetBacklightRGB : OutputReportConfig { }
    public class SetBacklightIntensity : OutputReportConfig { }
    public class IncrementalIntensity : OutputReportConfig { }
    public class ToggleBacklight : OutputReportConfig { }
    public class EnableScrLk : OutputReportConfig { }
    public class BacklightRows : OutputReportConfig { }
    public class SaveBLState : OutputReportConfig { }
    public class ClearLCD : OutputReportConfig { }
    public class ShowPreSavedMessage : OutputReportConfig { }
    public class WriteLCD : OutputReportConfig { }
    public class EnableDisableReader : OutputReportConfig { }
    public class ControlBeep : OutputReportConfig { }
    public class BlinkDisplay : OutputReportConfig { }
    public class InitializeDevice : OutputReportConfig { }
    public class SendKB : OutputReportConfig { }
    public class SendJoy : OutputReportConfig { }
    public class SuppressParse : OutputReportConfig { }
    public class SetReportRate : OutputReportConfig { }
    public class SetDigOutput : OutputReportConfig { }

    /// <summary>
    /// These field names are lower camel case, unlike DeviceOutput, so the XML elements must use
    /// these spellings. The report key still comes from the class name, not the field.
    /// </summary>
    public class DeviceInput
    {
        public GeneralData generalData = new GeneralData();
        public DeviceState deviceState = new DeviceState();
        public Descriptor descriptor = new Descriptor();
        public DumpEeprom dumpEeprom = new DumpEeprom();
        public Acknowledgement acknowledgement = new Acknowledgement();
    }

    /// <summary>
    /// The data bytes that identify an input report: a constant, "a|b" for either value, or a
    /// conditional such as "&lt; 10".
    /// </summary>
    public class InputReportConfig
    {
        /// <summary>
        /// Each entry pairs a byte index with a matching rule. An index may appear only once per
        /// report, or GetInputReportsFromConfig throws.
        /// </summary>
        public List<DataTypeByte> datatypebytes = new List<DataTypeByte>();
    }

    public class GeneralData : InputReportConfig
    {
        public List<Button> buttons = new List<Button>();
        public List<Analog> analogs = new List<Analog>();
        public List<StringDataByte> stringDataBytes = new List<StringDataByte>();
    }

    public class DeviceState : InputReportConfig { }

    public class Descriptor : InputReportConfig
    {
        /// <summary>
        /// GetDescriptorDataFromConfig copies Byte, Bit and Name from these entries unchanged.
        /// </summary>
        public List<DescriptorData> DescriptorByte = new List<DescriptorData>();
    }

    public class DumpEeprom : InputReportConfig { }

    public class Acknowledgement : InputReportConfig { }

    public class CommandByte
    {
        /// <summary>
        /// These are read from XML attributes, so a Byte or Value outside 0-255 makes
        /// deserialization throw.
        /// </summary>
        [XmlAttribute] public byte Byte;
        [XmlAttribute] public byte Value;
        [XmlAttribute] public string Name;
    }

    public class ControlByte
    {
        [XmlAttribute] public byte Byte;
        [XmlAttribute] public byte Bit;
        [XmlAttribute] public byte Value;
        [XmlAttribute] public string Name;
        /// <summary>
        /// Cid ties a control byte to a control. SetSingleRGBBacklightLED matches it against a
        /// backlight CID such as 10005.
        /// </summary>
        [XmlAttribute] public int Cid;
    }

    public class DataTypeByte
    {
        [XmlAttribute] public byte Byte;
        /// <summary>
        /// Value is a string because it may hold a constant, an "a|b" pair or a conditional; a
        /// constant must parse as a byte.
        /// </summary>
        [XmlAttribute] public string Value;
    }

    public class DescriptorData
    {
        [XmlAttribute] public byte Byte;
        [XmlAttribute] public byte Bit;
        [XmlAttribute] public string Name;
    }

    public class Button
    {
        /// <summary>
        /// The attribute is spelled cid here but CID in Analog and StringDataByte, and XML
        /// attribute names are case-sensitive, so each file must use the matching spelling.
        /// </summary>
        [XmlAttribute] public int cid;
        [XmlAttribute] public string Name;
    }

    public class Analog
    {
        [XmlAttribute] public int CID;
        [XmlAttribute] public string Name;
    }

    public class StringDataByte
    {
        [XmlAttribute] public int CID;
        [XmlAttribute] public string Name;
    }
}
