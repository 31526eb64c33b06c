/*
 * Drives the macro dialog through the Dialog test helper: btnRecord_Click toggles recording,
 * simulated keys are fed in, and the tests check the Keys element's Text, its ScanCodes pairs and
 * the grid rows. Text and ScanCodes stay in step, with one [code, direction] pair for each token
 * such as a↓ or <Enter>↑, and editing the text in the grid cell removes or replaces the matching
 * pairs. The on-screen keyboard and additional-input tests run through real child forms, so they
 * pump messages before checking results.
 */
using System.Linq;
using System.Windows.Forms;
using MWLib;
using Xunit;
using K = System.Windows.Forms.Keys;

namespace Tests
{
    // Recording key strokes through the keyboard hook, the on-screen keyboard and the
    // additional-input window; editing the recorded tokens.
    public class RecordingTests
    {
        /// <summary>
        /// Renders each pair as its code plus "d" when the second value is 1 and "u" otherwise, for
        /// example "30d 30u".
        /// </summary>
        private static string Codes(MacroElement me)
        {
            return string.Join(" ", me.ScanCodes.Select(sc => sc[0] + (sc[1] == 1 ? "d" : "u")));
        }

        [Fact]
        public void RecordedKeysBecomeOneKeysElement()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                d.Click("btnRecord_Click");
                // Keys toggles each key: its first occurrence is a press and the next a release,
                // which is how ShiftKey wraps b and how ten keys give ten tokens.
                d.Keys(K.A, K.A, K.ShiftKey, K.B, K.B, K.ShiftKey, K.Return, K.Return, K.Up, K.Up);
                d.Click("btnRecord_Click");

                MacroElement me = d.Form.Mac_press.MacroElements.Single();
                // Left and right modifiers are told apart and named keys are written in angle
                // brackets; the whole recording stays one element and one grid row.
                Assert.Equal("a↓a↑<LShift>↓b↓b↑<LShift>↑<Enter>↓<Enter>↑<Up>↓<Up>↑", me.Text);
                Assert.Equal("30d 30u 42d 48d 48u 42u 28d 28u 328d 328u", Codes(me));
                Assert.Equal(new[] { "Keys[" + me.Text + "]" }, d.Rows(d.Press));
                // Once recording stops, the dialog's gkh field is null.
                Assert.Null(d.Get<object>("gkh"));

                string hex = "";
                // The result is a space-separated hex string with a trailing space, built into the
                // ref string that starts out empty.
                MW.BuildMacroHex(me, ref hex);
                Assert.Equal("04 FE 04 E1 05 FE 05 FE E1 28 FE 28 52 FE 52 ", hex);

