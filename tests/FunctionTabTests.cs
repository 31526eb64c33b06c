/*
 * Each test adds functions through the Function tab's menu, then reads the new element and the
 * tab's controls. This checks names, defaults and limits, and how edits and pastes reach the
 * element. The novice and advanced modes use different function names and delay limits for the
 * same menu entries.
 */
using System.Linq;
using System.Windows.Forms;
using MWLib;
using Xunit;

namespace Tests
{
    // The Function tab lists the Macros scriplets, adds one and edits its parameters.
    public class FunctionTabTests
    {
        /// <summary>
        /// Opens the menu and clicks the entry with that text; Single throws unless exactly one
        /// entry has it. The new element is appended, so it is the last one in Mac_press.
        /// </summary>
        private static MacroElement AddFunction(Dialog d, string name)
        {
            d.ShowTab("tabPageFunction");
            d.Click("buttonFunctions_Click");
            ToolStripItemCollection items = d.Get<ContextMenuStrip>("functionMenu").Items;
            items.Cast<ToolStripItem>().Single(i => i.Text == name).PerformClick();
            Dialog.Pump();
            return d.Form.Mac_press.MacroElements.Last();
        }

        [Fact]
        public void FunctionIsAddedAndItsParametersEdited()
        {
            using (Dialog d = new Dialog(null, null))
            {
                MacroElement delay = AddFunction(d, "Delay");
                // The menu lists exactly these two entries, in this order.
                Assert.Equal(new[] { "Delay", "Mouse Absolute" }, d.Get<ContextMenuStrip>("functionMenu").Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.True(delay.isFunctionMacro);
                // A new delay starts at 500.
                Assert.Equal("Delay[500]", delay.Description);
                Assert.Equal("Delay", d.Get<GroupBox>("groupBoxFunction").Text);
                Assert.Equal("Delay", d.Get<Label>("lbltitle1").Text);
                Assert.Equal("ms", d.Get<Label>("labelUnit1").Text);
                NumericUpDown spin = d.Get<NumericUpDown>("numericUpDown1");
                Assert.True(spin.Visible);
                Assert.Equal(5000, spin.Maximum);

                // Changing the spinner rewrites the parameter as text, and the description and row
                // with it.
                spin.Value = 750;
                Assert.Equal("Delay[750]", delay.Description);
                Assert.Equal("750", delay.Functions[0].FuncParams[0].ParamVal);
                Assert.Equal(new[] { "Delay[750]" }, d.Rows(d.Press));

                MacroElement mouse = AddFunction(d, "Mouse Absolute");
                Assert.Equal("MouseMoveAbsolute", mouse.Functions.Single().FuncName);
                Assert.True(d.Get<System.Windows.Forms.Button>("btnPaste").Visible);
                Clipboard.SetText("MW3 Mouse: 120, 45");
                // Clipboard text in the form "MW3 Mouse: 120, 45" supplies the coordinates.
                d.Click("btnPaste_Click");
                Assert.Equal("Mouse Absolute[120, 45]", mouse.Description);

                Clipboard.SetText("x = 1, y = 2");
                // Text in any other form is refused with a box captioned with the function's name,
                // and the element keeps its old coordinates.
                string box = Dialog.CloseMessageBoxes(() => d.Click("btnPaste_Click"));
                Assert.Equal("Mouse Absolute", box);
                Assert.Equal("Mouse Absolute[120, 45]", mouse.Description);

                // Selecting the delay row shows its stored value again.
                d.Select(d.Press, 0);
                Assert.Equal("Delay", d.Get<GroupBox>("groupBoxFunction").Text);
                Assert.Equal(750, d.Get<NumericUpDown>("numericUpDown1").Value);
                // Delay has one parameter, so the second spinner stays hidden.
                Assert.False(d.Get<NumericUpDown>("numericUpDown2").Visible);
            }
        }

        [Fact]
        public void AdvancedModesUseTheHardwareMethods()
        {
            using (Dialog d = new Dialog(null, null, GUIMode.Advanced))
            {
                MacroElement mouse = AddFunction(d, "Mouse Absolute");
                // Advanced mode picks the HW variant of the same function.
                Assert.Equal("MouseMoveAbsoluteHW", mouse.Functions.Single().FuncName);
                AddFunction(d, "Delay");
                // The advanced delay limit is 2550, against 5000 in novice mode.
                Assert.Equal(2550, d.Get<NumericUpDown>("numericUpDown1").Maximum);
                // The recorded delays are built from the same scriplet.
                Assert.Equal("insertDelay", d.Get<MacroElement>("MLTimeDelay").Functions.Single().FuncName);
            }
        }
    }
}
