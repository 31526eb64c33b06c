/*
 * Each test opens the editor through the Dialog harness on hand-built macros, acts on it through
 * its controls and handlers, and checks both the grids and the macros the form exposes. Together
 * they show that the form edits a copy: Save leaves the caller's macro unchanged while Mac_press
 * holds the edits, and Cancel hands back the original object. The shortcut test writes a browser
 * entry into the current user's registry and removes it in finally, even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MWLib;
using Xunit;

namespace Tests
{
    // The macro editor opened on a key's macros, edited and saved.
    public class DialogTests
    {
        [Fact]
        public void OpensOnTheKeysMacrosAndSavesTheEdits()
        {
            Macro press = Dialog.NewMacro(MacroState.Press, Dialog.Text("Hello"));
            // Two pairs give a down and an up of scan code 30, matching the text a↓a↑.
            Macro release = Dialog.NewMacro(MacroState.Release, Dialog.Keys("a↓a↑", 30, 1, 30, 0));
            using (Dialog d = new Dialog(press, release))
            {
                // The grid shows the description in column 1 and the element type in column 0, and
                // keeps the element itself in column 1's Tag.
                Assert.Equal(new[] { "Text[Hello]" }, d.Rows(d.Press));
                Assert.Equal("Text", d.Press[0, 0].Value);
                Assert.Equal("Keys", d.Release[0, 0].Value);
                Assert.Equal("a↓a↑", ((MacroElement)d.Release[1, 0].Tag).Text);
                Assert.True(d.Press.Rows[1].IsNewRow);

                // Typing on the Text tab edits the current row's text element.
                d.Select(d.Press, 0);
                // Assigning Text raises the box's change handler, which rewrites the element and
                // its row at once.
                d.Get<TextBox>("textBoxTextMode").Text = "Hello World";
                Assert.Equal(new[] { "Text[Hello World]" }, d.Rows(d.Press));

                d.Click("buttonSave_Click");
                Assert.Equal(DialogResult.OK, d.Form.DialogResult);
                Assert.Equal("Hello World", d.Form.Mac_press.MacroElements[0].Text);
                // The caller's element is untouched, so the dialog edited its own copy.
                Assert.Equal("Hello", press.MacroElements[0].Text);
            }
        }

        [Fact]
        public void ShortcutsComeFromDropsAndTypedAddresses()
        {
            // The empty using only creates the key and closes it, which gives comboBoxBrowsers an
            // entry to choose.
            using (Microsoft.Win32.RegistryKey browsers = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Clients\StartMenuInternet\TestBrowser"))
            { }
            try
            {
                // With no macros given, the first element added creates Mac_press.
                using (Dialog d = new Dialog(null, null))
                {
                    d.ShowTab("tabPageShortcut");
                    string file = Path.Combine(TestFiles.NewFolder(), "notes.txt");
                    DataObject dropped = new DataObject(DataFormats.FileDrop, new[] { file });
                    DragEventArgs drag = new DragEventArgs(dropped, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
                    d.Call("textBoxShortcut_DragOver", d.Get<TextBox>("textBoxShortcut"), drag);
                    // DragOver must accept file-drop data with Copy before the drop handler is
                    // called.
                    Assert.Equal(DragDropEffects.Copy, drag.Effect);
                    d.Call("textBoxShortcut_DragDrop", d.Get<TextBox>("textBoxShortcut"), drag);

                    MacroElement link = d.Form.Mac_press.MacroElements.Single();
                    Assert.True(link.isShortcutMacro);
                    Assert.Equal(file, link.Text);
                    Assert.Equal("", link.WebBrowser);
                    // A file path gets no browser, and the browser choice stays hidden until the
                    // text is a web address.
                    Assert.False(d.Get<RadioButton>("radioButtonSpecificBrowser").Visible);

                    // A new row, then a web address opened in a chosen browser.
                    d.Select(d.Press, 1);
                    // Row 1 was the empty new row, so this text makes a second element instead of
                    // changing the first.
                    d.Get<TextBox>("textBoxShortcut").Text = "https://example.org";
                    Assert.True(d.Get<RadioButton>("radioButtonSpecificBrowser").Visible);
                    d.Get<RadioButton>("radioButtonSpecificBrowser").Checked = true;
                    d.Get<ComboBox>("comboBoxBrowsers").SelectedIndex = 0;
                    MacroElement url = d.Form.Mac_press.MacroElements[1];
                    Assert.Equal("https://example.org", url.Text);
                    // The browser name is compared without regard to case.
                    Assert.Equal("TestBrowser", url.WebBrowser, ignoreCase: true);
                    Assert.Equal(new[] { "Shortcut[" + file + "]", "Shortcut[https://example.org]" }, d.Rows(d.Press));

                    // Emptying the address removes the element with its row.
                    d.Get<TextBox>("textBoxShortcut").Text = "";
                    Assert.Single(d.Form.Mac_press.MacroElements);
                    Assert.Single(d.Rows(d.Press));
                }
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Clients\StartMenuInternet\TestBrowser");
            }
        }

        [Fact]
        public void RowsAreShownDeletedAndMovedWithTheirElements()
        {
            Macro press = Dialog.NewMacro(MacroState.Press, Dialog.Text("one"), Dialog.Keys("a↓", 30, 1), Dialog.Text("three"));
            using (Dialog d = new Dialog(press, null))
            {
                // GetCellDisplayRectangle returns an empty rectangle for rows not on screen, so
                // the form is made tall enough for Drop to find every target cell.
                d.Form.Height = 700;
                Dialog.Pump();
                TabControl tabs = d.Get<TabControl>("tabControlMacroType");
                // Selecting a row switches to the tab for its element's type and fills that tab
                // from the element.
                d.Select(d.Press, 1);
                Assert.Same(d.Get<TabPage>("tabPageKeystrokes"), tabs.SelectedTab);
                d.Select(d.Press, 2);
                Assert.Same(d.Get<TabPage>("tabPageText"), tabs.SelectedTab);
                Assert.Equal("three", d.Get<TextBox>("textBoxTextMode").Text);

                // Drop the first row into the empty release grid, then the last press row on top.
                Drop(d, d.Press, 0, d.Release, 0);
                Assert.Equal(new[] { "Keys[a↓]", "Text[three]" }, d.Rows(d.Press));
                Assert.Equal(new[] { "Text[one]" }, d.Rows(d.Release));
                // The drop creates the release macro, with the release state and the dialog's app.
                Assert.Equal(MacroState.Release, d.Form.Mac_release.MacroState);
                Assert.Equal("notepad", d.Form.Mac_release.App.ProcessName);
                // Dropping row 1 on row 0 moves it ahead, so [a↓, three] becomes [three, a↓] in
                // both the macro and the grid.
                Drop(d, d.Press, 1, d.Press, 0);
                Assert.Equal(new[] { "three", "a↓" }, d.Form.Mac_press.MacroElements.Select(m => m.Text));
                Assert.Equal(new[] { "Text[three]", "Keys[a↓]" }, d.Rows(d.Press));

                d.Select(d.Press, 0);
                d.Click("buttonDelSelected_Click");
                Assert.Equal(new[] { "Keys[a↓]" }, d.Rows(d.Press));
                Assert.Equal("a↓", d.Form.Mac_press.MacroElements.Single().Text);

                // Deleting the last element empties the macro to null; a new element rebuilds it.
                d.Select(d.Press, 0);
                d.Click("buttonDelSelected_Click");
                Assert.Empty(d.Rows(d.Press));
                Assert.Null(d.Form.Mac_press);
                d.ShowTab("tabPageText");
                // With no macro left, typing on the Text tab builds a new press macro from
                // scratch.
                d.Get<TextBox>("textBoxTextMode").Text = "again";
                Assert.Equal(MacroState.Press, d.Form.Mac_press.MacroState);
                Assert.Equal(new[] { "Text[again]" }, d.Rows(d.Press));
            }
        }

        /// <summary>
        /// Sets the private fields that a mouse-down in the source grid would set, then calls the
        /// drop handler with the screen position of the target cell's centre, since DragEventArgs
        /// carries screen coordinates.
        /// </summary>
        private static void Drop(Dialog d, DataGridView from, int row, DataGridView to, int target)
        {
            d.Set("dgwDragged", from);
            d.Set("rowIndexFromMouseDown", row);
            System.Drawing.Rectangle cell = to.GetCellDisplayRectangle(1, target, false);
            System.Drawing.Point screen = to.PointToScreen(new System.Drawing.Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
            DataObject data = new DataObject(from.Rows[row]);
            d.Call("dataGridView_DragDrop", to, new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move));
            Dialog.Pump();
        }

        [Fact]
        public void CancelOrCloseLeavesTheMacrosAndStopsRecording()
        {
            Macro press = Dialog.NewMacro(MacroState.Press, Dialog.Text("keep"));
            using (Dialog d = new Dialog(press, null))
            {
                // The text is edited before cancelling, so the checks below show that the edit is
                // discarded.
                d.Get<TextBox>("textBoxTextMode").Text = "changed";
                d.ShowTab("tabPageKeystrokes");
                d.Get<CheckBox>("chkOnScreen").Checked = true;
                d.Click("btnRecord_Click");
                // The hook exists only while recording, and Cancel must clear it.
                Assert.NotNull(d.Get<object>("gkh"));
                Form keyboard = d.Get<Form>("OSKeyboard");

                d.Click("buttonCancel_Click");
                Assert.Equal(DialogResult.Cancel, d.Form.DialogResult);
                // Cancel hands back the very macro passed in, not the edited copy.
                Assert.Same(press, d.Form.Mac_press);
                Assert.Equal("keep", press.MacroElements.Single().Text);
                Assert.Null(d.Get<object>("gkh"));
                // The on-screen keyboard may be disposed or just hidden; either passes.
                Assert.True(keyboard.IsDisposed || !keyboard.Visible);
            }
        }
    }
}
