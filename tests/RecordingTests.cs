using System.Linq;
using System.Windows.Forms;
using MWLib;
using Xunit;
using K = System.Windows.Forms.Keys;

namespace Tests
{
    // C3-C7: recording key strokes through the keyboard hook, the on-screen keyboard and the
    // additional-input window; editing the recorded tokens.
    public class RecordingTests
    {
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
                d.Keys(K.A, K.A, K.ShiftKey, K.B, K.B, K.ShiftKey, K.Return, K.Return, K.Up, K.Up);
                d.Click("btnRecord_Click");

                MacroElement me = d.Form.Mac_press.MacroElements.Single();
                Assert.Equal("a↓a↑<LShift>↓b↓b↑<LShift>↑<Enter>↓<Enter>↑<Up>↓<Up>↑", me.Text);
                Assert.Equal("30d 30u 42d 48d 48u 42u 28d 28u 328d 328u", Codes(me));
                Assert.Equal(new[] { "Keys[" + me.Text + "]" }, d.Rows(d.Press));
                Assert.Null(d.Get<object>("gkh"));

                string hex = "";
                MW.BuildMacroHex(me, ref hex);
                Assert.Equal("04 FE 04 E1 05 FE 05 FE E1 28 FE 28 52 FE 52 ", hex);

                // A second recording after the pause goes on in the same element.
                d.Click("btnRecord_Click");
                d.Keys(K.C, K.C);
                d.Click("btnRecord_Click");
                Assert.EndsWith("<Up>↑c↓c↑", d.Form.Mac_press.MacroElements.Single().Text);
            }
        }
    }
}
