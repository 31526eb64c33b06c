/*
 * Exercises the MW helpers with xUnit facts, each of which sets up its own inputs and checks what
 * MW returns or writes. Logging runs against the temporary folder that TestFiles points MW at, so
 * TestFiles must be initialised before anything is logged. The URL fact runs a throwaway loopback
 * HTTP server on a background thread while checks run on the thread pool. Serialization and copy
 * facts share FunctionElement and RoundTrip to build and reload nested objects.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MWLib;
using MWLib.SPC;
using Xunit;

namespace Tests
{
    // Logging, the About box, URL checks, serialization and grid-row checks.
    public class ServiceTests
    {
        [Fact]
        public void ErrorsAndTracesAreLogged()
        {
            // Reading Root runs TestFiles' static constructor, which redirects MW.LOCALAPPDATADIR
            // and MW.ERRORLOG into the temporary folder before anything is logged.
            Assert.NotNull(TestFiles.Root);
            MW.LogErrorText(new InvalidOperationException("disk on fire"), true);
            string log = MW.ERRORLOG.Replace('\\', '/');
            // Polls every 100 ms, up to 50 times (about 5 seconds), until the log file appears.
            for (int i = 0; i < 50 && !File.Exists(log); i++)
                Thread.Sleep(100);
            // The extra pause gives the text time to finish writing after the file first appears.
            Thread.Sleep(100);
            Assert.Contains("Handled exception: System.InvalidOperationException: disk on fire", File.ReadAllText(log));

            // Trace.Listeners is process-wide, so the listener is removed right after the call to
            // keep later traces out of this writer.
            StringWriter traced = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(traced);
            Trace.Listeners.Add(listener);
            MW.TraceMessagePump("pump message");
            Trace.Listeners.Remove(listener);
            Assert.Contains("pump message", traced.ToString());

            string temp = TestFiles.NewFolder();
            // LogMessageToFile is expected to write MW3Log.txt under TEMP, so TEMP is swapped to a
            // scratch folder and restored in finally even if the call throws.
            string oldTemp = Environment.GetEnvironmentVariable("TEMP");
            Environment.SetEnvironmentVariable("TEMP", temp);
            try { Util.LogMessageToFile("saved"); }
            finally { Environment.SetEnvironmentVariable("TEMP", oldTemp); }
            // TrimEnd drops trailing line breaks, so the check is that the entry ends with ":
            // saved.".
            Assert.EndsWith(": saved.", File.ReadAllText(Path.Combine(temp, "MW3Log.txt")).TrimEnd());
        }

        [Fact]
        public void AboutBoxShowsTheAppAndTheErrorLog()
        {
            string shown = null;
            using (Form owner = new Form())
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // A WinForms timer ticks only while a message loop runs, so it fires while
                // ShowAbout has the box open; it records the box's text and closes it, which lets
                // ShowAbout return.
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                        if (f is AboutBox)
                        {
                            // Title and AppMoreInfo are joined with "|" so the asserts can check
                            // the title as a prefix and the error-log line inside the rest.
                            shown = f.Text + "|" + ((AboutBox)f).AppMoreInfo;
                            f.Close();
                            return;
                        }
                };
                closer.Start();
                MW.ShowAbout(owner);
            }
            Assert.StartsWith("About " + MW.APPNAME + "|", shown);
            Assert.Contains("Error Log location: " + MW.ERRORLOG, shown);
        }

        [Fact]
        public async Task UrlIsReachableOnlyWhenItAnswersWithSuccess()
        {
            // Binding to port 0 makes the system pick a free port; the probe is stopped so
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // Three "/ok" and two "/missing" requests, in this order; the server thread
                // answers exactly this many.
                string[] paths = { "/ok", "/missing", "/ok", "/ok", "/missing" };
                Thread serve = new Thread(() =>
                {
                    try
                    {
                        for (int i = 0; i < paths.Length; i++)
                        {
                            HttpListenerContext ctx = server.GetContext();
                            // Only "/ok" gets 200; any other path gets 404.
                            ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/ok" ? 200 : 404;
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                });
                serve.Start();
                // More checks of one host than its connection limit: each must answer at once.
                foreach (string path in paths)
                {
                    Task<bool> check = Task.Run(() => MW.checkURL("http://127.0.0.1:" + port + path));
                    // If the check takes longer than 10 seconds, WhenAny returns the delay task
                    // instead and Assert.Same fails, so a hanging check fails the test rather than
                    // blocking it.
                    Assert.Same(check, await Task.WhenAny(check, Task.Delay(10000)));
                    Assert.Equal(path == "/ok", await check);
                }
                // Waits up to 5 seconds for the server thread to answer its last request.
                serve.Join(5000);
            }
            // The listener is disposed by now, so nothing answers on the port and the check must
            // report false.
            Assert.False(MW.checkURL("http://127.0.0.1:" + port + "/ok"));
        }

        private static T RoundTrip<T>(T value)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // Rewinds to the start; without this, ReadObject would start reading at the end of
                // the written data.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Builds an element with nested mutable parts (a scan-code array, a scriplet section, a
        /// function parameter) so copies can be checked for shared references.
        /// </summary>
        private static MacroElement FunctionElement()
        {
            MacroElement me = new MacroElement { Text = "Delay[500]", Description = "Delay[500]", isFunctionMacro = true };
            me.ScanCodes.Add(new[] { 30, 1 });
            me.Scriplet = new Scriplet { macroname = "Delay" };
            me.Scriplet.sections.Add(new Section { name = "XKEvent" });
            ScripletFunc f = new ScripletFunc { FuncName = "insertDelay" };
            f.FuncParams.Add(new FuncParam { ParamIndex = 0, ParamVal = "500" });
            me.Functions.Add(f);
            return me;
        }

        [Fact]
        public void KeyDataRoundTripsAndElementsDeepCopy()
        {
            Macro macro = new Macro { App = new App { ProcessName = "notepad" }, Layer = new Layer { DisplayName = "Red", VarName = "LayerRed" }, MacroState = MacroState.Release, Hex = "04" };
            macro.MacroElements.Add(FunctionElement());
            Macro back = RoundTrip(macro);
            Assert.Equal("notepad", back.App.ProcessName);
            Assert.Equal(MacroState.Release, back.MacroState);
            MacroElement me = back.MacroElements[0];
            Assert.Equal(new[] { 30, 1 }, me.ScanCodes[0]);
            Assert.Equal("XKEvent", me.Scriplet.sections[0].name);
            Assert.Equal("500", me.Functions[0].FuncParams[0].ParamVal);

            Legend legend = new Legend { NumLines = 2, ButtonName = "Key 1" };
            legend.Lines[0] = "Copy";
            for (int i = 0; i < 3; i++)
                legend.Alignments[i] = System.Drawing.ContentAlignment.MiddleCenter;
            Legend legendBack = RoundTrip(legend);
            Assert.Equal("Copy", legendBack.Lines[0]);
            Assert.Equal("Key 1", legendBack.ButtonName);
            // These two fields are set only after the round trip and are checked on the copy made
            // by the Legend copy constructor.
            legend.ApplyImage = true;
            legend.KeyName = "Copy key";
            Legend legendCopy = new Legend(legend);
            Assert.True(legendCopy.ApplyImage);
            Assert.Equal("Copy key", legendCopy.KeyName);
            macro.WholeKeyMacro = true;
            macro.WholeKeyMacroName = "Whole";
            Assert.Equal("Whole", new Macro(macro).WholeKeyMacroName);

            // From the arguments ("Pad", 1089, 7, 0, ""), Display comes out as "Pad | ID: 7" and
            // Value as "Pad|0|7", joining the name, the fourth argument and the third.
            DevItem item = RoundTrip(new DevItem("Pad", 1089, 7, 0, ""));
            Assert.Equal("Pad | ID: 7", item.Display);
            Assert.Equal("Pad|0|7", item.Value);

            MacroElement original = FunctionElement();
            MacroElement copy = ObjectCopier.Clone(original);
            // Each nested part of the copy is changed, and the original is then checked at every
            // level, proving that none of them is shared.
            copy.Functions[0].FuncParams[0].ParamVal = "750";
            copy.ScanCodes[0][0] = 31;
            copy.Scriplet.sections.Clear();
            Assert.Equal("500", original.Functions[0].FuncParams[0].ParamVal);
            Assert.Equal(30, original.ScanCodes[0][0]);
            Assert.Single(original.Scriplet.sections);
        }

        [Fact]
        public void GridRowsAreCheckedForTheirMacroKinds()
        {
            using (DataGridView grid = new DataGridView())
            {
                grid.Columns.Add("type", "Type");
                grid.Columns.Add("text", "Text");
                grid.Rows.Add("Keys", "Keys[a↓]");
                grid.Rows.Add("Func", "Delay[500]");
                // Only the text column's cells carry a MacroElement in Tag; the type column has
                // none.
                grid.Rows[0].Cells[1].Tag = new MacroElement { isKeycaptureMacro = true };
                grid.Rows[1].Cells[1].Tag = new MacroElement { isFunctionMacro = true };

                DataGridViewCell typeCell = grid.Rows[0].Cells[0];
                Assert.True(MW.GridRowHasMacro(typeCell));
                // The ref overload also moves typeCell to the row's text cell that holds the
                // macro, as the next assert confirms.
                Assert.True(MW.GridRowHasMacro(ref typeCell));
                Assert.Same(grid.Rows[0].Cells[1], typeCell);
                // Rows[2] is the grid's empty new-row placeholder, which has no macro.
                Assert.False(MW.GridRowHasMacro(grid.Rows[2].Cells[0]));
                // The cast selects the non-ref overload, which returns false for null.
                Assert.False(MW.GridRowHasMacro((DataGridViewCell)null));

                Assert.True(MW.GridCellHasKeyMacro(grid.Rows[0].Cells[1]));
                Assert.False(MW.GridCellHasKeyMacro(grid.Rows[0].Cells[0]));
                Assert.True(MW.GridCellHasFuncMacro(grid.Rows[1].Cells[1]));
                Assert.False(MW.GridCellHasTextMacro(grid.Rows[1].Cells[1]));
                Assert.False(MW.GridCellHasShortCutMacro(grid.Rows[1].Cells[1]));
            }
        }
    }
}
