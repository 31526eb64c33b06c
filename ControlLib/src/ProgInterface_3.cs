/*
 * Edits a key's press and release macros in a modal form, working on clones so that FormClosing
 * can restore the macros handed in unless the dialog closed with OK. Two grids show one row per
 * element, with the element in Cells[1].Tag, so row index and element index stay in step through
 * every add, delete, drag and drop. The Text, Shortcut, Function and Keystrokes tabs write into
 * the current row's element, and ShowElement loads a chosen row back into those controls; the
 * showingElement flag keeps that loading from being written back as an edit. Each change calls
 * MacroUpdateTrigger, which raises MacroChanged; MacroUpdated then prunes empty elements, sets an
 * emptied macro to null and enables Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MWLib;
using MWLib.SPC;
using ControlLib.Control_Interface;
using Microsoft.Win32;

namespace ControlLib.ProgramInterfaces
{
    public partial class ProgInterface_3 : Form, iProgram
    {
        /// <summary>
        /// Working copies of the macros. Either may become null when RemoveEmptyMacro empties it;
        /// AddToMacroList and the drop handler rebuild it with its state, App and Layer.
        /// </summary>
        private Macro mac_press;
        private Macro mac_release;
        // The macros as the host handed them in; they are given back when the dialog is not saved.
        private Macro pressIn;
        private Macro releaseIn;
        /// <summary>
        /// Chooses which method list txtFunctionText_TextChanged matches parameters against: Novice
        /// modes use methods, all others use hwmethods. The Advanced modes also get a tab flip in
        /// ButtonInterface_Shown.
        /// </summary>
        private GUIMode guiMode;
        private MWLib.App P_App;
        private Layer P_Layer;
        /// <summary>
        /// Starts as New. timer1 enables the make/break checkbox only in this mode, and the
        /// on-screen keyboard receives the value when it opens.
        /// </summary>
        private MWLib.RecordingMode RecordMode = MWLib.RecordingMode.New;

        /// <summary>
        /// The grid that text, shortcuts, deletions and key edits go to. It starts as gridPress and
        /// changes when the other grid is clicked, when a Keys row is double-clicked, or when a row
        /// is dropped.
        /// </summary>
        private DataGridView gridActive;
        /// <summary>
        /// The grid a row drag started from. While it is null, DragOver and DragDrop refuse the
        /// drop, so only rows dragged from these grids can be moved.
        /// </summary>
        private DataGridView dgwDragged;
        /// <summary>
        /// While this is null, dgw_keyDown edits key tokens in the cell editor itself. Otherwise
        /// that handler only marks each key handled.
        /// </summary>
        private GlobalKeyboardHook gkh;
        private MacroElement MLTimeDelay = new MacroElement();
        // The release element that make/break separation moves upstrokes into.
        private MacroElement makeBreakElement;
        // Set while an element is put into the controls of its tab, so their change handlers leave
        // the element alone.
        private bool showingElement;
        private ContextMenuStrip functionMenu;

        /// <summary>
        /// Mirrors checkBoxMakeBreak. CellValidating sets the checkbox to its negation, and
        /// ShowOSKeyboardCode hands it to the on-screen keyboard.
        /// </summary>
        private bool MakeBreakSepActive;
        /// <summary>
        /// When this is false and enterkeycontrol is set, CellValidating cancels leaving a cell
        /// unless the delay box is the active control.
        /// </summary>
        private bool RecordTimeDelays;
        private bool showAdditionalInput;
        private bool showOSKeyboard;
        private bool enterkeycontrol;
        private bool userpause;
        /// <summary>
        /// Carries the on-screen keyboard's Auto checkbox from one opening to the next.
        /// OSKeyboardClosed reads it back, and ShowOSKeyboardCode sets it again.
        /// </summary>
        private bool autoDnUp;
        private bool ignoreWin;
        private bool ignoreAlt;

        /// <summary>
        /// The row under the mouse when the button went down, or -1. A drop needs it to be set,
        /// removes that index from the source grid and macro, and resets it afterwards.
        /// </summary>
        private int rowIndexFromMouseDown = -1;
        private int rowIndexOfItemUnderMouseToDrop = -1;
        /// <summary>
        /// The row the drop indicator was last drawn at. EvaluateRowForDrag does not redraw while
        /// the pointer stays on it, and -1 forces a redraw on the next row reached.
        /// </summary>
        private int rowCurrent = -1;
        private int currentTab;
        private int lastbrowserselected;
        private int lastcode = -1;
        private int first;
        private int lastscancodedown;
        private Keys lastDown = Keys.None;
        private Keys moddown = Keys.None;
        /// <summary>
        /// A DragSize box centred on the mouse-down point; the drag starts only once the mouse
        /// leaves it. Rectangle.Empty means the press was not on a row, so no drag starts.
        /// </summary>
        private Rectangle dragBoxFromMouseDown;
        /// <summary>
        /// A one-shot timer that draws the drop indicator 100 ms after the grids are invalidated,
        /// so the line is drawn after they repaint.
        /// </summary>
        private System.Threading.Timer timerDrawLine;

        private OnScreenKeyboard OSKeyboard;
        /// <summary>
        /// The on-screen keyboard's last normal location and size, reused when it opens again. A
        /// location of (0,0) counts as none remembered.
        /// </summary>
        private Point OSKeyboardWindLastLoc;
        private Size OSKeyboardWindLastSize;
        private AdditionalInput frmAddInput;
        private Point AdditionalWindLastLoc;
        private Size AdditionalWindLastSize;

        /// <summary>
        /// Raised by MacroUpdateTrigger after each edit. The constructor subscribes MacroUpdated,
        /// which runs before any handler added later.
        /// </summary>
        public event EventHandler MacroChanged;

        /// <summary>
        /// Opens the editor on a key's press and release macros (either may be null) for the app,
        /// layer and editor mode given. The dialog edits copies: after Save, Mac_press and
        /// Mac_release hold the edited macros; otherwise they are the ones handed in.
        /// </summary>
        public ProgInterface_3(Macro press, Macro release, MWLib.App app, Layer layer, GUIMode mode)
        {
            InitializeComponent();

            pressIn = press;
            releaseIn = release;
            // Edits go to these clones. pressIn and releaseIn are left alone so FormClosing can
            // hand them back when the result is not OK.
            mac_press = ObjectCopier.Clone(press);
            mac_release = ObjectCopier.Clone(release);
            P_App = app;
            P_Layer = layer;
            guiMode = mode;

            labelTextModeDesc.Text = "Type the text the key types.";
            labelKeystrokesDesc.Text = "Press Record and type: each key's down (↓) and up (↑) stroke is recorded. Press Pause to stop. While paused, double-click a Keys row to edit it with Backspace, Delete and the arrow keys.";
            labelshortcutDesc.Text = "Type, drop or browse for a file, a folder or a web address (URL) for the key to open.";
            labelFunctionDesc.Text = "Press Show Functions and choose one; then set its values below.";

            // The grids stay read-only until a recording or an edit begins, which sets the grid's
            // ReadOnly to false; Mono keeps the designer's column flags, so the description
            // columns are opened here to let that edit begin.
            dataGridViewTextBoxColumn2.ReadOnly = false;
            dataGridViewTextBoxColumn4.ReadOnly = false;

            // Subscribed first, so every MacroUpdateTrigger prunes empty elements and enables
            // Save.
            MacroChanged += MacroUpdated;
            // Wires gridPress here so its rows draw element descriptions rather than leftover cell
            // text.
            gridPress.CellFormatting += dataGridView_CellFormatting;
            CreateTimeDelayMacroElement();
            // Set before the grids are filled, because handlers raised while rows are added read
            // gridActive.
            gridActive = gridPress;
            LoadMacros();
            LoadBrowsers();
            // timer1 keeps the make/break checkbox's Enabled state current until FormClosing stops
            // it.
            timer1.Start();
        }

        /// <summary>
        /// After the dialog closes this holds the edited macro on OK and the original otherwise. It
        /// may be null when every element was removed.
        /// </summary>
        public Macro Mac_press
        {
            get { return mac_press; }
            set { mac_press = value; }
        }

        public Macro Mac_release
        {
            get { return mac_release; }
            set { mac_release = value; }
        }

        public GUIMode GuiMode
        {
            get { return guiMode; }
            set { guiMode = value; }
        }

        /// <summary>
        /// Rebuilds both grids from the macros: one row per element (type, description) with the
        /// element in Cells[1].Tag, and the grid's empty row last.
        /// </summary>
        private void LoadMacros()
        {
            // While rows are added, current-cell events must neither show nor edit elements, so
            // the flag is held around both fills.
            showingElement = true;
            FillGrid(gridPress, mac_press);
            FillGrid(gridRelease, mac_release);
            showingElement = false;
        }

        /// <summary>
        /// Clears first, so a null macro leaves only the grid's empty row. Row i carries
        /// MacroElements[i], which RemoveRowElement and the drag handlers rely on.
        /// </summary>
        private void FillGrid(DataGridView grid, Macro macro)
        {
            grid.Rows.Clear();
            if (macro == null)
                return;
            foreach (MacroElement me in macro.MacroElements)
            {
                int row = grid.Rows.Add(ElementType(me), me.Description);
                grid.Rows[row].Cells[1].Tag = me;
            }
        }

        /// <summary>
        /// The flags are tested in this order, so an element with more than one flag set takes the
        /// first one. Anything that is neither Keys, Func nor Link is shown as Text.
        /// </summary>
        private static string ElementType(MacroElement me)
        {
            if (me.isKeycaptureMacro)
                return "Keys";
            if (me.isFunctionMacro)
                return "Func";
            if (me.isShortcutMacro)
                return "Link";
            return "Text";
        }

        /// <summary>
        /// Adds an element to the press or release macro, by the grid's name; pos -1 appends. A
        /// macro that was emptied to null is rebuilt with its state, App and Layer.
        /// </summary>
        private void AddToMacroList(string gridName, MacroElement me, int pos)
        {
            // A grid whose name ends in "Press" selects the press macro; any other name selects
            // the release macro.
            bool press = gridName.EndsWith("Press");
            Macro macro = press ? mac_press : mac_release;
            // A macro that RemoveEmptyMacro set to null is recreated here, so the element always
            // has a macro to go into.
            if (macro == null)
            {
                macro = new MWLib.Macro();
                macro.MacroState = press ? MacroState.Press : MacroState.Release;
                macro.App = P_App;
                macro.Layer = P_Layer;
                if (press)
                    mac_press = macro;
                else
                    mac_release = macro;
            }

            // Appending with -1 matches adding a row at the end; any other pos must equal the
            // target row index to keep rows and elements aligned.
            if (pos == -1)
                macro.MacroElements.Add(me);
            else
                macro.MacroElements.Insert(pos, me);
        }

        // Removes a grid row together with the element at the same index.
        private void RemoveRowElement(DataGridView grid, int row)
        {
            // When the row index is past the element count, only the grid row is removed and the
            // macro is left unchanged.
            Macro macro = (grid == gridPress) ? mac_press : mac_release;
            if (macro != null && row < macro.MacroElements.Count)
                macro.MacroElements.RemoveAt(row);
            grid.Rows.RemoveAt(row);
        }

        // True when an element of this key's macros is a whole-key scriplet.
        private bool ContainsWholeKeyMacro()
        {
            // Both macros are searched and null ones skipped. The result stops text and shortcut
            // elements from being added and blocks row drops.
            foreach (Macro macro in new Macro[] { mac_press, mac_release })
            {
                if (macro == null)
                    continue;
                foreach (MacroElement me in macro.MacroElements)
                    if (me.Scriplet != null && me.Scriplet.wholekey)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Null when there is no current cell or the current row has no element, as with the grid's
        /// empty last row.
        /// </summary>
        private MacroElement CurrentRowElement()
        {
            if (gridActive == null || gridActive.CurrentCell == null)
                return null;
            return gridActive[1, gridActive.CurrentCell.RowIndex].Tag as MacroElement;
        }

        private void MoveToLastRow()
        {
            // The last row is the grid's empty new row, where a new element starts.
            gridActive.CurrentCell = gridActive[1, gridActive.RowCount - 1];
        }

        /// <summary>
        /// Puts a text or shortcut into the element of the current row when it is of that kind,
        /// else into a new element added at the end of the active grid. Empty text removes the
        /// element with its row.
        /// </summary>
        private MacroElement UpdateRowElement(bool shortcut, string text, string description)
        {
            // ShowElement fills the text boxes under showingElement, and their TextChanged
            // handlers arrive here; returning keeps that fill from being written back as an edit.
            if (showingElement || gridActive == null)
                return null;

            MacroElement me = CurrentRowElement();
            // A current row of another kind, such as a Keys row while text is typed, is not
            // overwritten; a new element is made instead.
            if (me != null && (shortcut ? !me.isShortcutMacro : !me.isTextMacro))
                me = null;
            if (me == null)
            {
                // Clearing a box while no matching element exists creates nothing.
                if (text.Length == 0)
                    return null;
                if (ContainsWholeKeyMacro())
                {
                    MessageBox.Show(this, MW.ERR_WHOLEKEYMACRO_EXISTS, "Whole-key Macro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                me = new MacroElement();
                me.isShortcutMacro = shortcut;
                me.isTextMacro = !shortcut;
                AddToMacroList(gridActive.Name, me, -1);
                int newRow = gridActive.Rows.Add(ElementType(me), "");
                gridActive.Rows[newRow].Cells[1].Tag = me;
                // Selecting the new row under the flag keeps CurrentCellChanged from calling
                // ShowElement, which would reset the box being typed in.
                showingElement = true;
                gridActive.CurrentCell = gridActive[1, newRow];
                showingElement = false;
            }

            // Read after any new row is selected, so it is the row of the element being changed.
            int row = gridActive.CurrentCell.RowIndex;
            me.Text = text;
            me.Description = description;
            // Empty text removes the element and its row. For example, deleting the only character
            // of Text[a] leaves no row behind.
            if (text.Length == 0)
            {
                showingElement = true;
                RemoveRowElement(gridActive, row);
                showingElement = false;
            }
            else
                gridActive[1, row].Value = description;
            MacroUpdateTrigger();
            return me;
        }

        /// <summary>
        /// Shows an element in the controls of its tab and selects that tab.
        /// </summary>
        private void ShowElement(MacroElement me)
        {
            // The flag covers every control set below, so their change handlers neither edit the
            // element nor trigger MacroChanged.
            showingElement = true;
            // The box of the other kind is cleared, so it never shows text left over from a
            // previous row.
            textBoxTextMode.Text = (me != null && me.isTextMacro) ? me.Text : "";
            textBoxShortcut.Text = (me != null && me.isShortcutMacro) ? me.Text : "";
            if (me != null)
            {
                if (me.isTextMacro)
                    tabControlMacroType.SelectedTab = tabPageText;
                else if (me.isShortcutMacro)
                {
                    tabControlMacroType.SelectedTab = tabPageShortcut;
                    // An empty WebBrowser means the default browser; any other value is shown as
                    // the specific browser chosen.
                    if (string.IsNullOrEmpty(me.WebBrowser))
                        radioButtonDefaultBrowser.Checked = true;
                    else
                    {
                        radioButtonSpecificBrowser.Checked = true;
                        comboBoxBrowsers.Text = me.WebBrowser;
                    }
                }
                else if (me.isFunctionMacro)
                {
                    tabControlMacroType.SelectedTab = tabPageFunction;
                    ShowFunctionParameters(me);
                }
                else if (me.isKeycaptureMacro)
                    tabControlMacroType.SelectedTab = tabPageKeystrokes;
            }
            showingElement = false;
        }

        private void textBoxTextMode_TextChanged(object sender, EventArgs e)
        {
            string text = textBoxTextMode.Text;
            // Line breaks and tabs are shown with MW's markers. For example, "a\r\nb" gives the
            // description "Text[a" + MW.ReturnStr + "b]".
            UpdateRowElement(false, text, "Text[" + text.Replace("\r\n", MW.ReturnStr).Replace("\t", MW.TabStr) + "]");
        }

        // Typing goes to the text box, so recording pauses (the hook would take the keys).
        private void textBoxTextMode_Enter(object sender, EventArgs e)
        {
            if (btnRecord.Text == "Pause")
                btnRecord_Click(this, null);
        }

        private void textBoxTextMode_MouseClick(object sender, MouseEventArgs e)
        {
            textBoxTextMode_Enter(sender, e);
        }

        private void textBoxTextMode_Leave(object sender, EventArgs e)
        {

        }

        private void textBoxShortcut_TextChanged(object sender, EventArgs e)
        {
            string text = textBoxShortcut.Text;
            // The browser choice is offered for web addresses only.
            bool url = text.StartsWith("http://") || text.StartsWith("https://") || text.StartsWith("www.");
            radioButtonDefaultBrowser.Visible = url;
            radioButtonSpecificBrowser.Visible = url;

            MacroElement me = UpdateRowElement(true, text, "Shortcut[" + text + "]");
            if (me != null)
                me.WebBrowser = (url && radioButtonSpecificBrowser.Checked) ? comboBoxBrowsers.Text : "";
        }

        private void textBoxShortcut_Enter(object sender, EventArgs e)
        {
            textBoxTextMode_Enter(sender, e);
        }

        private void textBoxShortcut_MouseClick(object sender, MouseEventArgs e)
        {
            textBoxTextMode_Enter(sender, e);
        }

        private void textBoxShortcut_Leave(object sender, EventArgs e)
        {

        }

        private void textBoxShortcut_DragOver(object sender, DragEventArgs e)
        {
            // Files and text are accepted as a copy; anything else shows no drop effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        // A dropped file or folder (the first of several) or text becomes the shortcut.
        private void textBoxShortcut_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                textBoxShortcut.Text = ((string[])e.Data.GetData(DataFormats.FileDrop))[0];
            else if (e.Data.GetDataPresent(DataFormats.Text))
                textBoxShortcut.Text = (string)e.Data.GetData(DataFormats.Text);
        }

        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxShortcut.Text = dialog.FileName;
            }
        }

        private void buttonBrowseDir_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxShortcut.Text = dialog.SelectedPath;
            }
        }

        // The installed web browsers, as registered for the Start menu.
        private void LoadBrowsers()
        {
            // The current user's key is read before the machine key, and names already listed are
            // skipped, so each browser appears once.
            foreach (RegistryKey root in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = root.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet"))
                {
                    if (key == null)
                        continue;
                    foreach (string browser in key.GetSubKeyNames())
                        if (!comboBoxBrowsers.Items.Contains(browser))
                            comboBoxBrowsers.Items.Add(browser);
                }
            }
            // Stays disabled until the specific-browser radio button is checked, which enables it
            // in UpdateShortcutBrowser.
            comboBoxBrowsers.Enabled = false;
        }

        // The shortcut in the current row opens in the browser chosen, or in the default one.
        private void UpdateShortcutBrowser()
        {
            // Set before the early return, so the combo follows the radio button even when the
            // current row is not a shortcut.
            comboBoxBrowsers.Enabled = radioButtonSpecificBrowser.Checked;
            MacroElement me = CurrentRowElement();
            if (showingElement || me == null || !me.isShortcutMacro)
                return;
            string browser = radioButtonSpecificBrowser.Checked ? comboBoxBrowsers.Text : "";
            // Only a real change raises MacroChanged; re-choosing the same browser leaves Save as
            // it was.
            if (me.WebBrowser != browser)
            {
                me.WebBrowser = browser;
                MacroUpdateTrigger();
            }
        }

        private void radioButtonDefaultBrowser_CheckedChanged(object sender, EventArgs e)
        {
            UpdateShortcutBrowser();
        }

        private void radioButtonSpecificBrowser_CheckedChanged(object sender, EventArgs e)
        {
            UpdateShortcutBrowser();
        }

        private void comboBoxBrowsers_SelectedValueChanged(object sender, EventArgs e)
        {
            UpdateShortcutBrowser();
        }

        private void tabControlMacroType_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Keys are recorded on the Keystrokes tab only; leaving it pauses recording.
            if (e.TabPage != tabPageKeystrokes && btnRecord.Text == "Pause")
                btnRecord_Click(this, null);
        }

        private void tabControlMacroType_SelectedIndexChanged(object sender, EventArgs e)
        {
            MacroElement me = CurrentRowElement();
            // On the Keystrokes tab a row without keys gives way to the empty last row, where
            // recording starts a new element; the Function tab shows the current function only.
            if (tabControlMacroType.SelectedTab == tabPageKeystrokes && !showingElement && gridActive != null &&
                (me == null || !me.isKeycaptureMacro))
                MoveToLastRow();
            else if (tabControlMacroType.SelectedTab == tabPageFunction && (me == null || !me.isFunctionMacro))
                ShowFunctionParameters(null);
        }

        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView dgw = (DataGridView)sender;
            if (dgw != gridActive)
            {
                // Recording goes to the active grid, so it pauses when the other grid is chosen.
                if (btnRecord.Text == "Pause")
                    btnRecord_Click(this, null);
                // Commits the edit in the grid being left before the other grid becomes active.
                if (gridActive.IsCurrentCellInEditMode)
                    gridActive.EndEdit();
                gridActive = dgw;
            }
            // Header clicks have row index -1 and show nothing.
            if (e.RowIndex >= 0)
                ShowElement(dgw[1, e.RowIndex].Tag as MacroElement);
        }

        private void dataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridView dgw = (DataGridView)sender;
            // Only moves in the active grid show an element; moves made while showingElement is
            // set are ignored.
            if (dgw != gridActive || dgw.CurrentCell == null || showingElement)
                return;
            ShowElement(dgw[1, dgw.CurrentCell.RowIndex].Tag as MacroElement);
        }

        // A Keys row is edited token by token in its cell (see dgw_keyDown).
        private void dataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView dgw = (DataGridView)sender;
            if (e.RowIndex < 0 || !MW.GridCellHasKeyMacro(dgw[1, e.RowIndex]))
                return;
            gridActive = dgw;
            dgw.CurrentCell = dgw[1, e.RowIndex];
            tabControlMacroType.SelectedTab = tabPageKeystrokes;
            // The grids are read-only until an edit begins, and BeginEdit needs this cleared.
            dgw.ReadOnly = false;
            dgw.BeginEdit(false);
        }

        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox tb = e.Control as TextBox;
            if (tb == null)
                return;
            // Removing first keeps each handler attached once, since the grid reuses the same
            // editing TextBox for later edits.
            tb.KeyDown -= dgw_keyDown;
            tb.KeyPress -= dgw_keyPress;
            tb.GotFocus -= EditorGotFocus;
            tb.KeyDown += dgw_keyDown;
            tb.KeyPress += dgw_keyPress;
            tb.GotFocus += EditorGotFocus;

            // The cell shows the description; the editor works on the key tokens themselves.
            MacroElement me = CurrentRowElement();
            if (me != null && me.isKeycaptureMacro)
            {
                tb.Text = me.Text;
                tb.SelectionStart = tb.Text.Length;
            }
        }

        // Mono selects the editor's whole text when it gets the focus, and the next recorded stroke
        // would replace every token; the caret goes to the end instead, as BeginEdit(false) puts it.
        private void EditorGotFocus(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Select(tb.Text.Length, 0);
        }

        // A row with an element shows its description, whatever text an edit left in the cell
        // (the editor itself gets the key tokens in dataGridView_EditingControlShowing).
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView dgw = (DataGridView)sender;
            if (e.ColumnIndex != 1 || e.RowIndex < 0)
                return;
            MacroElement me = dgw[1, e.RowIndex].Tag as MacroElement;
            if (me != null)
            {
                e.Value = me.Description;
                e.FormattingApplied = true;
            }
        }

        private void gridPress_MouseWheel(object sender, MouseEventArgs e)
        {

        }

        private void buttonDelSelected_Click(object sender, EventArgs e)
        {
            if (gridActive.IsCurrentCellInEditMode)
                gridActive.EndEdit();

            List<int> rows = new List<int>();
            foreach (DataGridViewRow row in gridActive.SelectedRows)
                if (!row.IsNewRow)
                    rows.Add(row.Index);
            if (rows.Count == 0)
                return;

            // Bottom-up, so the indexes still to go stay valid.
            rows.Sort();
            rows.Reverse();
            foreach (int row in rows)
            {
                MacroElement me = gridActive[1, row].Tag as MacroElement;
                if (me != null && me.Scriplet != null && me.Scriplet.wholekey &&
                    MessageBox.Show(this, MW.WARN_WHOLEKEYMACRO_DELETE, "Whole-key Macro", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    continue;
                RemoveRowElement(gridActive, row);
            }
            MacroUpdateTrigger();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Commits any pending cell edit before the dialog closes.
            if (gridActive.IsCurrentCellInEditMode)
                gridActive.EndEdit();
            // Setting OK before Close is what makes FormClosing keep the edited macros.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ButtonInterface_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Turns the keyboard hook off and closes the helper windows before the macros are
            // settled.
            KeyboardHookSetState(false, false);
            CloseOSKeyboardCode();
            CloseAdditional();
            timer1.Stop();
            // Any close other than Save, including the window's close box, puts back the macros
            // handed in.
            if (DialogResult != DialogResult.OK)
            {
                mac_press = pressIn;
                mac_release = releaseIn;
            }
        }

        private void dgw_keyDown(Object sender, KeyEventArgs e)
        {
            TextBox tbKeyMacro = (TextBox)sender;

            // Keys already handled are skipped; every other key is marked handled so the editor
            // never types it. While gkh is set, nothing more is done.
            if (e.Handled) { return; }
            e.Handled = true;

            if (gkh == null)
            {
                DataGridViewCell current = gridActive.CurrentCell;
                MacroElement macro = null;
                // Rows without an element, such as the empty last row, cannot be edited token by
                // token.
                if (MW.GridRowHasMacro(current))
                    macro = (MacroElement)current.Tag;
                else
                    return;

                // The selection length is read before it is cleared to zero; SelectionStart keeps
                // its start, so both describe the original selection.
                int selectionlength = tbKeyMacro.SelectionLength;
                tbKeyMacro.SelectionLength = 0;
                int selectionstart = tbKeyMacro.SelectionStart;

                if (e.KeyCode == Keys.Back)
                {
                    if (selectionstart == 0 && selectionlength == 0) { return; }

                    // Each token is its key text followed by a ↓ or ↑ separator, and the n-th
                    // separator matches ScanCodes[n-1]. In "a↓a↑" with the caret at 4, two
                    // separators lie before the caret, so ScanCodes[1] is removed.
                    if (selectionlength == 0)
                    {
                        if (selectionstart == 0) { return; }

                        char[] TextArray = tbKeyMacro.Text.ToCharArray();
                        int UDCSep = 0;

                        for (int i = 0; i < selectionstart; i++)
                        {
                            if (TextArray[i] == '↑' || TextArray[i] == '↓')
                            { UDCSep++; }
                        }

                        if (UDCSep > 0)
                        {
                            if (macro.ScanCodes.Count > 0)
                            {
                                macro.ScanCodes.RemoveAt(UDCSep - 1);
                            }
                        }

                        // Scans back from two before the caret for the previous separator. In
                        // "a↓a↑" with the caret at 4, it finds ↓ at 1, so the token "a↑" starts at
                        // 2 with length 2 and the text becomes "a↓".
                        int LastKeyCodeStartsAt = 0;
                        int LastKeyCodeLength = 0;
                        for (int i = selectionstart-2; i > 0; i--)
                        {
                            if (TextArray[i] == '↑' || TextArray[i] == '↓')
                            {
                                LastKeyCodeLength = selectionstart - 1 - i;
                                LastKeyCodeStartsAt = i + 1;
                                break;
                            }
                        }

                        // No separator lies before the token, so it starts at 0. With the caret at
                        // 2 in "a↓a↑", "a↓" is removed; when the token is the whole text, the
                        // selected rows and their elements are removed instead.
                        if (LastKeyCodeLength == 0 && selectionstart > 0)
                        {
                            LastKeyCodeStartsAt = 0;
                            LastKeyCodeLength = selectionstart;

                            //if entered a reg char and backspace
                            if (LastKeyCodeLength == tbKeyMacro.Text.Length)
                            {
                                //remove row if only one char was entered but backspace was used
                                if (gridActive != null)
                                {
                                    // Removes each selected row except the new row, together with
                                    // the element at the same index in the matching macro.
                                    foreach (DataGridViewRow item in gridActive.SelectedRows)
                                    {
                                        if (!(item.IsNewRow))
                                        {
                                            int index = item.Index;
                                            gridActive.Rows.Remove(item);

                                            if (gridActive == gridPress)
                                            {
                                                if (index >= 0 && index < Mac_press.MacroElements.Count())
                                                {
                                                    Mac_press.MacroElements.RemoveAt(index);
                                                }
                                            }
                                            else if (gridActive == gridRelease)
                                            {
                                                if (index >= 0 && index < Mac_release.MacroElements.Count())
                                                {
                                                    Mac_release.MacroElements.RemoveAt(index);
                                                }
                                            }
                                            MacroUpdateTrigger();
                                        }
                                    }
                                }

                                tbKeyMacro.SelectionStart = 0;
                                return;
                            }

                            // Cuts the token and moves the caret back by its length, then stores
                            // the text and a Keys[...] description on the element.
                            tbKeyMacro.Text = tbKeyMacro.Text.Remove(LastKeyCodeStartsAt, LastKeyCodeLength);

                            tbKeyMacro.SelectionStart = selectionstart - LastKeyCodeLength;
                            macro.Text = tbKeyMacro.Text;
                            macro.Description = "Keys[" + macro.Text + "]";
                            MacroUpdateTrigger();
                            return;
                        }

                        tbKeyMacro.Text = tbKeyMacro.Text.Remove(LastKeyCodeStartsAt, LastKeyCodeLength);

                        tbKeyMacro.SelectionStart = selectionstart - LastKeyCodeLength;
                        macro.Text = tbKeyMacro.Text;
                        macro.Description = "Keys[" + macro.Text + "]";
                        MacroUpdateTrigger();
                    }
                    else
                    {
                        // Counts only separators strictly after the selection start and before its
                        // end, and removes that many scan codes. Selecting all of "a↓b↓" counts
                        // the ↓ at 1 and at 3, so ScanCodes 0 and 1 are removed.
                        char[] TextArray = tbKeyMacro.Text.ToCharArray();

                        int CharCount = 0;
                        int SepCount = 0;
                        int UDCStart = -1;

                        for (int i = 0; i < TextArray.Count(); i++)
                        {
                            if (TextArray[i] == '↑' || TextArray[i] == '↓')
                            {
                                SepCount += 1;
                                if (i > selectionstart && i < (selectionstart + selectionlength))
                                {
                                    CharCount += 1;

                                    if (UDCStart == -1) { UDCStart = SepCount - 1; }
                                }
                            }
                        }

                        if (UDCStart != -1) { macro.ScanCodes.RemoveRange(UDCStart, CharCount); }

                        tbKeyMacro.Text = tbKeyMacro.Text.Remove(selectionstart, selectionlength);
                        tbKeyMacro.SelectionStart = selectionstart;
                        macro.Text = tbKeyMacro.Text;
                        macro.Description = "Keys[" + macro.Text + "]";
                        MacroUpdateTrigger();
                    }
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    // Delete acts only on a selection; a bare caret deletes nothing.
                    if (selectionlength == 0) { return; }
                    if (selectionstart == tbKeyMacro.Text.Length) { return; }

                    char[] TextArray = tbKeyMacro.Text.ToCharArray();

                    int CharCount = 0;
                    int SepCount = 0;
                    int UDCStart = -1;

                    for (int i = 0; i < TextArray.Count(); i++)
                    {
                        if (TextArray[i] == '↑' || TextArray[i] == '↓')
                        {
                            SepCount += 1;
                            if (i > selectionstart && i < (selectionstart + selectionlength))
                            {
                                CharCount += 1;

                                if (UDCStart == -1) { UDCStart = SepCount - 1; }
                            }
                        }
                    }

                    if (UDCStart != -1) { macro.ScanCodes.RemoveRange(UDCStart, CharCount); }

                    tbKeyMacro.Text = tbKeyMacro.Text.Remove(selectionstart, selectionlength);
                    tbKeyMacro.SelectionStart = selectionstart;
                    macro.Text = tbKeyMacro.Text;
                    macro.Description = "Keys[" + macro.Text + "]";
                    MacroUpdateTrigger();
                }

                else if (e.KeyCode == Keys.Right)
                {
                    // Nothing happens at the end of the text.
                    if (selectionstart == tbKeyMacro.Text.Length) { return; }
                    // A '<' opens a multi-character token such as "<name>". The caret jumps past
                    // the closing '>' and its separator (closePos + 2), but only if LegitKeyChar
                    // accepts the name.
                    if (tbKeyMacro.Text[selectionstart] == '<')
                    {
                        int closePos = tbKeyMacro.Text.IndexOf(">", tbKeyMacro.SelectionStart);
                        int openPos = tbKeyMacro.Text.LastIndexOf("<", tbKeyMacro.SelectionStart);
                        if (openPos >= 0 && closePos >= 0 && closePos > openPos)
                        {
                            string str = tbKeyMacro.Text.Substring(openPos + 1, closePos - openPos - 1);
                            if (this.LegitKeyChar(str))
                            {
                                tbKeyMacro.SelectionStart = closePos + 2;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A plain token is one character plus its separator, so the caret moves
                        // two places. At 0 in "a↓b↓" it goes to 2.
                        tbKeyMacro.SelectionStart = (selectionstart + 2);
                        return;
                    }
                }

                else if (e.KeyCode == Keys.Left)
                {
                    // With fewer than two characters before the caret, it goes to the start.
                    if (selectionstart < 2) { tbKeyMacro.SelectionStart = 0; return; }
                    // A '>' two places back means the caret follows "<name>" and its separator.
                    // With "<Ctrl>↓" and the caret at 7, the name is "Ctrl", and if LegitKeyChar
                    // accepts it the caret goes to 0.
                    if (tbKeyMacro.Text[(selectionstart - 2)] == '>')
                    {
                        int closePos = tbKeyMacro.Text.LastIndexOf(">", (tbKeyMacro.SelectionStart - 2));
                        int openPos = tbKeyMacro.Text.LastIndexOf("<", (tbKeyMacro.SelectionStart - 2));
                        if (openPos >= 0 && closePos >= 0 && closePos > openPos)
                        {
                            string str = tbKeyMacro.Text.Substring(openPos + 1, closePos - openPos - 1);
                            if (this.LegitKeyChar(str))
                            {
                                tbKeyMacro.SelectionStart = openPos;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A plain token goes back by its character and separator.
                        tbKeyMacro.SelectionStart = selectionstart - 2;
                    }
                }
            }
        }

        private void dgw_keyPress(Object sender, KeyPressEventArgs e)
        {
            // Swallows every character, so the cell text changes only through dgw_keyDown.
            e.Handled = true;
        }

        private void MacroUpdateTrigger()
        {
            // With the constructor's subscription, this runs MacroUpdated on each edit.
            if (MacroChanged != null)
                MacroChanged(this, new EventArgs());
        }

        //Remove any empty macro in either mac_press or mac_release
        private void RemoveEmptyMacro()
        {
            if (Mac_press != null)
            {
                // Runs backwards so RemoveAt does not shift elements still to be visited.
                for (int i = Mac_press.MacroElements.Count - 1; i >= 0; i--)
                {
                    if (Mac_press.MacroElements[i].Text == String.Empty)
                    {
                        // An empty Keys element is removed only while the active grid's current
                        // cell is on its last row. Other empty elements are removed only when
                        // their CustomMacro list is also empty.
                        if (Mac_press.MacroElements[i].isKeycaptureMacro)
                        {
                            if (gridActive.CurrentCell.RowIndex >= (gridActive.RowCount - 1))
                            {
                                Mac_press.MacroElements.RemoveAt(i);
                            }
                        }
                        else
                        {
                            if (Mac_press.MacroElements[i].CustomMacro.Count == 0)
                            {
                                Mac_press.MacroElements.RemoveAt(i);
                            }
                        }
                    }
                }
                // A macro left with no elements becomes null. Save then hands back null, and
                // AddToMacroList or a drop rebuilds it when needed.
                if (Mac_press.MacroElements.Count == 0)
                {
                    Mac_press = null;
                }
            }

            if (Mac_release != null)
            {
                for (int i = Mac_release.MacroElements.Count - 1; i >= 0; i--)
                {
                    if (Mac_release.MacroElements[i].Text == String.Empty)
                    {
                        if (Mac_release.MacroElements[i].isKeycaptureMacro)
                        {
                            if (gridActive.CurrentCell.RowIndex >= (gridActive.RowCount - 1))
                            {
                                Mac_release.MacroElements.RemoveAt(i);
                            }
                        }
                        else
                        {
                            if (Mac_release.MacroElements[i].CustomMacro.Count == 0)
                            {
                                Mac_release.MacroElements.RemoveAt(i);
                            }
                        }
                    }
                }
                if (Mac_release.MacroElements.Count == 0)
                {
                    Mac_release = null;
                }
            }
        }

        private void MacroUpdated(object sender, EventArgs e)
        {
            RemoveEmptyMacro();

            // Save is enabled from the first change, and the button that read "&Close" after Shown
            // becomes Cancel again.
            buttonSave.Enabled = true;
            buttonCancel.Text = "Cancel";
        }

        private void dataGridView_CellLeave(Object sender, DataGridViewCellEventArgs e)
        {
            DataGridView clickedDataGridView = (DataGridView)sender;
            DataGridViewCell current = null;
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                current = clickedDataGridView[e.ColumnIndex, e.RowIndex];
            }
            else { return; }

            MacroElement macro = (MacroElement)current.Tag;
            // Only on the last row: an element with empty text has its type, tag and description
            // cleared, so the row becomes the blank row again.
            if (macro != null && string.IsNullOrEmpty(macro.Text) && (current.RowIndex + 1) == clickedDataGridView.Rows.Count)
            {
                clickedDataGridView.Rows[current.RowIndex].Cells[0].Value = null;
                clickedDataGridView.Rows[current.RowIndex].Cells[1].Tag = null;
                clickedDataGridView.Rows[current.RowIndex].Cells[1].Value = null;
            }
            // Clears the "ignore" mark that a drop to the other grid puts on the source grid.
            clickedDataGridView.Tag = null;
            clickedDataGridView.Refresh();
        }

        private void dataGridView_CellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
        {
            //For some reason if the user clicks on a button, the datagridview looses focus and the
            //button is never clicked. So I had to detect the clicking of buttons in the seleted cell
            //to toggle the function.
            DataGridViewCell current = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex];

            // When the pause control is active, validation is left to proceed.
            if (this.ActiveControl == rbPause)
                return;

            // The focus stays on the checkbox that opened a helper window while that window's
            // input changes the current cell; only a click in this dialog is handled below.
            // Mono still delivers the click after a cancelled validation, so there is nothing to
            // make up for there.
            if (Form.ActiveForm != this || Type.GetType("Mono.Runtime") != null)
                return;

            // Each checkbox below is set to the opposite of the flag it mirrors, and the cell
            // keeps the focus because validation is cancelled.
            if (this.ActiveControl == checkBoxMakeBreak)
            {//toggle the checkbox value since its one focus was lost
                checkBoxMakeBreak.Checked = !MakeBreakSepActive;
                e.Cancel = true;
                return;
            }

            if (this.ActiveControl == chkTimeDelays)
            {//toggle the checkbox value since its one focus was lost
                chkTimeDelays.Checked = !RecordTimeDelays;
                e.Cancel = true;
                return;
            }

            if (this.ActiveControl == chkAdditional)
            {//toggle the checkbox value since its one focus was lost
                chkAdditional.Checked = !showAdditionalInput;
                e.Cancel = true;
                return;
            }

            if (this.ActiveControl == chkOnScreen)
            {//toggle the checkbox value since its one focus was lost
                chkOnScreen.Checked = !showOSKeyboard;
                e.Cancel = true;
                return;
            }

            // Moving to the delay box while recording pauses the recording.
            if (this.ActiveControl == numericUpDownDelay)
            {
                if (btnRecord.Text == "Pause")
                {
                    btnRecord_Click(this, null);
                    return;
                }
            }
            else if(enterkeycontrol && !RecordTimeDelays) { e.Cancel = true; }
        }
        #region Drag And Drop Macros

        private void dataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            // Get the index of the item the mouse is below.
            DataGridView dgw = (DataGridView)sender;
            rowIndexFromMouseDown = dgw.HitTest(e.X, e.Y).RowIndex;

            if (rowIndexFromMouseDown >= 0)
            {
                // Remember the point where the mouse down occurred. 
                // The DragSize indicates the size that the mouse can move 
                // before a drag event should be started.                
                Size dragSize = SystemInformation.DragSize;

                // Create a rectangle using the DragSize, with the mouse position being
                // at the center of the rectangle.
                dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
                                                               e.Y - (dragSize.Height / 2)),
                                    dragSize);
            }
            else
                // Reset the rectangle if the mouse is not over an item in the DataGridView.
                dragBoxFromMouseDown = Rectangle.Empty;
        }

        private void dataGridView_MouseMove(object sender, MouseEventArgs e)
        {
            DataGridView dgw = (DataGridView)sender;


            // Only a left-button move can start a drag.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // If the mouse moves outside the rectangle, start the drag.
                DataGridView.HitTestInfo hit = dgw.HitTest(e.X, e.Y);
                if (hit.ColumnIndex == -1 || hit.RowIndex == -1)
                { return; }

                DataGridViewCell cur = dgw[1, hit.RowIndex];
                // Rows without an element, such as the blank last row, cannot be dragged.
                if (!MW.GridRowHasMacro(cur))
                { return; }

                if (dragBoxFromMouseDown != Rectangle.Empty &&
                    !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // Proceed with the drag and drop, passing in the list item.                    

                    dgwDragged = dgw;

                    // The row object itself is the drag data; DragDrop reads it back as a
                    // DataGridViewRow.
                    dgw.DoDragDrop(dgw.Rows[rowIndexFromMouseDown], DragDropEffects.Move);
                }
            }
        }

        private void dataGridView_DragDrop(object sender, DragEventArgs e)
        {
            if (ContainsWholeKeyMacro()) { return; } //prevent drag and drop of macros with embedded macros

            // A drop that did not start in these grids is ignored.
            if (dgwDragged == null) return;

            DataGridView dgw = (DataGridView)sender;
            // The mouse locations are relative to the screen, so they must be 
            // converted to client coordinates.
            Point clientPoint = dgw.PointToClient(new Point(e.X, e.Y));

            DataGridView.HitTestInfo dt = dgw.HitTest(clientPoint.X, clientPoint.Y);
            // Get the index of the item the mouse is below.
            rowIndexOfItemUnderMouseToDrop = dt.RowIndex;

            // If the drag operation was a move then remove and insert the row.
            if (e.Effect == DragDropEffects.Move && rowIndexFromMouseDown != -1)
            {
                // The same row object moves, so the element in its Cells[1].Tag travels with it.
                DataGridViewRow rowToMove = e.Data.GetData(
                    typeof(DataGridViewRow)) as DataGridViewRow;

                // Removed from the source grid before it is inserted into the target, since a row
                // can belong to only one grid.
                dgwDragged.Rows.RemoveAt(rowIndexFromMouseDown);
                dgw.Rows.Insert(rowIndexOfItemUnderMouseToDrop, rowToMove);
                // A cross-grid drop marks the source grid "ignore" and clears its current cell;
                // CellLeave clears the mark later.
                if (dgw != dgwDragged) { dgwDragged.Tag = "ignore"; dgwDragged.CurrentCell = null; }
                dgw.CurrentCell = dgw[dt.ColumnIndex, dt.RowIndex];
                gridPress.Invalidate();
                gridRelease.Invalidate();

                // The macros follow the same steps as the rows. Dragging row 0 to row 2 in one
                // grid removes element 0 and inserts it at 2, so element i still matches row i.
                if (dgwDragged.Name.EndsWith("Press"))
                { Mac_press.MacroElements.RemoveAt(rowIndexFromMouseDown); }
                else if (dgwDragged.Name.EndsWith("Release"))
                { Mac_release.MacroElements.RemoveAt(rowIndexFromMouseDown); }

                // An emptied (null) target macro is rebuilt here with its state, App and Layer, as
                // AddToMacroList does.
                if (dgw.Name.EndsWith("Press"))
                {
                    if (Mac_press != null)
                    {
                        Mac_press.MacroElements.Insert(rowIndexOfItemUnderMouseToDrop,
                            (MacroElement)rowToMove.Cells[1].Tag);
                    }
                    else
                    {
                        Mac_press = new MWLib.Macro();
                        Mac_press.MacroState = MacroState.Press;
                        Mac_press.MacroElements.Add((MacroElement)rowToMove.Cells[1].Tag);
                        Mac_press.App = P_App;
                        Mac_press.Layer = P_Layer;
                    }
                }

                if (dgw.Name.EndsWith("Release"))
                {
                    if (Mac_release != null)
                    {
                        Mac_release.MacroElements.Insert(rowIndexOfItemUnderMouseToDrop,
                            (MacroElement)rowToMove.Cells[1].Tag);
                    }
                    else
                    {
                        Mac_release = new MWLib.Macro();
                        Mac_release.MacroState = MacroState.Release;
                        Mac_release.MacroElements.Add((MacroElement)rowToMove.Cells[1].Tag);
                        Mac_release.App = P_App;
                        Mac_release.Layer = P_Layer;
                    }
                }

                MacroUpdateTrigger();

                // The drop target becomes the grid that later edits go to.
                gridActive = dgw;

                // Resets the drag state so the next mouse press starts fresh.
                rowIndexOfItemUnderMouseToDrop = -1;
                rowIndexFromMouseDown = -1;
                rowCurrent = -1;
            }
        }

        private void dataGridView_DragOver(object sender, DragEventArgs e)
        {
            // Only rows dragged from these grids are accepted.
            if (dgwDragged == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // File names and web addresses are refused here; they belong on the shortcut box.
            if ((e.Data.GetDataPresent("FileNameW", false)) ||
                (e.Data.GetDataPresent("UniformResourceLocator", true)))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            DataGridView dgw = (DataGridView)sender;
            // The mouse locations are relative to the screen, so they must be 
            // converted to client coordinates.
            Point clientPoint = dgw.PointToClient(new Point(e.X, e.Y));

            DataGridView.HitTestInfo dt = dgw.HitTest(clientPoint.X, clientPoint.Y);
            // Get the index of the item the mouse is below.
            if (dgw == dgwDragged)
            {
                // In the same grid, a drop is allowed only onto another row that has an element.
                if (dt.RowIndex > -1 &&
                    dt.RowIndex != rowIndexFromMouseDown &&
                    (dgw[1, dt.RowIndex].Tag is MacroElement))
                {
                    EvaluateRowForDrag(dgw, dt.RowIndex, true);
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    EvaluateRowForDrag(dgw, -1, true);
                    e.Effect = DragDropEffects.None;
                    rowCurrent = -1;
                }
            }
            else if (dt.RowIndex > -1)
            {
                // In the other grid, the target row needs an element, unless the grid holds only
                // its blank row.
                if ((dgw[1, dt.RowIndex].Tag is MacroElement) ||
                    (dgw[1, dt.RowIndex].Tag == null && dgw.Rows.Count == 1))
                {
                    EvaluateRowForDrag(dgw, dt.RowIndex, false);
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    EvaluateRowForDrag(dgw, -1, false);
                    e.Effect = DragDropEffects.None;
                    rowCurrent = -1;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Runs on the timer's thread. It disposes the Graphics and Pen after drawing, so each pair
        /// is used for one line only.
        /// </summary>
        private void DrawGridDragIndicator(object obj)
        {
            Indicator SI = (Indicator)obj;

            SI._g.DrawLine(SI._p, SI._x1, SI._y1, SI._x2, SI._y2);
            SI._g.Dispose();
            SI._p.Dispose();
        }

        /// <summary>
        /// Draws on the row's top or bottom edge and records the row in rowCurrent. Both grids are
        /// invalidated to erase the old line, and the new one is drawn 100 ms later.
        /// </summary>
        private void FormatRowForDrag(DataGridView dgw,
                                    int rowIndex,
                                    bool TopOfCell,
                                    Graphics g, Pen p)
        {
            Int32 dtime = 100;//in milliseconds

            Int32 x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            rowCurrent = rowIndex;

            Rectangle r = dgw.GetRowDisplayRectangle(rowIndex, true);
            if (!TopOfCell)
            {
                x1 = r.Left;
                y1 = r.Bottom;
                x2 = r.Right;
                y2 = r.Bottom;
            }
            else
            {
                x1 = r.Left;
                y1 = r.Top;
                x2 = r.Right;
                y2 = r.Top;
            }

            gridPress.Invalidate();
            gridRelease.Invalidate();

            timerDrawLine = new System.Threading.Timer(DrawGridDragIndicator, new Indicator(g, p, x1, y1, x2, y2), dtime, 0);
        }

        /// <summary>
        /// In the same grid a downward move marks the target row's bottom edge and an upward move
        /// its top; in the other grid it is always the top. Dragging row 1 over row 3 draws under
        /// row 3.
        /// </summary>
        private void EvaluateRowForDrag(DataGridView dgw, int rowIndex, bool sameDGW)
        {
            Graphics myGraphics = dgw.CreateGraphics();
            Pen myPen = new Pen(Color.Red, 3);

            // When the pointer stays on rowCurrent, nothing is redrawn, and the new Graphics and
            // Pen are released at the end.
            if (rowIndex != -1)
            {
                if (sameDGW)
                {
                    if (rowIndex > rowIndexFromMouseDown && rowCurrent != rowIndex)
                    { FormatRowForDrag(dgw, rowIndex, false, myGraphics, myPen); return; }
                    else if (rowIndex < rowIndexFromMouseDown && rowCurrent != rowIndex)
                    { FormatRowForDrag(dgw, rowIndex, true, myGraphics, myPen); return; }
                }
                else if (!sameDGW && rowCurrent != rowIndex)
                { FormatRowForDrag(dgw, rowIndex, true, myGraphics, myPen); return; }
            }
            else
                dgw.Invalidate();
            // Not handed to the drag line, so released here.
            myGraphics.Dispose();
            myPen.Dispose();
        }

        #endregion

        private void ButtonInterface_Shown(object sender, EventArgs e)
        {
            // Save stays off until the first MacroChanged; until then the Cancel button reads
            // "&Close".
            buttonSave.Enabled = false;
            buttonCancel.Text = "&Close";

            if (guiMode == GUIMode.Advanced || GuiMode == GUIMode.Advanced_h)
            {
                // In Advanced modes, selecting Function and then Keystrokes raises the tab events
                // again, so the Keystrokes handling runs at start-up.
                if (tabControlMacroType.SelectedTab == tabPageKeystrokes)
                {
                    this.tabControlMacroType.SelectedTab = tabPageFunction;
                    this.tabControlMacroType.SelectedTab = tabPageKeystrokes;
                }
            }
        }

        private void checkBoxMakeBreak_CheckedChanged(object sender, EventArgs e)
        {
            MakeBreakSepActive = checkBoxMakeBreak.Checked;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            bool enableMakeBreak = false;
            try
            {
                // Make/break is offered only on the press grid in New mode, and only when the
                // release macro is null or has fewer than two elements, all of them Keys. One Keys
                // element enables it; one Text element disables it.
                if (gridActive == gridPress && RecordMode == MWLib.RecordingMode.New)
                {
                    if (Mac_release == null)
                    {
                        enableMakeBreak = true;
                    }
                    else if (Mac_release.MacroElements.Count < 2 &&
                             !Mac_release.MacroElements.Any(m => !m.isKeycaptureMacro))
                    {
                        enableMakeBreak = true;
                    }
                    else
                    {
                        enableMakeBreak = false;
                    }
                }
                else
                {
                    enableMakeBreak = false;
                }

                checkBoxMakeBreak.Enabled = enableMakeBreak;
            }
            catch
            {
            }
        }

        private void labelKeystrokesDesc_Click(object sender, EventArgs e)
        {

        }

        private void textBoxShortcut_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void gridRelease_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView clickedDataGridView = (DataGridView)sender;
            DataGridViewCell current = clickedDataGridView.CurrentCell;
            // A click in the type column moves the current cell to the description column of the
            // same row.
            if ((current != null) && (current.ColumnIndex == 0) && (e.RowIndex > -1))
                clickedDataGridView.CurrentCell = clickedDataGridView[1, e.RowIndex];
        }

        private void comboBoxBrowsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            lastbrowserselected = comboBoxBrowsers.SelectedIndex;
        }

        private void numericUpDown1_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs the numeric value-change handler on each key-up, so values typed into the box
            // are handled like a value change.
            FuncNumericUpDown_ValueChanged(sender, null);
        }

        private void txtFunctionText_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Text set while the box is hidden does not change the element.
            if (!tb.Visible) { return; }

            bool Updated = false;
            string description = "";

            if (gridActive != null)
            {
                DataGridViewCell current = gridActive.CurrentCell;

                if (MW.GridRowHasMacro(current))
                {
                    MacroElement macro = (MacroElement)current.Tag;

                    if (macro == null)
                    { return; }

                    if (macro.isFunctionMacro)
                    {
                        // The parameter value is stored in quotes: typing abc stores "abc" with
                        // the quotes.
                        string apostrophe = "\"";
                        string str = apostrophe + tb.Text + apostrophe;
                        // The box's Tag names the parameter it edits.
                        string paramname = tb.Tag.ToString();

                        foreach (Section section in macro.Scriplet.sections)
                        {
                            // Novice modes match against the section's methods; every other mode
                            // uses hwmethods.
                            if (guiMode == GUIMode.Novice || GuiMode == GUIMode.Novice_h)
                            {
                                if (section.methods != null && section.methods.Count > 0)
                                    foreach (Method meth in section.methods)
                                        foreach (ScripletFunc fnc in macro.Functions)
                                        {
                                            // A function is matched by name and a parameter by
                                            // name; the value goes to the FuncParam whose
                                            // ParamIndex equals that parameter's order. Updated is
                                            // set only when the stored value differs.
                                            if (meth.name.Equals(fnc.FuncName))
                                            {
                                                foreach (Parameter param in meth.parameters)
                                                {
                                                    if (param.name.Equals(paramname))
                                                    {
                                                        foreach (FuncParam fnp in fnc.FuncParams)
                                                        {
                                                            if (fnp.ParamIndex == param.order && fnp.ParamVal != str)
                                                            {
                                                                fnp.ParamVal = str;
                                                                Updated = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                // Stops at the first function of this method's name,
                                                // so a later function with the same name is left
                                                // unchanged.
                                                break;
                                            }
                                        }
                            }
                            else
                            {
                                if (section.hwmethods != null && section.hwmethods.Count > 0)
                                    foreach (Method meth in section.hwmethods)
                                        foreach (ScripletFunc fnc in macro.Functions)
                                        {
                                            if (meth.name.Equals(fnc.FuncName))
                                            {
                                                foreach (Parameter param in meth.parameters)
                                                {
                                                    if (param.name.Equals(paramname))
                                                    {
                                                        foreach (FuncParam fnp in fnc.FuncParams)
                                                        {
                                                            if (fnp.ParamIndex == param.order && fnp.ParamVal != str)
                                                            {
                                                                fnp.ParamVal = str;
                                                                Updated = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        }
                            }
                        }
                        // Runs even when no value changed, and the description is read afterwards
                        // for the grid.
                        this.ModifyFunctionMacroElement(ref macro);
                        description = macro.Description;
                    }
                }

                // The grid cell and MacroChanged are updated only when a value actually changed.
                if (Updated)
                {
                    gridActive.CurrentCell.Value = description;
                    gridActive.Refresh();
                    MacroUpdateTrigger();
                }
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        #region OnScreenKeyboard
        private void ShowOSKeyboardCode()
        {
            Point point;
            // With no remembered location, the first opening is placed 20 pixels up and left of
            // label2's screen position.
            if ((OSKeyboardWindLastLoc.X == 0) && (OSKeyboardWindLastLoc.Y == 0))
            {
                Point p = tabControlMacroType.PointToScreen(label2.Location);
                point = new System.Drawing.Point((p.X - 20), (p.Y - 20));
            }
            else
            {
                point = OSKeyboardWindLastLoc;
            }

            OSKeyboard = new OnScreenKeyboard();
            OSKeyboard.StartPosition = FormStartPosition.Manual;
            OSKeyboard.Location = point;
            // The remembered size is used only when both sides are positive.
            if (OSKeyboardWindLastSize.Height > 0 && OSKeyboardWindLastSize.Width > 0)
            { OSKeyboard.Size = OSKeyboardWindLastSize; }

            // The keyboard receives the dialog's current make/break, mode, pause and auto settings
            // before it is shown.
            OSKeyboard.chkmakebreak = MakeBreakSepActive;
            OSKeyboard.recordmode = RecordMode;
            OSKeyboard.userpause = userpause;
            OSKeyboard.chkAuto.Checked = autoDnUp;
            OSKeyboard.myicon = this.Icon;
            OSKeyboard.FormClosed += OSKeyboardClosed;
            OSKeyboard.Show(this);

            // timer2 passes the keyboard's key events to this dialog and notices when the keyboard
            // is hidden.
            timer2.Enabled = true;

            // EnableOnScreen gets true only in New mode.
            if (RecordMode == MWLib.RecordingMode.New)
                EnableOnScreen(true);
            else
                EnableOnScreen(false);
        }

        private void CloseOSKeyboardCode()
        {
            // Does nothing when the keyboard was never opened.
            if (OSKeyboard != null)
            {
                EnableOnScreen(true);
                OSKeyboard.CloseForm();
                timer2.Enabled = false;
            }
        }

        private void OSKeyboardClosed(object sender, FormClosedEventArgs e)
        {
            OnScreenKeyboard osk = this.GetOSKeyboardForm();
            if (osk != null)
            {
                // Bounds of a minimized keyboard are not saved, so the next opening uses its last
                // normal position and size.
                if (osk.WindowState != FormWindowState.Minimized)
                {
                    OSKeyboardWindLastLoc = osk.Location;
                    OSKeyboardWindLastSize = osk.Size;
                }
                autoDnUp = osk.chkAuto.Checked;
            }
        }
        #endregion

        private void timer2_Tick(object sender, EventArgs e)
        {
            if (OSKeyboard != null)
            {
                // A key flagged on the on-screen keyboard is passed on with its scan code and
                // press/release state, and the flag is cleared so it is passed only once.
                if (OSKeyboard.gtriggerevent)
                {
                    SoftKeyboardGlobalHook_KeyEvent(OSKeyboard.gscancode, OSKeyboard.gpressrelease);
                    OSKeyboard.gtriggerevent = false;
                }
                // When the keyboard is hidden, chkOnScreen is unchecked, which runs
                // CloseOSKeyboardCode through its handler.
                if (!OSKeyboard.Visible)
                {
                    chkOnScreen.Checked = false;
                }
            }
        }

        private void chkOnScreen_CheckedChanged(object sender, EventArgs e)
        {
            showOSKeyboard = chkOnScreen.Checked;

            if (showOSKeyboard)
            {
                ShowOSKeyboardCode();
            }
            else
            {
                CloseOSKeyboardCode();
            }
        }

        private void labelRecordstatus_Click(object sender, EventArgs e)
        {

        }

        private void labelScrDesc_DoubleClick(object sender, EventArgs e)
        {

        }

        private void labelScrDesc_Click(object sender, EventArgs e)
        {

        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void btnPaste_Click(object sender, EventArgs e)
        {
            // Pasting applies only to the mouse-absolute functions; for any other function the
            // button does nothing.
            if (groupBoxFunction.Text.Contains("Mouse Absolute") || groupBoxFunction.Text.Contains("Mouse Move Absolute"))
            {
                string m_text = Clipboard.GetText();

                // Text shorter than the ten-character prefix cannot hold coordinates.
                if (m_text.Length < 10)
                {
                    MessageBox.Show("Missing/wrong data in clipboard. Copy coordinates from the Mouse Button/Cursor Utility.", "Mouse Absolute", MessageBoxButtons.OK);
                    return;
                }

                if (m_text.Substring(0, 10) == "MW3 Mouse:")
                {
                    try
                    {
                        //get coords from clipboard
                        int startindex = m_text.IndexOf(":") + 2;
                        int middleindex = m_text.IndexOf(",");
                        string x = m_text.Substring(startindex, (middleindex - startindex));
                        middleindex += 2;
                        string y = m_text.Substring(middleindex, (m_text.Length - middleindex));

                        // Both values are read and Y's range checked before X is set, so wrong
                        // data changes neither.
                        decimal xv = Convert.ToInt64(x), yv = Convert.ToInt64(y);
                        // Convert.ToInt64 raises FormatException or OverflowException for bad
                        // numbers, and setting a NumericUpDown's Value outside its range raises
                        // ArgumentOutOfRangeException; each of these shows the message below.
                        if (yv < numericUpDown2.Minimum || yv > numericUpDown2.Maximum) { throw new ArgumentOutOfRangeException("y"); }
                        numericUpDown1.Value = xv;
                        numericUpDown2.Value = yv;
                    }
                    catch (Exception ex) when (ex is ArgumentOutOfRangeException || ex is FormatException || ex is OverflowException)
                    {
                        MessageBox.Show("Missing/wrong data in clipboard. Copy coordinates from the Mouse Button/Cursor Utility.", "Mouse Absolute", MessageBoxButtons.OK);
                    }
                }
                else
                    MessageBox.Show("Missing/wrong data in clipboard. Copy coordinates from the Mouse Button/Cursor Utility.", "Mouse Absolute", MessageBoxButtons.OK);
            }
        }
    }
}