                // A second recording after the pause goes on in the same element.
                d.Click("btnRecord_Click");
                d.Keys(K.C, K.C);
                d.Click("btnRecord_Click");
                // The strokes from the second recording are appended after <Up>↑ in the same
                // element instead of starting a new one.
                Assert.EndsWith("<Up>↑c↓c↑", d.Form.Mac_press.MacroElements.Single().Text);
            }
        }

        [Fact]
        public void RecordedStrokesFollowTheHooksScanCodes()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                d.Click("btnRecord_Click");
                // Right-hand and navigation keys get their own codes and tokens: <Home> (327) and
                // <#7> (71) differ, as do <RCtrl> and <RAlt>, and Divide becomes <#/>.
                d.Keys(K.RControlKey, K.RControlKey, K.Divide, K.Divide, K.NumPad7, K.NumPad7, K.Home, K.Home, K.RMenu, K.RMenu);
                d.Click("btnRecord_Click");
                MacroElement me = d.Form.Mac_press.MacroElements.Single();
                Assert.Equal("285d 285u 309d 309u 71d 71u 327d 327u 312d 312u", Codes(me));
                Assert.Equal("<RCtrl>↓<RCtrl>↑<#/>↓<#/>↑<#7>↓<#7>↑<Home>↓<Home>↑<RAlt>↓<RAlt>↑", me.Text);
            }
        }

        [Fact]
        public void PausedKeysAreEditedTokenByToken()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                d.Click("btnRecord_Click");
                d.Keys(K.A, K.A, K.Return, K.Return, K.B, K.B);

                // While recording, a stroke replaces the selected tokens.
                TextBox tb = (TextBox)d.Press.EditingControl;
                // Recording is still on, and Select(2, 2) covers the a↑ token, so pressing c puts
                // c↓ and code 46d in its place.
                tb.Select(2, 2);
                d.SendKey(K.C, true);
                MacroElement me = d.Form.Mac_press.MacroElements.Single();
                Assert.Equal("a↓c↓<Enter>↓<Enter>↑b↓b↑", me.Text);
                Assert.Equal("30d 46d 28d 28u 48d 48u", Codes(me));
                // Stops recording, so that keys pressed in the cell editor act as edits.
                d.Click("btnRecord_Click");

                // A double-click on column 1, row 0 opens the cell editor with the element's text.
                d.Call("dataGridView_CellMouseDoubleClick", d.Press, new DataGridViewCellMouseEventArgs(1, 0, 5, 5, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0)));
                tb = (TextBox)d.Press.EditingControl;
                Assert.Equal(me.Text, tb.Text);
                tb.SelectionStart = tb.Text.Length;
                // Backspace at the end removes the whole last token b↑ together with its 48u pair,
                // not only one character.
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Back));
                Assert.Equal("a↓c↓<Enter>↓<Enter>↑b↓", me.Text);
                // Left moves by whole tokens: from the end at 22 it steps past b↓ to 20, then past
                // <Enter>↑ to 12.
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Left));
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Left));
                Assert.Equal(12, tb.SelectionStart);
                // Backspace at 12 removes <Enter>↓, the token before the caret, along with 28d,
                // and the description is rebuilt from the new text.
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Back));
                Assert.Equal("a↓c↓<Enter>↑b↓", me.Text);
                Assert.Equal("30d 46d 28u 48d", Codes(me));
                Assert.Equal("Keys[a↓c↓<Enter>↑b↓]", me.Description);

                // The selection 0..3 spans a↓c↓, so Delete removes both tokens and the codes 30d
                // and 46d.
                tb.Select(0, 4);
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Delete));
                Assert.Equal("<Enter>↑b↓", me.Text);
                Assert.Equal("28u 48d", Codes(me));
                // From 0, Right steps over <Enter>↑ to 8.
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Right));
                Assert.Equal(8, tb.SelectionStart);

                // A caret inside the first token, and selections holding no separator or starting
                // at 0, are edited too.
                tb.SelectionStart = 1;
                // From position 1, inside <Enter>, Left goes back to 0, the start of the token.
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Left));
                Assert.Equal(0, tb.SelectionStart);
                // Select(8, 1) covers only the b, which has no arrow, so Delete removes just that
                // character; the next check still finds both codes.
                tb.Select(8, 1);
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Delete));
                Assert.Equal("<Enter>↑↓", me.Text);
                // Select(1, 5) covers "Enter" inside the brackets; Backspace removes only those
                // characters and keeps both codes.
                tb.Select(1, 5);
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Back));
                Assert.Equal("<>↑↓", me.Text);
                Assert.Equal("28u 48d", Codes(me));
                // Select(0, 3) covers the whole first token "<>↑", so its 28u pair goes and only
                // 48d remains.
                tb.Select(0, 3);
                d.Call("dgw_keyDown", tb, new KeyEventArgs(K.Back));
                Assert.Equal("↓", me.Text);
                Assert.Equal("48d", Codes(me));
            }
        }

        [Fact]
        public void MakeBreakMovesTrailingUpstrokesToTheRelease()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                d.Get<CheckBox>("checkBoxMakeBreak").Checked = true;
                d.Click("btnRecord_Click");
                // Keys ends with B still down; the two releases are sent separately so that they
                // are the last strokes recorded.
                d.Keys(K.A, K.A, K.ShiftKey, K.B);
                d.SendKey(K.B, false);
                d.SendKey(K.ShiftKey, false);
                d.Click("btnRecord_Click");

                // With make/break on, the press keeps everything up to the last down stroke, and
                // the trailing up strokes, in their order, become the release macro's only element
                // and row.
                Assert.Equal("a↓a↑<LShift>↓b↓", d.Form.Mac_press.MacroElements.Single().Text);
                MacroElement release = d.Form.Mac_release.MacroElements.Single();
                Assert.Equal("b↑<LShift>↑", release.Text);
                Assert.Equal("48u 42u", Codes(release));
                Assert.Equal(new[] { "Keys[b↑<LShift>↑]" }, d.Rows(d.Release));
            }
        }

        [Fact]
        public void DelaysGoBetweenStrokesAndAreRemovedAgain()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                // With time delays on and a delay of 500, four strokes produce three delay rows,
                // one before b↓ and one before each release.
                d.Get<CheckBox>("chkTimeDelays").Checked = true;
                d.Get<NumericUpDown>("numericUpDownDelay").Value = 500;
                d.Click("btnRecord_Click");
                // A press of another key and every release get a delay before them.
                d.SendKey(K.A, true);
                d.SendKey(K.B, true);
                d.SendKey(K.A, false);
                d.SendKey(K.B, false);
                d.Click("btnRecord_Click");

                Assert.Equal(new[] { "Keys[a↓]", "Delay[500]", "Keys[b↓]", "Delay[500]", "Keys[a↑]", "Delay[500]", "Keys[b↑]" }, d.Rows(d.Press));
                // Each delay is a function element that calls insertDelay with its value as text,
                // separate from the Keys elements around it.
                MacroElement delay = d.Form.Mac_press.MacroElements[1];
                Assert.True(delay.isFunctionMacro);
                Assert.Equal("insertDelay", delay.Functions[0].FuncName);
                Assert.Equal("500", delay.Functions[0].FuncParams[0].ParamVal);

                // Removing the delays also joins the surrounding Keys elements back into one
                // element, with codes in stroke order.
                d.Click("btnRemoveDelays_Click");
                MacroElement me = d.Form.Mac_press.MacroElements.Single();
                Assert.Equal("a↓b↓a↑b↑", me.Text);
                Assert.Equal("30d 48d 30u 48u", Codes(me));
                Assert.Equal(new[] { "Keys[a↓b↓a↑b↑]" }, d.Rows(d.Press));
            }
        }

        [Fact]
        public void OnScreenKeysAreRecorded()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                d.Get<CheckBox>("chkOnScreen").Checked = true;
                // The on-screen keyboard form only appears after messages have been pumped.
                Dialog.Pump();
                Form osk = d.Get<Form>("OSKeyboard");
                Assert.True(osk.Visible);
                // Each on-screen button carries its scan code in Tag; code 30 is labelled "a".
                System.Func<int, System.Windows.Forms.Button> key = code => osk.Controls.OfType<System.Windows.Forms.Button>().First(b => (int)b.Tag == code);
                Assert.Equal("a", key(30).Text);

                // The keyboard's only checkbox is the auto down/up option; with it on, one click
                // records both a↓ and a↑.
                osk.Controls.OfType<CheckBox>().Single().Checked = true;
                key(30).PerformClick();
                // The click is recorded asynchronously, so the test pumps until two pairs exist
                // instead of checking at once.
                Dialog.PumpUntil(() => d.Form.Mac_press != null && d.Form.Mac_press.MacroElements.Single().ScanCodes.Count == 2);
                // Unchecking chkOnScreen closes or hides the keyboard.
                d.Get<CheckBox>("chkOnScreen").Checked = false;
                Dialog.Pump();
                Assert.Equal("a↓a↑", d.Form.Mac_press.MacroElements.Single().Text);
                Assert.True(osk.IsDisposed || !osk.Visible);

                // Without auto down/up a key stays down until clicked again.
                d.Get<CheckBox>("chkOnScreen").Checked = true;
                Dialog.Pump();
                osk = d.Get<Form>("OSKeyboard");
                // The reopened keyboard still has the auto option checked from the previous use.
                Assert.True(osk.Controls.OfType<CheckBox>().Single().Checked);
                osk.Controls.OfType<CheckBox>().Single().Checked = false;
                // With auto off, each click toggles a key: 42 twice and 48 twice wrap b in Shift,
                // and the strokes are appended to the same element.
                foreach (int code in new[] { 42, 48, 48, 42 })
                    osk.Controls.OfType<System.Windows.Forms.Button>().First(b => (int)b.Tag == code).PerformClick();
                Dialog.PumpUntil(() => d.Form.Mac_press.MacroElements.Single().ScanCodes.Count == 6);
                Assert.Equal("a↓a↑<LShift>↓b↓b↑<LShift>↑", d.Form.Mac_press.MacroElements.Single().Text);
            }
        }

        [Fact]
        public void AdditionalInputIsRecordedAsKeyStrokes()
        {
            using (Dialog d = new Dialog(null, null))
            {
                d.ShowTab("tabPageKeystrokes");
                d.Get<CheckBox>("chkAdditional").Checked = true;
                Dialog.Pump();
                // The additional-input window has one apply button and tabs of radio choices; tab
                // 2 offers 24 of them.
                ControlLib.ProgramInterfaces.AdditionalInput input = d.Get<ControlLib.ProgramInterfaces.AdditionalInput>("frmAddInput");
                System.Windows.Forms.Button apply = input.Controls.OfType<System.Windows.Forms.Button>().Single();
                System.Func<int, RadioButton[]> choices = tab => input.tabControl1.TabPages[tab].Controls[0].Controls.OfType<RadioButton>().ToArray();
                Assert.Equal(24, choices(2).Length);

                // Text from textBox1 is recorded as key strokes, with Shift held for the capital
                // H.
                input.textBox1.Text = "Hi";
                apply.PerformClick();
                input.tabControl1.SelectedIndex = 1;
                apply.PerformClick();   // nothing chosen: nothing recorded
                // The first choice on tab 1 records as held Alt around number-pad digits.
                choices(1)[0].Checked = true;
                apply.PerformClick();
                input.tabControl1.SelectedIndex = 2;
                // The first choice on tab 2 records as Ctrl around c.
                choices(2)[0].Checked = true;
                apply.PerformClick();
                choices(2)[16].Checked = true;   // Win-Minus (Zoom Out)
                apply.PerformClick();
                Dialog.Pump();

                // Each successful apply adds its own element in apply order, while the empty apply
                // added none.
                Assert.Equal(new[] {
                    "<LShift>↓h↓h↑<LShift>↑i↓i↑",
                    "<LAlt>↓<#0>↓<#0>↑<#1>↓<#1>↑<#6>↓<#6>↑<#9>↓<#9>↑<LAlt>↑",
                    "<LCtrl>↓c↓c↑<LCtrl>↑",
                    "<LWin>↓-↓-↑<LWin>↑" }, d.Form.Mac_press.MacroElements.Select(m => m.Text));
                // After applying, the text box is cleared and the used choice is unchecked.
                Assert.Equal("", input.textBox1.Text);
                Assert.False(choices(2)[0].Checked);
            }
        }
    }
}
