using System.IO;
using System.Linq;
using System.Windows.Forms;
using MWLib;
using Xunit;
using K = System.Windows.Forms.Keys;

namespace Tests
{
    // C1, C2, C8, C10, C11: the macro editor opened on a key's macros, edited and saved.
    public class DialogTests
    {
        [Fact]
        public void OpensOnTheKeysMacrosAndSavesTheEdits()
        {
            Macro press = Dialog.NewMacro(MacroState.Press, Dialog.Text("Hello"));
            Macro release = Dialog.NewMacro(MacroState.Release, Dialog.Keys("a↓a↑", 30, 1, 30, 0));
            using (Dialog d = new Dialog(press, release))
            {
                Assert.Equal(new[] { "Text[Hello]" }, d.Rows(d.Press));
                Assert.Equal("Text", d.Press[0, 0].Value);
                Assert.Equal("Keys", d.Release[0, 0].Value);
                Assert.Equal("a↓a↑", ((MacroElement)d.Release[1, 0].Tag).Text);
                Assert.True(d.Press.Rows[1].IsNewRow);

                // C2: typing on the Text tab edits the current row's text element.
                d.Select(d.Press, 0);
                d.Get<TextBox>("textBoxTextMode").Text = "Hello World";
                Assert.Equal(new[] { "Text[Hello World]" }, d.Rows(d.Press));

                d.Click("buttonSave_Click");
                Assert.Equal(DialogResult.OK, d.Form.DialogResult);
                Assert.Equal("Hello World", d.Form.Mac_press.MacroElements[0].Text);
                Assert.Equal("Hello", press.MacroElements[0].Text);
            }
        }
    }
}
