/*
 * Loads the sample keypad configuration and checks the report tables read from it. It also checks
 * that raw input reports are classified the same way whether the rules come straight from the
 * device or from the table that GetInputReportsFromConfig builds. LoadSample is shared with
 * EncodingTests, which needs the output reports.
 */
using System.Collections.Generic;
using System.IO;
using MWLib;
using MWLib.XML;
using Xunit;

namespace Tests
{
    // Reading a device configuration into report tables and classifying input reports.
    public class DeviceConfigTests
    {
        public static Device LoadSample()
        {
            // Reads the file again on each call, so no test sees changes another test made to the
            // device.
            return ObjectXMLSerializer<Device>.Load(Path.Combine(MW.DEVDIRPATH, "SampleKeypad", "SampleKeypad.xml"));
        }

        [Fact]
        public void ConfigFillsReportTablesKeyedByClassName()
        {
            Device device = LoadSample();

            var outputs = new SortedList<string, OutputBytes>();
            MW.GetOutputReportsFromConfig(device, ref outputs);
            Assert.Equal(32, outputs.Count);
            Assert.Equal(new[] { 10000, 10001, 10002 }, outputs["SetBacklightRGB"].ControlBytes.ConvertAll(c => c.Cid));
            Assert.Equal(179, outputs["SetLed"].CommandBytes[0].Value);

            var inputs = new SortedList<string, SortedList<byte, string>>();
            MW.GetInputReportsFromConfig(device, ref inputs);
            // SortedList returns its keys in order, so this checks the sorted names, not their
            // order in the configuration.
            Assert.Equal(new[] { "Acknowledgement", "Descriptor", "DeviceState", "DumpEeprom", "GeneralData" }, inputs.Keys);
            // Each input report maps a byte position to a rule, and here byte 2 of GeneralData
            // must satisfy "< 3".
            Assert.Equal("< 3", inputs["GeneralData"][2]);

            var descriptors = new List<DescriptorInfo>();
            MW.GetDescriptorDataFromConfig(device, ref descriptors);
            // Descriptors go into a plain list, so they keep the configuration's order.
            Assert.Equal(new[] { "Keyboard", "Joystick" }, descriptors.ConvertAll(d => d.Name));
        }

        [Theory]
        [InlineData(new byte[] { 0, 0, 2 }, InputReport.GeneralData)]   // "< 3" holds and byte 1 is 0
        [InlineData(new byte[] { 0, 0, 5 }, InputReport.None)]          // no report accepts 5
        [InlineData(new byte[] { 0, 1, 2 }, InputReport.None)]          // conditional holds, constant fails
        [InlineData(new byte[] { 0, 0, 4 }, InputReport.DeviceState)]   // either value of "3|4"
        [InlineData(new byte[] { 0, 0, 214 }, InputReport.Descriptor)]
        [InlineData(new byte[] { 0, 0, 220 }, InputReport.Acknowledgement)]
        public void RawReportIsClassifiedByTheConfigRules(byte[] data, InputReport expected)
        {
            Device device = LoadSample();
            // The overload that reads the device's rules and the one that uses the prebuilt table
            // must agree on every case.
            Assert.Equal(expected, MW.GetInputReportType(device, data));

            var inputs = new SortedList<string, SortedList<byte, string>>();
            MW.GetInputReportsFromConfig(device, ref inputs);
            Assert.Equal(expected, MW.GetInputReportType(inputs, data));
        }
    }
}
