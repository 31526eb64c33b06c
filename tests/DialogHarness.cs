/*
 * Gives tests a live ProgInterface_3 form and drives it as a user would, by calling its private
 * handlers and reading its private fields through reflection. Because of that, a renamed field or
 * handler fails only at run time. Each step that changes the form is followed by Pump, which runs
 * queued window messages so that the handlers triggered by the change have finished before a test
 * asserts. Key strokes reach the form only through the keyboard hook it holds while recording.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ControlLib.ProgramInterfaces;
using MWLib;

namespace Tests
{
    /// <summary>
    /// Opens the macro editor as the example host does and drives it through its own handlers;
    /// key strokes go through the keyboard hook's message filter as key messages would.
    /// </summary>
    public sealed class Dialog : IDisposable
    {
        /// <summary>
        /// Instance members of any visibility, so private controls and handlers can be reached.
        /// </summary>
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        public readonly ProgInterface_3 Form;

        public Dialog(Macro press, Macro release, GUIMode mode = GUIMode.Novice)
        {
            Form = new ProgInterface_3(press, release, new App { ProcessName = "notepad" }, new Layer { DisplayName = "Default", VarName = "LayerDefault" }, mode);
            // Show rather than ShowDialog, so the test keeps running while the form is open.
            Form.Show();
            Pump();
        }

        public static Macro NewMacro(MacroState state, params MacroElement[] elements)
        {
            // No App or Layer is set here; the dialog gets its own through the constructor above.
            Macro macro = new Macro { MacroState = state };
            macro.MacroElements.AddRange(elements);
            return macro;
        }

        public static MacroElement Text(string text)
        {
            return new MacroElement { isTextMacro = true, Text = text, Description = "Text[" + text + "]" };
        }

        public static MacroElement Keys(string text, params int[] codes)
        {
            MacroElement me = new MacroElement { isKeycaptureMacro = true, Text = text, Description = "Keys[" + text + "]" };
            // Codes come in pairs of scan code and state, so an odd count throws when codes[i + 1]
            // is read.
            for (int i = 0; i < codes.Length; i += 2)
                me.ScanCodes.Add(new[] { codes[i], codes[i + 1] });
            return me;
        }

        public T Get<T>(string name)
        {
            // A name that matches no field makes GetField return null, and this line then throws
            // NullReferenceException.
            return (T)typeof(ProgInterface_3).GetField(name, Members).GetValue(Form);
        }

        public void Set(string name, object value)
        {
            typeof(ProgInterface_3).GetField(name, Members).SetValue(Form, value);
        }

        public object Call(string name, params object[] args)
        {
            // Takes the first method with this name and parameter count, so overloads with the
            // same count are not told apart.
            MethodInfo method = typeof(ProgInterface_3).GetMethods(Members).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            // On failure, the handler's own exception is rethrown with its stack, so tests see it
            // rather than TargetInvocationException; the bare throw after it is never reached.
            try { return method.Invoke(Form, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        public void Click(string handler)
        {
            // The form itself is passed as the sender.
            Call(handler, Form, EventArgs.Empty);
            Pump();
        }

        public DataGridView Press { get { return Get<DataGridView>("gridPress"); } }
        public DataGridView Release { get { return Get<DataGridView>("gridRelease"); } }

        /// <summary>
        /// Texts of a grid's rows (column 1 as shown), the empty last row left out.
        /// </summary>
        public string[] Rows(DataGridView grid)
        {
            // FormattedValue gives column 1 as the grid shows it, which in these tests is the
            // element's description.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[1].FormattedValue).ToArray();
        }

        public void ShowTab(string page)
        {
            Get<TabControl>("tabControlMacroType").SelectedTab = Get<TabPage>(page);
            Pump();
        }

        public void Select(DataGridView grid, int row)
        {
            // The mouse-down handler runs first so the form's click state is set as by a real
            // click; setting CurrentCell then raises the grid's own selection events.
            Call("dataGridView_CellMouseDown", grid, new DataGridViewCellMouseEventArgs(1, row, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
            grid.CurrentCell = grid[1, row];
            Pump();
        }

        /// <summary>
        /// Sends key messages for the keys in turn: each a press, or a release for a key named
        /// again while held (shift+b is Shift, B, B, Shift).
        /// </summary>
        public void Keys(params System.Windows.Forms.Keys[] keys)
        {
            var held = new System.Collections.Generic.List<System.Windows.Forms.Keys>();
            foreach (System.Windows.Forms.Keys key in keys)
            {
                bool down = !held.Remove(key);
                if (down)
                    held.Add(key);
                SendKey(key, down);
            }
        }

        public void SendKey(System.Windows.Forms.Keys key, bool down)
        {
            Message m = Message.Create(Form.Handle, down ? 0x100 : 0x101, (IntPtr)(int)key, IntPtr.Zero);
            GlobalKeyboardHook hook = Get<GlobalKeyboardHook>("gkh");
            // If there is no hook, that is, when the form is not recording, the key is dropped;
            // the hook's handled result is ignored.
            if (hook != null)
                hook.PreFilterMessage(ref m);
            Pump();
        }

        /// <summary>
        /// Runs an action while any message box it opens is closed again.
        /// </summary>
        public static string CloseMessageBoxes(Action action)
        {
            string shown = null;
            using (Timer closer = new Timer { Interval = 50 })
            {
                // A Forms timer ticks on the UI thread, so it still fires while a modal box
                // started by the action runs its own message loop.
                closer.Tick += (s, e) =>
                {
                    // ToList copies the open forms first, because Close removes forms from the
                    // collection being read.
                    foreach (System.Windows.Forms.Form f in Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                        if (f.GetType().Name.Contains("MessageBox"))
                        {
                            shown = f.Text;
                            f.Close();
                        }
                };
                closer.Start();
                action();
            }
            // Returns the caption of the last box closed, or null if none appeared.
            return shown;
        }

        public static void PumpUntil(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(5);
            // Gives up after five seconds without throwing, so the caller's assertions decide the
            // outcome.
            while (!done() && DateTime.Now < until)
                Pump(10);
        }

        public static void Pump(int ms = 0)
        {
            // Even with ms at 0, messages are pumped twice around a 5 ms sleep.
            DateTime until = DateTime.Now.AddMilliseconds(ms);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            } while (DateTime.Now < until);
            Application.DoEvents();
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
                Form.Close();
            Form.Dispose();
        }
    }
}
