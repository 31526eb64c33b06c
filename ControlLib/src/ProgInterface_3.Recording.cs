using MWLib;
using MWLib.SPC;
using MWLib.XML;
using ControlLib.Control_Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows.Forms;

namespace ControlLib.ProgramInterfaces
{
    public partial class ProgInterface_3 : Form, iProgram
    {
        /// <summary>
        /// Records one key press as a (scan code, 1) pair in the current row's Keys element and as
        /// the key's name followed by ↓ in the cell's editing TextBox. kd is fixed true and kp
        /// false here, so only the press branches run; gkh_LorvarioKeyUp follows the same path with
        /// the two values swapped.
        /// </summary>
        private void gkh_LorvarioKeyDown(object sender, System.Windows.Forms.KeyEventArgs e, int scancode, int flags)
        {
            bool kp = false;
            bool kd = true;

            // A press of the key already held as lastDown is dropped, so a held, repeating key
            // adds one stroke rather than many. A release resets lastDown to Keys.None, so
            // pressing the same key again after releasing it is recorded.
            if (e.KeyCode == lastDown)
            {
                if (kd)
                {
                    return;
                }
            }

            // Alt+F1 is consumed without being recorded and clears lastDown, so the next press is
            // never taken for a repeat.
            if (e.KeyData == (Keys.F1 | Keys.Alt))
            {
                lastDown = Keys.None;
                e.Handled = true;
                return;
            }

            var _oldDown = lastDown;

            if (kd)
                lastDown = e.KeyCode;
            else
            {
                lastDown = Keys.None;
                moddown = Keys.None;
            }

            // test if modifier key was released (either before or after key)
            if (moddown == e.KeyCode)
            {
                // moddown is set by gkh_LorvarioKeyUp when a key other than the last pressed one
                // is released, and the next press of that remembered key is swallowed here once.
                // E.g. Shift↓ A↓ Shift↑: A's next repeat press records nothing, and the repeats
                // after it are then dropped by the lastDown check.
                moddown = Keys.None;
                return;
            }

            // Scan codes 157, 181, 183, 184, 199–201, 203, 205, 207–211 and 219–221 are raised by
            // 128, e.g. 199 becomes 327. Every other code passes unchanged, including those with
            // an empty case. The key-up handler repeats the same table, so a press and its release
            // map to the same code.
            int code = scancode;

            switch (code)
            {
                case 199: // 7 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 200: // 8 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 201: // 9 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 203: // 4 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 205: // 6 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 207: // 1 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 208: // 2 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 209: // 3 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 210: // 0 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 211: // Delete (numpad) pressed when NumLock inactive
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 219: // Left Windows pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 157: // Right Control
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 220: // Right Windows pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 221: // Apps/Menu
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 184: // Right Alt
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 181: // Divide (numpad) pressed
                    code = code + 128;
                    break;
                case 183: // Printscreen pressed
                    code = code + 128;
                    break;
                case 182: // Right Shift pressed
                    break;
                case 202: // Minus (numpad) pressed
                    break;
                case 204: // 5 (numpad) pressed with NumLock active
                    break;
                case 206: // Add (numpad) pressed
                    break;
                case 212: // Minus (numpad) pressed
                    break;
                case 213: // Star (numpad) pressed
                    break;
                case 214: // Home pressed
                    break;
                case 215: // Up pressed
                    break;
                case 216: // PageUp pressed
                    break;
                case 217: // Left pressed
                    break;
                case 218: // Right pressed
                    break;
            }

            // Codes 197 and 69 trade places after the table above, so a raw 197 is recorded as 69
            // and a raw 69 as 197.
            if (code == 197)
                code = 69; // Num Lock
            else if (code == 69)
                code = 197; // Break

            // With kp false this always clears moddown; the branch that sets it only runs in
            // gkh_LorvarioKeyUp.
            if (kp)
            {
                if (_oldDown != Keys.None)
                {
                    if (e.KeyCode != _oldDown)
                        moddown = _oldDown;
                }
            }
            else
                moddown = Keys.None;

            // Suspend Enter keydown processing until keyup
            if ((code == 156 || code == 28 || code == 412 || code == 328 || code == 336 || code == 1 || code == 15) & kd)
            {
                // This handler only raises enterkeycontrol for these codes; gkh_LorvarioKeyUp
                // lowers it on the release of the same codes.
                enterkeycontrol = true;
            }
            else if ((code == 80 || code == 72) & kd)
            {
                enterkeycontrol = true;
            }

            // HWKeyboardHookIntercept is true -> Front-LEDs: Toggle not working (SW) 
            if (GuiMode == GUIMode.Backend || GuiMode == GUIMode.Frontend)
            { // HW mode checken
                // In the Backend and Frontend modes, a code above 255 must still name a usable key
                // once the added 128 is taken off. E.g. 327 gives 199, and the stroke is refused
                // with a beep when MW.scantohid[199] is 0 or when the reduced code is still above
                // 255. Codes of 255 or less are not checked.
                if (code > 255)
                { // remove the extended bit
                    int xcode = code - 128;
                    if (xcode > 255 || MW.scantohid[xcode] == 0)
                    {
                        System.Media.SystemSounds.Beep.Play();
                        return;
                    }
                }
            }

            // With delay recording on, a delay element goes before a press whose code differs from
            // the last recorded press. first is 0 until a stroke has been handled since Record, so
            // the opening stroke never gets one. The key-up handler resets lastcode to -1, so
            // every press that follows a release counts as different. The delay uses whatever
            // value numericUpDownDelay shows at that moment.
            if (RecordTimeDelays && lastcode != code && first == 1)
            {
                string txt = numericUpDownDelay.Value.ToString();
                // Functions[0].FuncParams[0] must exist in MLTimeDelay; the scriplet built in
                // CreateTimeDelayMacroElement gives one method with one parameter in each mode's
                // list.
                MacroElement newdelay = ObjectCopier.Clone(MLTimeDelay);
                newdelay.Description = "Delay[" + txt + "]";
                newdelay.Text = "Delay[" + txt + "]";
                newdelay.Functions[0].FuncParams[0].ParamVal = txt;
                // Position -1 appends the delay to the end of the macro list, whichever row was
                // current.
                AddToMacroList(gridActive.CurrentCell.DataGridView.Name, newdelay, -1);
                gridActive.Rows.Add("Func", newdelay.Description);
                // RowCount - 2 is the row just added, the one before the last row. The last row is
                // then made current and edited, so this key starts a new Keys element there.
                gridActive.Rows[gridActive.RowCount - 2].Cells[0].Style.BackColor = Color.Pink;
                gridActive.Rows[gridActive.RowCount - 2].Cells[1].Style.BackColor = Color.Pink;
                gridActive.Rows[gridActive.RowCount - 2].Cells[1].Tag = newdelay;
                // Clears the enterkeycontrol flag that may have just been raised above for this
                // same key.
                enterkeycontrol = false;
                gridActive.CurrentCell = gridActive[1, gridActive.RowCount - 1];
                gridActive.BeginEdit(false);
            }

            // first and lastcode are updated even when no editing TextBox exists and the stroke is
            // then not recorded.
            first = 1;
            lastcode = code;

            DataGridViewCell activeCell = gridActive.CurrentCell;

            // Strokes are written only into the cell editor's TextBox. When the grid is not
            // editing, the press is dropped without being marked handled.
            TextBox txtbox = (TextBox)gridActive.EditingControl;
            if (txtbox == null)
                return;

            bool selected = false;

            if (txtbox.SelectionLength > 0)
            {
                selected = true;
            }
            string oldtext = txtbox.Text;
            int startsel = txtbox.SelectionStart;
            // Any selected text is removed before the new token goes in. oldtext keeps the text as
            // it was, selection included, so that the strokes the selection covered can be
            // counted.
            txtbox.Text = txtbox.Text.Remove(txtbox.SelectionStart, txtbox.SelectionLength);

            if (activeCell != null)
            {
                MacroElement me = null;
                if (activeCell.Tag is MacroElement)
                {
                    // A cell whose Tag already holds an element is extended in place.
                    me = (MacroElement)activeCell.Tag;
                }
                else
                {
                    /* es kann nur 1 Keycapture Macro rein */
                    if (ContainsWholeKeyMacro())
                    {
                        // Only one whole-key macro may exist. The refusal is shown as the row's
                        // error text, and also in a message box for presses.
                        gridActive.CurrentCell.OwningRow.Cells[0].ErrorText = MW.ERR_WHOLEKEYMACRO_EXISTS;
                        if (kd)
                        {
                            MessageBox.Show(this, MW.ERR_WHOLEKEYMACRO_EXISTS, "Whole-key Macro", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        return;
                    }

                    // A cell without an element gets a new Keys element.
                    me = new MacroElement();
                    me.isKeycaptureMacro = true;
                    int pos = -1;
                    // The element is inserted at the current row's index when the grid has more
                    // than two rows and the cell is not in the last row; otherwise -1 appends it.
                    // E.g. with 4 rows and the caret in row 1, the element goes to index 1 of the
                    // macro list.
                    if (gridActive.RowCount > 2 && activeCell.RowIndex != gridActive.RowCount - 1)
                        pos = activeCell.RowIndex;

                    AddToMacroList(activeCell.DataGridView.Name, me, pos);
                    gridActive.Rows[activeCell.RowIndex].Cells[0].Value = "Keys";
                    gridActive.Rows[activeCell.RowIndex].Cells[1].Tag = me;
                }

                if (me != null)
                {
                    int keyState = -1;
                    // MW.scantochar is indexed by the adjusted code, so every code that reaches
                    // here must lie within that array.
                    string newmakestr = MW.scantochar[code];
                    FormatNonAlpaChars(ref newmakestr);

                    if (kd)
                    {
                        keyState = 1;
                        txtbox.Text = txtbox.Text.Insert(startsel, newmakestr + "↓");
                    }
                    else if (kp)
                    {
                        keyState = 0;
                        txtbox.Text = txtbox.Text.Insert(startsel, newmakestr + "↑");
                    }
                    txtbox.SelectionStart = startsel + newmakestr.Length + 1;
                    txtbox.SelectionLength = 0;
                    // Tokens are counted by their arrows. si is the number of arrows from the
                    // caret to the end of the old text, including any removed selection. se is the
                    // number from the caret to the end of the new text, the new token included.
                    // fpos, the number of arrows before the caret, is the new stroke's index in
                    // ScanCodes. E.g. with a↓a↑, the caret after a↓ and b pressed, the new text
                    // a↓b↓a↑ has 3 arrows, 2 of them from the caret, so fpos is 1.
                    int si = oldtext.Substring(startsel).Split(new Char[] { '↓', '↑' }).Length - 1;

                    string[] partsnew = txtbox.Text.Split(new Char[] { '↓', '↑' });
                    int se = txtbox.Text.Substring(startsel).Split(new Char[] { '↓', '↑' }).Length - 1;

                    int arrowsInAll = partsnew.Length - 1;
                    int arrowsFromCaret = se;

                    int fpos = arrowsInAll - arrowsFromCaret;
                    // first part

                    if (selected)
                    {
                        // The strokes the selection covered are removed first, and si − se + 1 is
                        // the number of arrows it held. E.g. with old text a↓b↓c↓ and b↓ selected,
                        // si is 2 and the new text a↓x↓c↓ gives se 2, so one stroke is removed at
                        // index 1 and the new stroke takes its place.
                        me.ScanCodes.RemoveRange(fpos, (si - arrowsFromCaret) + 1);
                    }

                    me.ScanCodes.Insert(fpos, new int[] { code, keyState });
                    // Text is rebuilt from ScanCodes rather than taken from the TextBox, so the
                    // stored element always follows the recorded strokes.
                    me.Text = BuildTextFromSC(me.ScanCodes);
                    me.Description = "Keys[" + me.Text + "]";
                    // Make/break separation is tried only when the stroke was added at the very
                    // end of the text.
                    if ((txtbox.SelectionStart == txtbox.Text.Length))
                    {
                        MakeBreakSeparate(ref me, ref txtbox);
                    }

                    MacroUpdateTrigger();
                    gridActive.Refresh();
                }
            }

            // Only presses update lastscancodedown; the key-up handler leaves it unchanged.
            lastscancodedown = code;
            // e.Handled is only set once a stroke has been recorded; every early return above,
            // except the Alt+F1 case, leaves it as it was.
            e.Handled = true;
        }

        /// <summary>
        /// Records a key release as a (scan code, 0) pair and a name followed by ↑, along the same
        /// path as gkh_LorvarioKeyDown. The differences are these: ignoreWin and ignoreAlt can
        /// swallow releases, a delay goes before every release while delay recording is on,
        /// lastcode is reset, and without an editing TextBox scan code 200 can start editing.
        /// </summary>
        private void gkh_LorvarioKeyUp(object sender, System.Windows.Forms.KeyEventArgs e, int scancode, int flags)
        {
            if (scancode > 0x1ff)
            { // mouse events swallowed
                e.Handled = true;
                return;
            }

            bool kp = true;
            bool kd = false;

            // While ignoreWin is set, every release is skipped until the release of the left
            // Windows key clears it. ignoreAlt works the same way for a release whose modifier is
            // Alt.
            if (ignoreWin)
            {
                if (e.KeyCode == Keys.LWin)
                {
                    ignoreWin = false;
                }
                return;
            }


            if (ignoreAlt)
            {
                if (e.Modifiers == Keys.Alt)
                {
                    ignoreAlt = false;
                }

                return;
            }

            if (e.KeyData == (Keys.F1 | Keys.Alt))
            {
                lastDown = Keys.None;
                e.Handled = true;
                return;
            }

            var _oldDown = lastDown;

            if (kd)
                lastDown = e.KeyCode;
            else
            {
                // A release always clears lastDown so the same key can be recorded again; moddown
                // is cleared here and may be set again below.
                lastDown = Keys.None;
                moddown = Keys.None;
            }

            // test if modifier key was released (either before or after key)
            if (moddown == e.KeyCode)
            {
                moddown = Keys.None;
                return;
            }

            int code = scancode;

            switch (code)
            {
                case 199: // 7 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 200: // 8 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 201: // 9 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 203: // 4 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 205: // 6 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 207: // 1 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 208: // 2 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 209: // 3 (numpad) pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 210: // 0 (numpad) pressed with NumLock active
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 211: // Delete (numpad) pressed when NumLock inactive
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 219: // Left Windows pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 157: // Right Control
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 220: // Right Windows pressed
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 221: // Apps/Menu
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 184: // Right Alt
                    code = code + 128; // set extended bit when HWKeyboardHookIntercept is true
                    break;
                case 181: // Divide (numpad) pressed
                    code = code + 128;
                    break;
                case 183: // Printscreen pressed
                    code = code + 128;
                    break;
                case 182: // Right Shift pressed
                    break;
                case 202: // Minus (numpad) pressed
                    break;
                case 204: // 5 (numpad) pressed with NumLock active
                    break;
                case 206: // Add (numpad) pressed
                    break;
                case 212: // Minus (numpad) pressed
                    break;
                case 213: // Star (numpad) pressed
                    break;
                case 214: // Home pressed
                    break;
                case 215: // Up pressed
                    break;
                case 216: // PageUp pressed
                    break;
                case 217: // Left pressed
                    break;
                case 218: // Right pressed
                    break;
            }

            if (code == 197)
                code = 69; // Num Lock
            else if (code == 69)
                code = 197; // Break

            if (kp)
            {
                // When the released key is not the last key pressed, the last key pressed is
                // remembered in moddown, and gkh_LorvarioKeyDown then drops its next press once.
                // E.g. releasing Shift while A is still held stops A's next repeat from being
                // recorded as a new press.
                if (_oldDown != Keys.None)
                {
                    if (e.KeyCode != _oldDown)
                        moddown = _oldDown;
                }
            }
            else
                moddown = Keys.None;

            // allow Enter keyup
            // Suspend Enter keydown processing until keyup
            if ((code == 156 || code == 28 || code == 412 || code == 1 || code == 336 || code == 328 || code == 15) & kp)
            {
                // Lowers the flag that gkh_LorvarioKeyDown raised for these codes.
                enterkeycontrol = false;
            }
            else if ((code == 80 || code == 72) & kp)
            {
                enterkeycontrol = false;
            }

            // HWKeyboardHookIntercept is true -> Front-LEDs: Toggle not working (SW) 
            if (GuiMode == GUIMode.Backend || GuiMode == GUIMode.Frontend)
            { // HW mode checken
                // This is the same mode check as on a press, so a release is refused with a beep
                // exactly when the matching press was.
                if (code > 0xff)
                { // remove the extended bit
                    int xcode = code - 128;
                    if (xcode > 0xff || MW.scantohid[xcode] == 0)
                    {
                        System.Media.SystemSounds.Beep.Play();
                        return;
                    }
                }
            }

            // Unlike a press, a release gets a delay before it whenever delay recording is on and
            // a stroke has been handled since Record, even when the key is the same. Together with
            // the press rule, one tap of a after another stroke gives a Delay row, an a↓ element,
            // another Delay row and an a↑ element, because each delay moves the cursor to the
            // empty last row.
            if (RecordTimeDelays && first == 1)
            {
                string txt = numericUpDownDelay.Value.ToString();
                MacroElement newdelay = ObjectCopier.Clone(MLTimeDelay);
                newdelay.Description = "Delay[" + txt + "]";
                newdelay.Text = "Delay[" + txt + "]";
                newdelay.Functions[0].FuncParams[0].ParamVal = txt;
                AddToMacroList(gridActive.CurrentCell.DataGridView.Name, newdelay, -1);
                gridActive.Rows.Add("Func", newdelay.Description);
                gridActive.Rows[gridActive.RowCount - 2].Cells[0].Style.BackColor = Color.Pink;
                gridActive.Rows[gridActive.RowCount - 2].Cells[1].Style.BackColor = Color.Pink;
                gridActive.Rows[gridActive.RowCount - 2].Cells[1].Tag = newdelay;
                gridActive.CurrentCell = gridActive[1, gridActive.RowCount - 1];
                gridActive.BeginEdit(false);
            }

            first = 1;
            // -1 matches no key code, so the next key-down always counts as a new code for
            // the delay check.
            lastcode = -1;

            DataGridViewCell activeCell = gridActive.CurrentCell;

            TextBox txtbox = (TextBox)gridActive.EditingControl;

            // Without an editing TextBox the release is dropped, except for scan code 200 while
            // delay recording is on. The 200 is compared before the remapping, which turns it into
            // 328. In that case the Keystrokes tab is selected if the Function tab was showing,
            // and editing begins so that the release is recorded.
            if (txtbox == null)
            {
                if (RecordTimeDelays && scancode == 200)
                {
                    if (this.tabControlMacroType.SelectedTab == this.tabPageFunction)
                    {
                        this.tabControlMacroType.SelectedTab = this.tabPageKeystrokes;
                    }
                    gridActive.ReadOnly = false;
                    gridActive.BeginEdit(false);
                    txtbox = (TextBox)gridActive.EditingControl;
                }
                else
                {
                    return;
                }
            }

            bool selected = false;

            if (txtbox.SelectionLength > 0)
            {
                selected = true;
            }
            string oldtext = txtbox.Text;
            int startsel = txtbox.SelectionStart;
            txtbox.Text = txtbox.Text.Remove(txtbox.SelectionStart, txtbox.SelectionLength);

            if (activeCell != null)
            {

                MacroElement me = null;
                if (activeCell.Tag is MacroElement)
                {
                    me = (MacroElement)activeCell.Tag;
                }
                else
                {
                    /* es kann nur 1 Keycapture Macro rein */

                    if (ContainsWholeKeyMacro())
                    {
                        gridActive.CurrentCell.OwningRow.Cells[0].ErrorText = MW.ERR_WHOLEKEYMACRO_EXISTS;
                        if (kd)
                        {
                            MessageBox.Show(this, MW.ERR_WHOLEKEYMACRO_EXISTS, "Whole-key Macro", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        return;
                    }

                    me = new MacroElement();
                    me.isKeycaptureMacro = true;
                    int pos = -1;
                    if (gridActive.RowCount > 2 && activeCell.RowIndex != gridActive.RowCount - 1)
                        pos = activeCell.RowIndex;

                    AddToMacroList(activeCell.DataGridView.Name, me, pos);
                    gridActive.Rows[activeCell.RowIndex].Cells[0].Value = "Keys";
                    gridActive.Rows[activeCell.RowIndex].Cells[1].Tag = me;
                }

                if (me != null)
                {
                    int keyState = -1;
                    string newmakestr = MW.scantochar[code];
                    FormatNonAlpaChars(ref newmakestr);
                    if (kd)
                    {
                        keyState = 1;
                        txtbox.Text = txtbox.Text.Insert(startsel, newmakestr + "↓");
                    }
                    else if (kp)
                    {
                        // A release is stored with keyState 0, which BuildTextFromSC shows with
                        // MW.UpArrow.
                        keyState = 0;
                        txtbox.Text = txtbox.Text.Insert(startsel, newmakestr + "↑");
                    }
                    txtbox.SelectionStart = startsel + newmakestr.Length + 1;
                    txtbox.SelectionLength = 0;
                    int si = oldtext.Substring(startsel).Split(new Char[] { '↓', '↑' }).Length - 1;

                    string[] partsnew = txtbox.Text.Split(new Char[] { '↓', '↑' });
                    int se = txtbox.Text.Substring(startsel).Split(new Char[] { '↓', '↑' }).Length - 1;

                    int arrowsInAll = partsnew.Length - 1;
                    int arrowsFromCaret = se;

                    int fpos = arrowsInAll - arrowsFromCaret;
                    // first part

                    if (selected)
                    {
                        me.ScanCodes.RemoveRange(fpos, (si - arrowsFromCaret) + 1);
                    }

                    me.ScanCodes.Insert(fpos, new int[] { code, keyState });
                    me.Text = BuildTextFromSC(me.ScanCodes);
                    me.Description = "Keys[" + me.Text + "]";
                    // Only a release at the very end of the text can be moved to the release macro
                    // by MakeBreakSeparate.
                    if ((txtbox.SelectionStart == txtbox.Text.Length))
                    {
                        MakeBreakSeparate(ref me, ref txtbox);
                    }

                    MacroUpdateTrigger();
                    gridActive.Refresh();
                }
            }

            e.Handled = true;
        }

        private void timer3_Tick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Create time delay macro element and add it in list 
        /// </summary>
        private void CreateTimeDelayMacroElement()
        {
            // MLTimeDelay is the template every recorded delay is cloned from, and it is marked as
            // a function element before its scriplet is set.
            MLTimeDelay.isFunctionMacro = true;

            // A Delay.xml in the macros folder takes the place of the built-in delay scriplet. The
            // current mode's method list in that file must hold at least one method with a
            // parameter, because recorded delays write to Functions[0].FuncParams[0].
            string path = Path.Combine(MW.STARTDIR, MW.MACROS_FOLDER) + "\\" + "Delay.xml";

            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                MLTimeDelay.Scriplet = ObjectXMLSerializer<Scriplet>.Load(path);
                var errors = new List<string>();
                // Any error text collected here is not shown.
                LoadScriptletTimeDelay(ref MLTimeDelay, false, ref errors);
                return;
            }

            // Otherwise the delay scriplet is built in code: one button-type section allowed in
            // both software and hardware macros, with one insertDelay method in each of its two
            // method lists.
            Scriplet scriplet = new Scriplet();
            scriplet.app = "";
            scriplet.cid = -1;
            scriplet.display = "This macro inserts a delay. SW (all) or HW (Pi3 and MWII). MWII HW mode supports 500ms increments only.";
            scriplet.HWMacroAllowed = true;
            scriplet.layer = "";
            scriplet.macroname = "Delay";
            scriplet.multiallowed = true;
            scriplet.pid = -1;
            scriplet.SWMacroAllowed = true;
            scriplet.type = "button";
            scriplet.uid = -1;

            Section section = new Section();
            section.Code = "\n    MW3.insertDelay(delay)\n    ";
            section.HWCode = "\n    'HW3.insertDelay(delay)\n    ";
            section.userinput = true;
            section.name = "XKEvent";

            // The hardware method accepts 0–2550 ms, with 500 as default; LoadScriptletTimeDelay
            // uses this list outside the Novice modes.
            Method methodhw = new Method();

            methodhw.name = "insertDelay";
            Parameter pDelayhw = new Parameter();
            pDelayhw.DataType = "int";
            pDelayhw.GUIControl = "Spin1";
            pDelayhw.max = 2550;
            pDelayhw.min = 0;
            pDelayhw.name = "delay";
            pDelayhw.order = 0;
            pDelayhw.title = "Delay";
            pDelayhw.unit = "ms";
            pDelayhw.val = "500";

            methodhw.parameters.Add(pDelayhw);

            section.hwmethods.Add(methodhw);

            // The software method accepts 0–5000 ms, with 500 as default, and is the one used in
            // the Novice modes. Both parameters use Spin1 with order 0, so either one is shown in
            // numericUpDown1.
            Method method = new Method();

            method.name = "insertDelay";
            Parameter pDelay = new Parameter();
            pDelay.DataType = "int";
            pDelay.GUIControl = "Spin1";
            pDelay.max = 5000;
            pDelay.min = 0;
            pDelay.name = "delay";
            pDelay.order = 0;
            pDelay.title = "Delay";
            pDelay.unit = "ms";
            pDelay.val = "500";
            method.parameters.Add(pDelay);

            section.methods.Add(method);

            scriplet.sections.Add(section);
            MLTimeDelay.Scriplet = scriplet;

            var errors1 = new List<string>();
            // Fills MLTimeDelay.Functions from the scriplet without showing the parameters, which
            // gives e.g. the description Delay[500].
            LoadScriptletTimeDelay(ref MLTimeDelay, false, ref errors1);
        }

       
        private void chkTimeDelays_CheckedChanged(object sender, EventArgs e)
        {
            // Both key handlers read RecordTimeDelays at every stroke, so a change takes effect
            // with the next stroke; the checkbox text is red while delays are recorded.
            RecordTimeDelays = chkTimeDelays.Checked;

            if (RecordTimeDelays)
            {
                chkTimeDelays.ForeColor = Color.Red;
            }
            else
            {
                chkTimeDelays.ForeColor = System.Drawing.SystemColors.ControlText;
            }
        }

        private void btnRemoveDelays_Click(object sender, EventArgs e)
        {
            // Removes every delay element from the press and release macros, then joins the
            // neighbouring Keys elements the delays had split. E.g. Keys[a↓], Delay[500], Keys[a↑]
            // becomes Keys[a↓a↑].
            this.Cursor = Cursors.WaitCursor;

            if (mac_press != null)
            {
                // Only elements with exactly one function named insertDelay count as delays. After
                // each removal i is set to -1, so the loop's increment restarts the scan at index
                // 0.
                for (int i = 0; i < mac_press.MacroElements.Count; i++)
                {
                    if ((mac_press.MacroElements[i].isFunctionMacro) &&
                        (mac_press.MacroElements[i].Functions.Count == 1) &&
                        (mac_press.MacroElements[i].Functions[0].FuncName == "insertDelay"))
                    {
                        mac_press.MacroElements.RemoveAt(i);
                        i = -1;
                    }
                }

                for (int i = 0; i < mac_press.MacroElements.Count; i++)
                {
                    if ((mac_press.MacroElements[i].isKeycaptureMacro))
                    {
                        // The last element has no neighbour to join.
                        if (i >= mac_press.MacroElements.Count - 1)
                            break;
                        if ((mac_press.MacroElements[i + 1].isKeycaptureMacro))
                        {
                            // The next element's strokes and text are appended to this one and the
                            // next element is removed. i = -1 then restarts the scan, so a run of
                            // three or more Keys elements ends up as one.
                            string t1 = mac_press.MacroElements[i].Text;
                            string de = "Keys[" + t1;
                            t1 += mac_press.MacroElements[1 + i].Text;
                            de += mac_press.MacroElements[1 + i].Text;
                            for (int z = 0; z < mac_press.MacroElements[1 + i].ScanCodes.Count; z++)
                            {
                                mac_press.MacroElements[i].ScanCodes.Add(mac_press.MacroElements[i + 1].ScanCodes[z]);
                            }
                            mac_press.MacroElements.RemoveAt(1 + i);
                            de += "]";
                            mac_press.MacroElements[i].Description = de;
                            mac_press.MacroElements[i].Text = t1;
                            i = -1;
                        }
                    }
                }
            }

            if (mac_release != null)
            {

                // The release macro gets the same two passes as the press macro.
                for (int i = 0; i < mac_release.MacroElements.Count(); i++)
                {
                    if ((mac_release.MacroElements[i].isFunctionMacro) &&
                        (mac_release.MacroElements[i].Functions.Count == 1) &&
                        (mac_release.MacroElements[i].Functions[0].FuncName == "insertDelay"))
                    {
                        mac_release.MacroElements.RemoveAt(i);
                        i = -1;
                    }
                }

                for (int i = 0; i < mac_release.MacroElements.Count; i++)
                {
                    if ((mac_release.MacroElements[i].isKeycaptureMacro))
                    {
                        if (i >= mac_release.MacroElements.Count - 1)
                            break;
                        if ((mac_release.MacroElements[i + 1].isKeycaptureMacro))
                        {
                            string t1 = mac_release.MacroElements[i].Text;
                            string de = "Keys[" + t1;
                            t1 += mac_release.MacroElements[1 + i].Text;
                            de += mac_release.MacroElements[1 + i].Text;
                            for (int z = 0; z < mac_release.MacroElements[1 + i].ScanCodes.Count; z++)
                            {
                                mac_release.MacroElements[i].ScanCodes.Add(mac_release.MacroElements[i + 1].ScanCodes[z]);
                            }
                            mac_release.MacroElements.RemoveAt(1 + i);
                            de += "]";
                            mac_release.MacroElements[i].Description = de;
                            mac_release.MacroElements[i].Text = t1;
                            i = -1;
                        }
                    }
                }
            }

            // LoadMacros rebuilds the grids from the changed lists. Save is then enabled and the
            // cursor is placed in the press grid's last row.
            LoadMacros();
            buttonSave.Enabled = true;
            buttonCancel.Text = "Cancel";
            gridPress.CurrentCell = gridPress[1, gridPress.RowCount - 1];
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The button's text holds the recording state: Record means paused and Pause means
        /// recording, and each click switches both the keyboard hook and the text. Whatever the
        /// state, the active grid is opened for editing, or the press grid when none is active,
        /// because strokes are only recorded into the cell editor's TextBox.
        /// </summary>
        public void btnRecord_Click(object sender, EventArgs e)
        {
            if (btnRecord.Text == "Record")
            {
                KeyboardHookSetState(true, false);
                btnRecord.Text = "Pause";
                btnRecord.Image = pictureBox1.Image;
            }
            else if (btnRecord.Text == "Pause")
            {
                KeyboardHookSetState(false, false);
                btnRecord.Text = "Record";
                btnRecord.Image = pictureBox2.Image;
            }
            if (gridActive != null)
            {
                gridActive.ReadOnly = false;
                gridActive.BeginEdit(false);
            }
            else
            {
                gridPress.ReadOnly = false;
                gridPress.BeginEdit(false);
            }
        }

        private void labelFunctionDesc_Click(object sender, EventArgs e)
        {

        }

        private void numericUpDownDelay_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void numericUpDownDelay_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txtFunctionText_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void chkAdditional_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box opens the additional-input window; clearing it closes the window
            // through its CloseForm.
            showAdditionalInput = chkAdditional.Checked;
            if (showAdditionalInput)
            {
                ShowAdditionalCode();
            }
            else
            {
                CloseAdditional();
            }
        }
        private void ShowAdditionalCode()
        {
            Point newloc;

            // The window reopens where it was last closed. A saved location of (0, 0) counts as
            // none saved, and the window is then placed 20 pixels up and left of label2's
            // position, mapped to the screen through the tab control.
            if (AdditionalWindLastLoc.X == 0 && AdditionalWindLastLoc.Y == 0)
            {
                Point ap = this.tabControlMacroType.PointToScreen(label2.Location);
                newloc = new Point(ap.X - 20, ap.Y - 20);
            }
            else
            {
                newloc = AdditionalWindLastLoc;
            }

            frmAddInput = new AdditionalInput();
            frmAddInput.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            frmAddInput.Location = newloc;
            // The last size is restored only when both its sides are positive.
            if (AdditionalWindLastSize.Height > 0 && AdditionalWindLastSize.Width > 0)
            {
                frmAddInput.Size = AdditionalWindLastSize;
            }
            // A running recording is paused before the window opens, through the same click
            // handler the record button uses.
            if (this.btnRecord.Text == "Pause")
            {
                this.btnRecord_Click(this, null);
            }

            frmAddInput.tabControl1.SelectedIndex = currentTab;
            frmAddInput.myproginterface = this;
            // AdditionalInputClosed stores the position, size and tab for the next
            // ShowAdditionalCode.
            frmAddInput.FormClosed += new FormClosedEventHandler(AdditionalInputClosed);
            frmAddInput.Show(this);
        }

        private void CloseAdditional()
        {
            if (frmAddInput != null)
                frmAddInput.CloseForm();
        }
        private void AdditionalInputClosed(object sender, FormClosedEventArgs e)
        {
            AdditionalInput aif = this.GetAdditionalInputForm();
            if (aif != null)
            {
                // The position and size of a minimized form do not describe its normal window, so
                // they are kept only when it is not minimized; the selected tab is saved either
                // way.
                if (aif.WindowState != FormWindowState.Minimized)
                {
                    AdditionalWindLastLoc = aif.Location;
                    AdditionalWindLastSize = aif.Size;
                }
                currentTab = aif.tabControl1.SelectedIndex;
            }
        }

        public void AdditionalInputApply()
        {
            // The cursor is put on the grid's empty last row first, so the generated strokes start
            // a new Keys element there. thistab selects what is typed, and any value other than 0,
            // 1 or 2 adds nothing.
            this.gridActive.CurrentCell = this.gridActive[1, this.gridActive.RowCount - 1];
            switch (frmAddInput.thistab)
            {
                case 0: // richtext
                    RichtextMacro(frmAddInput.thistext);
                    break;
                case 1: // altcode
                    AltCodeMacro(frmAddInput.thisaltcode);
                    break;
                case 2: // shortcut
                    ShortcutsMacro(frmAddInput.thisshortcut);
                    break;
                default:
                    break;
            }
            MacroUpdateTrigger();
            // Marks the edited cell as changed and puts the cursor back on the grid's last row.
            this.gridActive.NotifyCurrentCellDirty(true);
            this.gridActive.CurrentCell = this.gridActive[1, this.gridActive.RowCount - 1];
        }

        /// <summary>
        /// Types a digit string while scan code 56 is held. kc gives the scan code sent for each
        /// decimal digit, and each digit is pressed and released in turn. E.g. "65" sends a 56
        /// press, 77 press and release, 76 press and release, then the 56 release. An empty string
        /// sends only the 56 press and release, and any character that is not a digit makes
        /// Convert.ToInt16 throw a FormatException.
        /// </summary>
        private void AltCodeMacro(string thisaltcode)
        {
            int k;
            string output;
            int altkey;

            int[] kc = new int[10];

            kc[0] = 82;
            kc[1] = 79;
            kc[2] = 80;
            kc[3] = 81;
            kc[4] = 75;
            kc[5] = 76;
            kc[6] = 77;
            kc[7] = 71;
            kc[8] = 72;
            kc[9] = 73;

            this.SoftKeyboardGlobalHook_KeyEvent(56, 1);

            output = thisaltcode;

            while (output.Length > 0)
            {
                k = Convert.ToInt16(output.Substring(0, 1));
                altkey = kc[k];
                SoftKeyboardGlobalHook_KeyEvent(altkey, 1);
                SoftKeyboardGlobalHook_KeyEvent(altkey, 0);
                output = output.Remove(0, 1);
            }
            this.SoftKeyboardGlobalHook_KeyEvent(56, 0);

            // Unchecks the window's last chosen symbol button once the code has been sent.
            this.frmAddInput.lastrbsymbol.Checked = false;

        }

        /// <summary>
        /// Sends one of 24 predefined shortcuts, chosen by index. Each entry is a comma-separated
        /// list of scan codes sent in order: a value above 512 is the release of that value minus
        /// 512, and any other value is a press. So "29, 46, 558, 541" presses 29, presses 46,
        /// releases 46 and releases 29. Indices 24–99 hold empty strings and send nothing, and an
        /// index outside 0–99 throws IndexOutOfRangeException.
        /// </summary>
        private void ShortcutsMacro(int thisshortcut)
        {
            string thisshort;
            string[] shortcut = new string[100];

            for (int i = 0; i < 100; i++)
            {
                shortcut[i] = "";
            }

            shortcut[0] = "29, 46, 558, 541";               // Ctrl-C (Copy)
            shortcut[1] = "29, 45, 557, 541";               // Ctrl-X (Cut)
            shortcut[2] = "29, 47, 559, 541";               // Ctrl-V (Past)
            shortcut[3] = "29, 44, 556, 541";               // Ctrl-Z (Undo)
            shortcut[4] = "29, 21, 533, 541";               // Ctrl-Y (Redo)
            shortcut[5] = "29, 30, 542, 541";               // Ctrl-A (Select All)
            shortcut[6] = "29, 33, 545, 541";               // Ctrl-F (Find)
            shortcut[7] = "29, 17, 529, 541";               // Ctrl-W (Close Window or Tab)
            shortcut[8] = "219, 32, 544, 731";              // WIN-D (Show desktop)
            shortcut[9] = "219, 200, 712, 731";             // WIN-UP (Maximize window)
            shortcut[10] = "219, 208, 720, 731";            // WIN-DOWN (Minimize window)
            shortcut[11] = "219, 203, 715, 731";            // WIN-LEFT (Maximize window to left)
            shortcut[12] = "219, 205, 717, 731";            // WIN-RIGHT (Maximize window to right)
            shortcut[13] = "56, 15, 527, 568";              // ALT-TAB (Switch to other window)
            shortcut[14] = "56, 62, 574, 568";              // ALT-F4 (Close window)
            shortcut[15] = "219, 45, 557, 731";             // WIN-X (Windows mobility center)
            shortcut[16] = "219, 12, 524, 731";             // WIN-  (Zoom Out)
            shortcut[17] = "219, 13, 525, 731";             // WIN-+ (Zoom In)
            shortcut[18] = "219, 1, 513, 731";              // WIN-ESC (Zoom Off)
            shortcut[19] = "219, 42, 31, 543, 554, 731";    // WIN-S-S (Screen clipping)
            shortcut[20] = "219, 212, 724, 731";            // WIN-Del (Close Windows)
            shortcut[21] = "219, 18, 530, 731";             // WIN-E (Open Explorer Window)
            shortcut[22] = "219, 38, 550, 731";             // WIN-L (Lock Windows)
            shortcut[23] = "29, 42, 1, 513, 554, 541";      // Ctrl-S-S-S (Page Capture)

            thisshort = shortcut[thisshortcut];
            while (thisshort.Length != 0)
            {
                // Each pass takes the text before the next comma and removes it along with the
                // comma; the last value, with no comma after it, ends the loop.
                int i = thisshort.IndexOf(",");
                if (i != -1)
                {
                    int sc = Convert.ToInt16(thisshort.Substring(0, i).Trim());
                    if (sc > 512)
                    {
                        this.SoftKeyboardGlobalHook_KeyEvent(sc-512, 0);
                    }
                    else
                    {
                        this.SoftKeyboardGlobalHook_KeyEvent(sc, 1);
                    }
                    thisshort = thisshort.Remove(0, i + 1).Trim();
                }
                else
                {
                    int sc = Convert.ToInt16(thisshort.Trim());
                    if (sc > 512)
                    {
                        this.SoftKeyboardGlobalHook_KeyEvent(sc - 512, 0);
                    }
                    else
                    {
                        this.SoftKeyboardGlobalHook_KeyEvent(sc, 1);
                    }
                    thisshort = "";
                }
            }

            // Unchecks the window's last chosen shortcut button once the keys have been sent.
            this.frmAddInput.lastrbshortcut.Checked = false;
        }

        /// <summary>
        /// Types text as scan codes. charConvert gives the key for each printable ASCII character
        /// (32–126), and shift marks the characters typed with scan code 42 held. 42 is pressed
        /// before the first character that needs it, kept down through a run of such characters,
        /// released before the next character that does not need it, and released at the end. A
        /// newline sends 28 and a tab sends 15, each pressed and released; any other character,
        /// such as a carriage return or anything above 126, is skipped.
        /// </summary>
        private void RichtextMacro(string thisrichtext)
        {
            // Entries left at 0 and false cover the codes 0–31 and 127, which the loop never looks
            // up.
            bool[] shift = new bool[128];
            int[] charConvert = new int[128];
            bool lshift = false;
            string currentsym;

            for (int i = 0; i < 128; i++)
            {
                shift[i] = false;
                charConvert[i] = 0;
            }

            charConvert[32] = 57;
            charConvert[33] = 2;
            charConvert[34] = 40;
            charConvert[35] = 4;
            charConvert[36] = 5;
            charConvert[37] = 6;
            charConvert[38] = 8;
            charConvert[39] = 40;
            charConvert[40] = 10;
            charConvert[41] = 11;
            charConvert[42] = 9;
            charConvert[43] = 13;
            charConvert[44] = 51;
            charConvert[45] = 12;
            charConvert[46] = 52;
            charConvert[47] = 53;
            charConvert[48] = 11;
            charConvert[49] = 2;
            charConvert[50] = 3;
            charConvert[51] = 4;
            charConvert[52] = 5;
            charConvert[53] = 6;
            charConvert[54] = 7;
            charConvert[55] = 8;
            charConvert[56] = 9;
            charConvert[57] = 10;
            charConvert[58] = 39;
            charConvert[59] = 39;
            charConvert[60] = 51;
            charConvert[61] = 13;
            charConvert[62] = 52;
            charConvert[63] = 53;
            charConvert[64] = 3;
            charConvert[65] = 30;
            charConvert[66] = 48;
            charConvert[67] = 46;
            charConvert[68] = 32;
            charConvert[69] = 18;
            charConvert[70] = 33;
            charConvert[71] = 34;
            charConvert[72] = 35;
            charConvert[73] = 23;
            charConvert[74] = 36;
            charConvert[75] = 37;
            charConvert[76] = 38;
            charConvert[77] = 50;
            charConvert[78] = 49;
            charConvert[79] = 24;
            charConvert[80] = 25;
            charConvert[81] = 16;
            charConvert[82] = 19;
            charConvert[83] = 31;
            charConvert[84] = 20;
            charConvert[85] = 22;
            charConvert[86] = 47;
            charConvert[87] = 17;
            charConvert[88] = 45;
            charConvert[89] = 21;
            charConvert[90] = 44;
            charConvert[91] = 26;
            charConvert[92] = 43;
            charConvert[93] = 27;
            charConvert[94] = 7;
            charConvert[95] = 12;

            charConvert[96] = 41;
            charConvert[97] = 30;
            charConvert[98] = 48;
            charConvert[99] = 46;
            charConvert[100] = 32;
            charConvert[101] = 18;
            charConvert[102] = 33;
            charConvert[103] = 34;
            charConvert[104] = 35;
            charConvert[105] = 23;
            charConvert[106] = 36;
            charConvert[107] = 37;
            charConvert[108] = 38;
            charConvert[109] = 50;
            charConvert[110] = 49;
            charConvert[111] = 24;
            charConvert[112] = 25;
            charConvert[113] = 16;
            charConvert[114] = 19;
            charConvert[115] = 31;
            charConvert[116] = 20;
            charConvert[117] = 22;
            charConvert[118] = 47;
            charConvert[119] = 17;
            charConvert[120] = 45;
            charConvert[121] = 21;
            charConvert[122] = 44;
            charConvert[123] = 26;
            charConvert[124] = 43;
            charConvert[125] = 27;
            charConvert[126] = 41;

            shift[33] = true;
            shift[34] = true;
            shift[35] = true;
            shift[36] = true;
            shift[37] = true;
            shift[38] = true;
            shift[40] = true;
            shift[41] = true;
            shift[42] = true;
            shift[43] = true;
            shift[58] = true;
            shift[60] = true;
            shift[62] = true;
            shift[63] = true;
            shift[64] = true;
            for (int i = 65; i < 91; i++)
            {
                shift[i] = true;
            }
            shift[94] = true;
            shift[95] = true;
            shift[123] = true;
            shift[124] = true;
            shift[125] = true;
            shift[126] = true;

            List<int> charlist = new List<int>();
            lshift = false;

            // E.g. "Hi!" sends a 42 press, 35 press and release, the 42 release, 23 press and
            // release, a 42 press, 2 press and release, and the final 42 release.
            while (thisrichtext.Length > 0)
            {
                currentsym = thisrichtext.Substring(0, 1);
                thisrichtext = thisrichtext.Remove(0, 1);
                int asc = currentsym[0];

                // directly handle linebreak and tabulator
                if (currentsym == "\n")
                {
                    // A newline or tab leaves the held state of 42 unchanged.
                    SoftKeyboardGlobalHook_KeyEvent(28, 1);
                    SoftKeyboardGlobalHook_KeyEvent(28, 0);
                }
                else if (currentsym == "\t")
                {
                    SoftKeyboardGlobalHook_KeyEvent(15, 1);
                    SoftKeyboardGlobalHook_KeyEvent(15, 0);
                }
                else if (asc > 31 && asc < 127)
                {
                    if (shift[asc])
                    {
                        if (!lshift)
                        {
                            SoftKeyboardGlobalHook_KeyEvent(42, 1);
                            lshift = true;
                        }
                    }
                    else
                    {
                        if (lshift)
                        {
                            SoftKeyboardGlobalHook_KeyEvent(42, 0);
                            lshift = false;
                        }
                    }

                    SoftKeyboardGlobalHook_KeyEvent(charConvert[asc], 1);
                    SoftKeyboardGlobalHook_KeyEvent(charConvert[asc], 0);
                }
            }

            if (lshift)
            {
                SoftKeyboardGlobalHook_KeyEvent(42, 0);
                lshift = false;
            }

            // The window's text is cleared once it has been typed.
            frmAddInput.textBox1.Text = "";
            frmAddInput.thistext = "";
        }

        /// <summary>
        /// Record (true) hands the keyboard hook's events to gkh_LorvarioKeyDown/Up; pause (false)
        /// releases the hook. Recording starts in a Keys row or the empty last row.
        /// </summary>
        private void KeyboardHookSetState(bool record, bool hwIntercept)
        {
            // hwIntercept selects the hardware intercept of the operating system's hook; the
            // stand-in hook (stubs/) has no such mode.
            if (record)
            {
                // Starting while a hook already exists does nothing, so the handlers are never
                // attached twice.
                if (gkh != null)
                    return;
                // The cursor is first moved onto a Keys row or the empty last row. first = 0 keeps
                // a delay from going before the first stroke, and lastcode = -1 matches no code.
                SelectKeysRow();
                first = 0;
                lastcode = -1;
                gkh = new GlobalKeyboardHook();
                gkh.KeyDown += gkh_LorvarioKeyDown;
                gkh.KeyUp += gkh_LorvarioKeyUp;
                // CommitRecordedRow is attached after the recording handlers, so when the event
                // calls handlers in subscription order it sees the row they have just filled.
                gkh.KeyDown += CommitRecordedRow;
                gkh.KeyUp += CommitRecordedRow;
                labelRecordstatus.Text = "Recording";
            }
            else if (gkh != null)
            {
                // Pausing detaches all four handlers and disposes the hook, and the next Record
                // creates a new one.
                gkh.KeyDown -= gkh_LorvarioKeyDown;
                gkh.KeyUp -= gkh_LorvarioKeyUp;
                gkh.KeyDown -= CommitRecordedRow;
                gkh.KeyUp -= CommitRecordedRow;
                gkh.Dispose();
                gkh = null;
                labelRecordstatus.Text = "Paused";
            }
        }

        // Key strokes extend a Keys element only; from any other row they go to the empty last row.
        private void SelectKeysRow()
        {
            MacroElement me = CurrentRowElement();
            if (gridActive.CurrentCell == null || (me != null && !me.isKeycaptureMacro))
                MoveToLastRow();
        }

        private void rbRecord_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // Shared by the radio buttons. It clicks btnRecord only when the newly checked button
            // disagrees with the current state: rbRecord checked while the button reads Record, or
            // another button checked while it does not. Unchecking also raises the event, but is
            // ignored.
            if (rb.Checked && ((rb == rbRecord) == (btnRecord.Text == "Record")))
                btnRecord_Click(this, null);
        }

        /// <summary>
        /// The key text of scan codes: one token a stroke, the key's name followed by ↓ (press) or
        /// ↑ (release), e.g. "a↓a↑" or "&lt;Enter&gt;↓".
        /// </summary>
        private string BuildTextFromSC(List<int[]> scanCodes)
        {
            string text = "";
            foreach (int[] sc in scanCodes)
            {
                string name = MW.scantochar[sc[0]];
                FormatNonAlpaChars(ref name);
                // sc[0] indexes MW.scantochar and sc[1] is 1 for a press; any other value is shown
                // as a release.
                text += name + (sc[1] == 1 ? MW.DownArrow : MW.UpArrow);
            }
            return text;
        }

        // Key names longer than one character are bracketed, e.g. <Enter>.
        private void FormatNonAlpaChars(ref string keyText)
        {
            if (keyText.Length > 1)
                keyText = "<" + keyText + ">";
        }

        private bool LegitKeyChar(string keyName)
        {
            // Array.IndexOf compares with string equality, so the match is exact and
            // case-sensitive.
            return Array.IndexOf(MW.scantochar, keyName) >= 0;
        }

        /// <summary>
        /// With make/break separation on, an upstroke that ends the press element moves to a Keys
        /// element of the release macro; a later downstroke takes the moved upstrokes back in front
        /// of it, so only the trailing upstrokes stay in the release macro.
        /// </summary>
        private void MakeBreakSeparate(ref MacroElement me, ref TextBox tb)
        {
            // Nothing moves unless separation is on, strokes are going into the press grid and the
            // element holds at least one stroke.
            if (!MakeBreakSepActive || gridActive != gridPress || me.ScanCodes.Count == 0)
                return;

            // makeBreakElement is reused only while the release macro still contains it; otherwise
            // the next moved upstroke creates a new element.
            MacroElement rel = makeBreakElement;
            if (rel != null && (mac_release == null || !mac_release.MacroElements.Contains(rel)))
                rel = null;
            int last = me.ScanCodes.Count - 1;
            if (me.ScanCodes[last][1] == 0)
            {
                // An element holding only this upstroke (as after a delay row) keeps it.
                if (last == 0)
                    return;
                // The first moved upstroke creates a Keys element at the end of the release macro
                // and its grid, and remembers it in makeBreakElement.
                if (rel == null)
                {
                    rel = new MacroElement();
                    rel.isKeycaptureMacro = true;
                    AddToMacroList(gridRelease.Name, rel, -1);
                    int row = gridRelease.Rows.Add("Keys", "");
                    gridRelease.Rows[row].Cells[1].Tag = rel;
                    makeBreakElement = rel;
                }
                // The upstroke leaves the end of the press element and is appended to the release
                // element. E.g. pressing and releasing a leaves a↓ in the press row and a↑ in the
                // release row.
                rel.ScanCodes.Add(me.ScanCodes[last]);
                me.ScanCodes.RemoveAt(last);
            }
            else if (rel != null && rel.ScanCodes.Count > 0)
            {
                // A new downstroke pulls the moved upstrokes back in front of itself. E.g. with a↑
                // moved out, pressing b turns the press element into a↓a↑b↓ and empties the
                // release element.
                me.ScanCodes.InsertRange(last, rel.ScanCodes);
                rel.ScanCodes.Clear();
            }
            else
                return;

            me.Text = BuildTextFromSC(me.ScanCodes);
            me.Description = "Keys[" + me.Text + "]";
            // The TextBox is rewritten from the element and its caret set to the end, because the
            // text just typed no longer matches the element's strokes.
            tb.Text = me.Text;
            tb.SelectionStart = tb.Text.Length;
            rel.Text = BuildTextFromSC(rel.ScanCodes);
            rel.Description = "Keys[" + rel.Text + "]";
            // An emptied release element loses its row.
            if (rel.ScanCodes.Count == 0)
                RemoveRowElement(gridRelease, mac_release.MacroElements.IndexOf(rel));
            gridRelease.Refresh();
        }

        /// <summary>
        /// Records one press (1) or release (0) of a scan code from the on-screen keyboard or the
        /// additional-input window, as the keyboard hook would report it.
        /// </summary>
        private void SoftKeyboardGlobalHook_KeyEvent(int scancode, int pressRelease)
        {
            // The stroke must land in a Keys row or the empty last row while the grid is editing,
            // because the recording handlers return early without an editing TextBox.
            SelectKeysRow();
            if (!gridActive.IsCurrentCellInEditMode)
            {
                gridActive.ReadOnly = false;
                gridActive.BeginEdit(false);
            }
            // The Keys value comes from the scan code, so the lastDown repeat check applies here
            // too: two presses of the same code with no release between them record only the
            // first.
            KeyEventArgs e = new KeyEventArgs(GlobalKeyboardHook.KeysFromScanCode(scancode));
            if (pressRelease == 1)
                gkh_LorvarioKeyDown(this, e, scancode, 0);
            else
                gkh_LorvarioKeyUp(this, e, scancode, GlobalKeyboardHook.LLKHF_UP);
            // CommitRecordedRow is called directly because these strokes do not pass through the
            // hook's events.
            CommitRecordedRow(this, e, scancode, 0);
        }

        /// <summary>
        /// Runs after each recorded stroke. A key element started in the grid's empty last row
        /// makes that row a real one at its first change on Windows; Mono keeps it the empty row
        /// until the edit ends (and then moves to the new empty row), so the edit is ended here and
        /// begun again on the same row.
        /// </summary>
        private void CommitRecordedRow(object sender, KeyEventArgs e, int scancode, int flags)
        {
            DataGridViewRow row = gridActive.CurrentRow;
            // A row is committed only when it is the new row, already holds an element in its
            // second cell's Tag, and EndEdit succeeds.
            if (row != null && row.IsNewRow && row.Cells[1].Tag != null && gridActive.EndEdit())
            {
                // The cursor goes back to the second column of the same row and editing restarts,
                // so the next stroke extends the same element.
                gridActive.CurrentCell = gridActive[1, row.Index];
                gridActive.BeginEdit(false);
            }
        }

        private void EnableOnScreen(bool enable)
        {
            // The on-screen keyboard is enabled or disabled only while its form exists and is not
            // disposed.
            if (OSKeyboard != null && !OSKeyboard.IsDisposed)
                OSKeyboard.Enabled = enable;
        }

        private OnScreenKeyboard GetOSKeyboardForm()
        {
            return OSKeyboard;
        }

        private AdditionalInput GetAdditionalInputForm()
        {
            return frmAddInput;
        }

        private bool IsNoviceMode()
        {
            // Novice and Novice_h count as the Novice modes: these use a scriplet's methods list,
            // and every other mode uses its hwmethods list.
            return guiMode == GUIMode.Novice || GuiMode == GUIMode.Novice_h;
        }

        private bool IsHardwareMode()
        {
            // In these six modes the function menu lists only scriplets with HWMacroAllowed; in
            // all others it lists only those with SWMacroAllowed.
            return guiMode == GUIMode.Hardware || guiMode == GUIMode.HardwareOnly || guiMode == GUIMode.Novice_h ||
                   guiMode == GUIMode.Advanced_h || guiMode == GUIMode.Backend || guiMode == GUIMode.Frontend;
        }

        /// <summary>
        /// Fills a function element from its scriplet: one ScripletFunc a method (the methods in
        /// the Novice modes, the hwmethods otherwise) with each parameter's default value, and the
        /// description. showParams also shows the parameters on the Function tab.
        /// </summary>
        private void LoadScriptletTimeDelay(ref MacroElement me, bool showParams, ref List<string> errors)
        {
            bool novice = IsNoviceMode();
            // Functions is cleared first, so each call rebuilds the element from the scriplet's
            // default values and drops any values set earlier.
            me.Functions.Clear();
            foreach (Section section in me.Scriplet.sections)
            {
                foreach (Method meth in novice ? section.methods : section.hwmethods)
                {
                    ScripletFunc fnc = new ScripletFunc();
                    fnc.FuncName = meth.name;
                    foreach (Parameter param in meth.parameters)
                    {
                        FuncParam fp = new FuncParam();
                        // ParamIndex takes the parameter's order, which ShowFunctionParameter and
                        // UpdateFunctionParam use to find the value again.
                        fp.ParamIndex = param.order;
                        fp.ParamVal = param.val;
                        fnc.FuncParams.Add(fp);
                    }
                    me.Functions.Add(fnc);
                }
            }
            // An element without functions is reported through errors, but its description is
            // still built, e.g. Delay[].
            if (me.Functions.Count == 0)
                errors.Add("'" + me.Scriplet.macroname + "' has no " + (novice ? "methods" : "hwmethods") + " for this mode.");

            ModifyFunctionMacroElement(ref me);
            if (showParams)
                ShowFunctionParameters(me);
        }

        // The description and text of a function element: its name and parameter values, e.g. Delay[500].
        private void ModifyFunctionMacroElement(ref MacroElement me)
        {
            List<string> values = new List<string>();
            foreach (ScripletFunc fnc in me.Functions)
                foreach (FuncParam fp in fnc.FuncParams)
                    values.Add(fp.ParamVal);
            // The values of all functions are joined with ", ", so two parameters 10 and 20 give
            // Name[10, 20], and no parameters give Name[].
            me.Description = me.Scriplet.macroname + "[" + string.Join(", ", values) + "]";
            me.Text = me.Description;
        }

        /// <summary>
        /// Lists the scriplets of the Macros folder that this mode allows; choosing one adds it.
        /// </summary>
        private void buttonFunctions_Click(object sender, EventArgs e)
        {
            // A new menu is built on every click, so it reflects the folder's current files; a
            // missing folder gives an empty menu.
            functionMenu = new ContextMenuStrip();
            string folder = Path.Combine(MW.STARTDIR, MW.MACROS_FOLDER);
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.xml");
                // Array.Sort orders the menu items by file path.
                Array.Sort(files);
                foreach (string file in files)
                {
                    // Every XML file in the folder is loaded as a scriplet, including Delay.xml
                    // when present.
                    Scriplet scriplet = ObjectXMLSerializer<Scriplet>.Load(file);
                    // scriplet is declared inside the loop, so each menu item's handler adds its
                    // own scriplet.
                    if (IsHardwareMode() ? scriplet.HWMacroAllowed : scriplet.SWMacroAllowed)
                        functionMenu.Items.Add(scriplet.macroname, null, (s, a) => AddFunctionElement(scriplet));
                }
            }
            // The menu opens just below the button's left edge.
            functionMenu.Show(buttonFunctions, new Point(0, buttonFunctions.Height));
        }

        private void AddFunctionElement(Scriplet scriplet)
        {
            // As with recorded keys, no function can be added once the macro holds a whole-key
            // macro.
            if (ContainsWholeKeyMacro())
            {
                MessageBox.Show(this, MW.ERR_WHOLEKEYMACRO_EXISTS, "Whole-key Macro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            MacroElement me = new MacroElement();
            me.isFunctionMacro = true;
            me.Scriplet = scriplet;
            List<string> errors = new List<string>();
            // The parameters are shown on the Function tab before the element is added. If the
            // current mode's list has no methods, the element is not added at all.
            LoadScriptletTimeDelay(ref me, true, ref errors);
            if (errors.Count > 0)
            {
                MessageBox.Show(this, string.Join(Environment.NewLine, errors), scriplet.macroname, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The element is appended to the end of the macro list and of the grid.
            AddToMacroList(gridActive.Name, me, -1);
            int row = gridActive.Rows.Add("Func", me.Description);
            gridActive.Rows[row].Cells[1].Tag = me;
            // showingElement is raised while the cursor moves to the new row, so
            // UpdateFunctionParam ignores any control changes raised by that move.
            showingElement = true;
            gridActive.CurrentCell = gridActive[1, row];
            showingElement = false;
            MacroUpdateTrigger();
        }

        /// <summary>
        /// Shows a function's parameters, each in the controls its GUIControl names: SpinN is
        /// numericUpDownN, TextN is textBoxN, String1/String2 are the wide text boxes; lbltitleN and
        /// labelUnitN label slot N, and the control's Tag holds the parameter's name. Null hides them.
        /// </summary>
        private void ShowFunctionParameters(MacroElement me)
        {
            // showingElement stays true while the controls are filled, so the ValueChanged and
            // TextChanged events raised by setting them do not write back into the element.
            showingElement = true;
            foreach (Control c in panelScriptlet.Controls)
                c.Visible = false;
            groupBoxFunction.Text = (me == null) ? "Add Function" : me.Scriplet.macroname;
            labelScrDesc.Text = (me == null) ? "" : me.Scriplet.display;

            if (me != null)
            {
                foreach (Section section in me.Scriplet.sections)
                    foreach (Method meth in IsNoviceMode() ? section.methods : section.hwmethods)
                        foreach (Parameter param in meth.parameters)
                            ShowFunctionParameter(me, meth, param);
            }
            // btnPaste is shown only for scriplets whose name contains Mouse Absolute, and never
            // when no element is shown.
            btnPaste.Visible = groupBoxFunction.Text.Contains("Mouse Absolute");
            showingElement = false;
        }

        private void ShowFunctionParameter(MacroElement me, Method meth, Parameter param)
        {
            // GUIControl is split into its letters and its trailing digits, e.g. Spin1 gives kind
            // Spin and slot 1, and String2 gives String and 2.
            string kind = param.GUIControl.TrimEnd("0123456789".ToCharArray());
            string slot = param.GUIControl.Substring(kind.Length);
            string value = "";
            // The value is taken from the FuncParam with the method's name and the parameter's
            // order. When several match, the last one wins, and with none the value stays empty.
            foreach (ScripletFunc fnc in me.Functions)
                if (fnc.FuncName == meth.name)
                    foreach (FuncParam fp in fnc.FuncParams)
                        if (fp.ParamIndex == param.order)
                            value = fp.ParamVal;

            Control input;
            if (kind == "Spin")
            {
                NumericUpDown nud = (NumericUpDown)panelScriptlet.Controls["numericUpDown" + slot];
                // The range is set before the value. A stored value outside the range is clamped,
                // and one that does not parse falls back to the minimum; e.g. 6000 with a maximum
                // of 5000 shows 5000.
                nud.Minimum = param.min;
                nud.Maximum = param.max;
                decimal number;
                nud.Value = decimal.TryParse(value, out number) ? Math.Max(param.min, Math.Min(param.max, number)) : param.min;
                input = nud;
            }
            else
            {
                // The Text kind uses textBox plus the slot. Any other kind uses txtFunctionText2
                // for slot 2 and txtFunctionText for other slots. Double quotes are trimmed from
                // both ends of the shown value.
                input = panelScriptlet.Controls[kind == "Text" ? "textBox" + slot : (slot == "2" ? "txtFunctionText2" : "txtFunctionText")];
                input.Text = (value ?? "").Trim('"');
            }
            // The Tag carries the parameter name that FuncNumericUpDown_ValueChanged and
            // FuncTextBox_TextChanged pass on to UpdateFunctionParam.
            input.Tag = param.name;
            input.Visible = true;

            // Each slot needs lbltitle and labelUnit controls with its number in panelScriptlet,
            // since a name lookup that finds no control returns null.
            Control title = panelScriptlet.Controls["lbltitle" + slot];
            title.Text = param.title;
            title.Visible = true;
            Control unit = panelScriptlet.Controls["labelUnit" + slot];
            unit.Text = param.unit;
            unit.Visible = true;
        }

        private void FuncNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            // The decimal value is cast to int, which drops any fraction, e.g. 500.7 is stored as
            // 500.
            UpdateFunctionParam(nud.Tag, ((int)nud.Value).ToString());
        }

        private void FuncTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            UpdateFunctionParam(tb.Tag, tb.Text);
        }

        // A value typed into the spin box counts once the box is entered or left.
        private void numericUpDown_Enter(object sender, EventArgs e)
        {
            FuncNumericUpDown_ValueChanged(sender, e);
        }

        private void numericUpDown_Leave(object sender, EventArgs e)
        {
            FuncNumericUpDown_ValueChanged(sender, e);
        }

        // Stores a parameter value in the function element of the current row, matched as in
        // txtFunctionText_TextChanged, and shows the new description.
        private void UpdateFunctionParam(object paramname, string value)
        {
            MacroElement macro = CurrentRowElement();
            // Changes are ignored while the controls are being filled, for controls with no
            // parameter name, and when the current row does not hold a function element.
            if (showingElement || paramname == null || macro == null || !macro.isFunctionMacro)
                return;

            bool updated = false;
            // The parameter is found by name in the mode's method list. Every FuncParam of a
            // function with that method's name and the parameter's order takes the value, so a
            // name shared by several methods updates all of them.
            foreach (Section section in macro.Scriplet.sections)
                foreach (Method meth in IsNoviceMode() ? section.methods : section.hwmethods)
                    foreach (Parameter param in meth.parameters)
                        if (param.name.Equals(paramname.ToString()))
                            foreach (ScripletFunc fnc in macro.Functions)
                                if (fnc.FuncName == meth.name)
                                    foreach (FuncParam fnp in fnc.FuncParams)
                                        if (fnp.ParamIndex == param.order && fnp.ParamVal != value)
                                        {
                                            fnp.ParamVal = value;
                                            updated = true;
                                        }
            // When the value equals the stored one nothing changes, so the grid is not redrawn and
            // no update is triggered.
            if (!updated)
                return;

            // E.g. a delay changed from 500 to 750 shows Delay[750] in the current row's second
            // column.
            ModifyFunctionMacroElement(ref macro);
            gridActive[1, gridActive.CurrentCell.RowIndex].Value = macro.Description;
            gridActive.Refresh();
            MacroUpdateTrigger();
        }

    }
}
