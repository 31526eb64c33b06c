using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MWLib;
using Microsoft.Win32;

namespace ControlLib.ProgramInterfaces
{
    public partial class ProgInterface_3 : Form, iProgram
    {
        /// <summary>
        /// Edits the key-macro text box one token at a time. The text is a run of key tokens, each
        /// followed by one '↑' or '↓' separator, and the i-th separator matches macro.ScanCodes[i].
        /// Text and ScanCodes must be changed together so they stay aligned. Editing runs only
        /// while gkh is null.
        /// </summary>
        private void dgw_keyDown(Object sender, KeyEventArgs e)
        {
            TextBox tbKeyMacro = (TextBox)sender;

            if (e.Handled) { return; }
            // The event is marked handled before anything else, so the text box never applies its
            // own Backspace, Delete or caret move; the only edits are the ones made below.
            e.Handled = true;

            if (gkh == null)
            {
                DataGridViewCell current = gridActive.CurrentCell;
                MacroElement macro = null;
                if (MW.GridRowHasMacro(current))
                    macro = (MacroElement)current.Tag;
                else
                    return;

                // SelectionLength is read before it is cleared. Clearing it collapses the
                // selection, and SelectionStart then points at the left end of the former
                // selection.
                int selectionlength = tbKeyMacro.SelectionLength;
                tbKeyMacro.SelectionLength = 0;
                int selectionstart = tbKeyMacro.SelectionStart;

                if (e.KeyCode == Keys.Back)
                {
                    if (selectionstart == 0) { return; }

                    if (selectionlength == 0)
                    {
                        if (selectionstart == 0) { return; }

                        char[] TextArray = tbKeyMacro.Text.ToCharArray();
                        // Counts the separators left of the caret, so UDCSep - 1 is the index of
                        // the scan code for the token just before the caret. Example: in "A↓A↑"
                        // with the caret at 4, UDCSep is 2 and ScanCodes[1] is removed.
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

                        int LastKeyCodeStartsAt = 0;
                        int LastKeyCodeLength = 0;
                        // Walks back from the character before the caret's own separator to the
                        // previous separator. In "A↓A↑" with the caret at 4, the separator is
                        // found at i = 1, giving start 2 and length 2, so "A↑" is removed. Index 0
                        // is never tested; it holds the first token, not a separator.
                        for (int i = selectionstart-2; i > 0; i--)
                        {
                            if (TextArray[i] == '↑' || TextArray[i] == '↓')
                            {
                                LastKeyCodeLength = selectionstart - 1 - i;
                                LastKeyCodeStartsAt = i + 1;
                                break;
                            }
                        }

                        // No earlier separator was found, so the token starts at index 0 and spans
                        // everything before the caret.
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
                                    // Grid rows and Mac_press/Mac_release elements are matched by
                                    // index, so a removed row takes the element at the same index
                                    // with it.
                                    foreach (DataGridViewRow item in gridActive.SelectedRows)
                                    {
                                        if (!(item.IsNewRow))
                                        {
                                            int index = item.Index;
                                            gridActive.Rows.Remove(item);

                                            if (gridActive == gridPress)
                                            {
                                                // Bounds are checked because the placeholder row may
                                                // have no element behind it.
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
                        char[] TextArray = tbKeyMacro.Text.ToCharArray();

                        int CharCount = 0;
                        int SepCount = 0;
                        int UDCStart = -1;

                        // Only separators strictly after selectionstart and before its end are
                        // counted. UDCStart is the ScanCodes index of the first of them. Example:
                        // in "A↓B↓" with "B↓" selected (start 2, length 2), only the separator at
                        // 3 counts, so ScanCodes[1] is removed.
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

                        macro.ScanCodes.RemoveRange(UDCStart, CharCount);

                        tbKeyMacro.Text = tbKeyMacro.Text.Remove(selectionstart, selectionlength);
                        tbKeyMacro.SelectionStart = selectionstart;
                        macro.Text = tbKeyMacro.Text;
                        macro.Description = "Keys[" + macro.Text + "]";
                        MacroUpdateTrigger();
                    }
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    if (selectionlength == 0) { return; }
                    if (selectionstart == tbKeyMacro.Text.Length) { return; }

                    char[] TextArray = tbKeyMacro.Text.ToCharArray();

                    int CharCount = 0;
                    int SepCount = 0;
                    int UDCStart = -1;

                    // Same counting as for a Backspace over a selection: only separators strictly
                    // inside the selection are counted, and UDCStart is the ScanCodes index of the
                    // first of them.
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

                    macro.ScanCodes.RemoveRange(UDCStart, CharCount);

                    tbKeyMacro.Text = tbKeyMacro.Text.Remove(selectionstart, selectionlength);
                    tbKeyMacro.SelectionStart = selectionstart;
                    macro.Text = tbKeyMacro.Text;
                    macro.Description = "Keys[" + macro.Text + "]";
                    MacroUpdateTrigger();
                }

                else if (e.KeyCode == Keys.Right)
                {
                    if (selectionstart == tbKeyMacro.Text.Length) { return; }
                    // A '<' opens a multi-character token such as "<name>". The caret jumps past
                    // the closing '>' and its separator (pos2 + 2), but only if LegitKeyChar
                    // accepts the name.
                    if (tbKeyMacro.Text[selectionstart] == '<')
                    {
                        int pos2 = tbKeyMacro.Text.IndexOf(">", tbKeyMacro.SelectionStart);
                        int LastMinLength = tbKeyMacro.Text.LastIndexOf("<", tbKeyMacro.SelectionStart);
                        if (LastMinLength >= 0 && pos2 >= 0 && pos2 > LastMinLength)
                        {
                            string str = tbKeyMacro.Text.Substring(LastMinLength + 1, pos2 - LastMinLength - 1);
                            if (this.LegitKeyChar(str))
                            {
                                tbKeyMacro.SelectionStart = pos2 + 2;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A plain token is one character plus its separator, so the caret moves by
                        // 2.
                        tbKeyMacro.SelectionStart = (selectionstart + 2);
                        return;
                    }
                }

                else if (e.KeyCode == Keys.Left)
                {
                    if (selectionstart == 0) { return; }
                    // Assumes the caret sits on a token boundary. The character two places back is
                    // then the end of the previous token, and '>' marks a multi-character token to
                    // jump over as a whole.
                    if (tbKeyMacro.Text[(selectionstart - 2)] == '>')
                    {
                        int LastMinLength = tbKeyMacro.Text.LastIndexOf(">", (tbKeyMacro.SelectionStart - 2));
                        int pos = tbKeyMacro.Text.LastIndexOf("<", (tbKeyMacro.SelectionStart - 2));
                        if (pos >= 0 && LastMinLength >= 0 && LastMinLength > pos)
                        {
                            string str = tbKeyMacro.Text.Substring(pos + 1, LastMinLength - pos - 1);
                            if (this.LegitKeyChar(str))
                            {
                                tbKeyMacro.SelectionStart = pos;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A plain token is one character plus its separator, so the caret moves
                        // back by 2.
                        tbKeyMacro.SelectionStart = selectionstart - 2;
                    }
                }
            }
        }

        private void dgw_keyPress(Object sender, KeyPressEventArgs e)
        {
            // Swallows every character, so typed text never reaches the box except through the key
            // handling above.
            e.Handled = true;
        }

        private void MacroUpdateTrigger()
        {
            if (MacroChanged != null)
                MacroChanged(this, new EventArgs());
        }

        //Remove any empty macro in either mac_press or mac_release
        private void RemoveEmptyMacro()
        {
            if (Mac_press != null)
            {
                // An element with empty text is removed only if it is key capture and the current
                // cell is on the last grid row, or if it has no CustomMacro entries.
                for (int i = 0; i < Mac_press.MacroElements.Count; i++)
                {
                    if (Mac_press.MacroElements[i].Text == String.Empty)
                    {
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
                // An emptied list is set to null. Code that adds elements later must create a new
                // Macro when it finds null, as the drop handler does.
                if (Mac_press.MacroElements.Count == 0)
                {
                    Mac_press = null;
                }
            }

            if (Mac_release != null)
            {
                for (int i = 0; i < Mac_release.MacroElements.Count; i++)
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
            // Save becomes enabled and Close becomes Cancel only after a change.
            // ButtonInterface_Shown sets the opposite state.
            RemoveEmptyMacro();

            buttonSave.Enabled = true;
            buttonCancel.Text = "Cancel";
        }

        private void dataGridView_CellLeave(Object sender, DataGridViewCellEventArgs e)
        {
            DataGridView clickedDataGridView = (DataGridView)sender;
            DataGridViewCell current = null;
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                current = (DataGridViewCell)clickedDataGridView[e.ColumnIndex, e.RowIndex];
            }
            else { return; }

            MacroElement macro = (MacroElement)current.Tag;
            // Leaving the last row while its macro has no text clears that row's cells, so the row
            // is left without a macro.
            if (macro != null && string.IsNullOrEmpty(macro.Text) && (current.RowIndex + 1) == clickedDataGridView.Rows.Count)
            {
                clickedDataGridView.Rows[current.RowIndex].Cells[0].Value = null;
                clickedDataGridView.Rows[current.RowIndex].Cells[1].Tag = null;
                clickedDataGridView.Rows[current.RowIndex].Cells[1].Value = null;
            }
            // Also clears the "ignore" marker that a drop into the other grid sets on the source
            // grid.
            clickedDataGridView.Tag = null;
            clickedDataGridView.Refresh();
        }

        private void dataGridView_CellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
        {
            //For some reason if the user clicks on a button, the datagridview looses focus and the
            //button is never clicked. So I had to detect the clicking of buttons in the seleted cell
            //to toggle the function.
            DataGridViewCell current = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex];

            // Cancelling validation keeps focus in the grid, so the focused checkbox never
            // receives its click. Each checkbox below is toggled by hand and the grid keeps the
            // edit.
            if (this.ActiveControl == rbPause)
                return;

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

            if (this.ActiveControl == numericUpDownDelay)
            {
                // While recording, moving focus to the delay box pauses recording through the
                // record button's handler.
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


            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // If the mouse moves outside the rectangle, start the drag.
                DataGridView.HitTestInfo hit = dgw.HitTest(e.X, e.Y);
                if (hit.ColumnIndex == -1 || hit.RowIndex == -1)
                { return; }

                // Only rows whose column 1 holds a macro can be dragged.
                DataGridViewCell cur = dgw[1, hit.RowIndex];
                if (MW.GridRowHasMacro(cur))
                {
                    MacroElement macro = (MacroElement)cur.Tag;
                }
                else { return; }

                // A drag starts only once the pointer leaves the SystemInformation.DragSize box
                // centred on the mouse-down point. This stops ordinary clicks from starting a
                // drag.
                if (dragBoxFromMouseDown != Rectangle.Empty &&
                    !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // Proceed with the drag and drop, passing in the list item.                    

                    dgwDragged = dgw;

                    // dgwDragged marks that the drag came from one of these grids. DragOver and
                    // DragDrop refuse any drag where it is null.
                    dgw.DoDragDrop(dgw.Rows[rowIndexFromMouseDown], DragDropEffects.Move);
                }
            }
        }

        private void dataGridView_DragDrop(object sender, DragEventArgs e)
        {
            if (ContainsWholeKeyMacro()) { return; } //prevent drag and drop of macros with embedded macros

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
                DataGridViewRow rowToMove = e.Data.GetData(
                    typeof(DataGridViewRow)) as DataGridViewRow;
                DataGridViewRow rowToRemove =
                    dgwDragged.Rows[rowIndexFromMouseDown] as DataGridViewRow;

                // Rows and element lists are moved in step. The element leaves the source list at
                // the drag index and enters the target list at the drop index.
                dgwDragged.Rows.RemoveAt(rowIndexFromMouseDown);
                dgw.Rows.Insert(rowIndexOfItemUnderMouseToDrop, rowToMove);
                // After a drop into the other grid, the source grid is tagged "ignore" and loses
                // its current cell.
                if (dgw != dgwDragged) { dgwDragged.Tag = "ignore"; dgwDragged.CurrentCell = null; }
                dgw.CurrentCell = dgw[dt.ColumnIndex, dt.RowIndex];
                gridPress.Invalidate();
                gridRelease.Invalidate();

                // The source list is chosen by the grid name's suffix, "Press" or "Release".
                if (dgwDragged.Name.EndsWith("Press"))
                { Mac_press.MacroElements.RemoveAt(rowIndexFromMouseDown); }
                else if (dgwDragged.Name.EndsWith("Release"))
                { Mac_release.MacroElements.RemoveAt(rowIndexFromMouseDown); }

                if (dgw.Name.EndsWith("Press"))
                {
                    if (Mac_press != null)
                    {
                        Mac_press.MacroElements.Insert(rowIndexOfItemUnderMouseToDrop,
                            (MacroElement)rowToMove.Cells[1].Tag);
                    }
                    else
                    {
                        // The target list may have been set to null when it emptied. It is then
                        // rebuilt with the matching MacroState, App and Layer.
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

                gridActive = dgw;

                // Indices are reset so a later drag or DragOver does not act on stale rows.
                rowIndexOfItemUnderMouseToDrop = -1;
                rowIndexFromMouseDown = -1;
                rowCurrent = -1;
            }
        }

        private void dataGridView_DragOver(object sender, DragEventArgs e)
        {
            if (dgwDragged == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // File and URL drags from outside are refused.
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
                // In the source grid, a drop target must be a different row that holds a macro.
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
                    // rowCurrent is reset so the indicator is drawn again when a valid row is next
                    // hovered.
                    rowCurrent = -1;
                }
            }
            else if (dt.RowIndex > -1)
            {
                // In the other grid, a target must hold a macro, unless that grid has only its
                // empty placeholder row. That case allows a drop into an empty list.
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

        private void DrawGridDragIndicator(object obj)
        {
            Indicator SI = (Indicator)obj;

            SI._g.DrawLine(SI._p, SI._x1, SI._y1, SI._x2, SI._y2);
        }

        private void FormatRowForDrag(DataGridView dgw,
                                    int rowIndex,
                                    bool TopOfCell,
                                    Graphics g, Pen p)
        {
            Int32 dtime = 100;//in milliseconds

            Int32 x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            // rowCurrent records the row already marked, so repeated DragOver events on one row do
            // not redraw it.
            rowCurrent = rowIndex;

            Rectangle r = dgw.GetRowDisplayRectangle(rowIndex, true);
            // Moving down marks the bottom edge of the row and moving up marks the top edge. A
            // drop into the other grid always marks the top edge.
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

            // Both grids are invalidated to erase any previous line. The new line is drawn 100 ms
            // later so that repaint does not wipe it.
            gridPress.Invalidate();
            gridRelease.Invalidate();

            // Kept in a field; an unreferenced System.Threading.Timer can be garbage collected
            // before it fires.
            timerDrawLine = new System.Threading.Timer(DrawGridDragIndicator, new Indicator(g, p, x1, y1, x2, y2), dtime, 0);
        }

        private void EvaluateRowForDrag(DataGridView dgw, int rowIndex, bool sameDGW)
        {
            Graphics myGraphics = dgw.CreateGraphics();
            Pen myPen = new Pen(Color.Red, 3);

            if (rowIndex != -1)
            {
                if (sameDGW)
                {
                    // No line is drawn over the row being dragged or over a row already marked.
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
        }

        #endregion

        private void ButtonInterface_Shown(object sender, EventArgs e)
        {
            buttonSave.Enabled = false;
            buttonCancel.Text = "&Close";

            // Selecting another tab and then the keystrokes tab again raises the tab control's
            // selection-change events for the keystrokes tab. Setting the same tab again would not
            // raise them.
            if (guiMode == GUIMode.Advanced || GuiMode == GUIMode.Advanced_h)
            {
                if (tabControlMacroType.SelectedTab == tabPageKeystrokes)
                {
                    this.tabControlMacroType.SelectedTab = tabPageFunction;
                    this.tabControlMacroType.SelectedTab = tabPageKeystrokes;
                }
            }
        }

        private void checkBoxMakeBreak_CheckedChanged(object sender, EventArgs e)
        {
            MakeBreakSepActive = checkBoxMakeBreak.Checked ? true : false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            bool enableMakeBreak = false;
            try
            {
                // Make/break separation can be switched only while recording a new macro into the
                // press grid. The release list must also be null, or hold fewer than two elements,
                // all of them key capture.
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

                // If any exception occurs, the checkbox keeps its previous Enabled state.
                checkBoxMakeBreak.Enabled = enableMakeBreak ? true : false;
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
            // A click in column 0 moves the current cell to column 1 of the same row, where the
            // macro tag lives.
            if ((current != null) && (current.ColumnIndex == 0) && (e.RowIndex > -1))
                clickedDataGridView.CurrentCell = clickedDataGridView[1, e.RowIndex];
        }

        private void comboBoxBrowsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            lastbrowserselected = comboBoxBrowsers.SelectedIndex;
        }

        private void numericUpDown1_KeyUp(object sender, KeyEventArgs e)
        {
            NumericUpDown numupdown = (NumericUpDown)sender;
            // Runs the value handler on every key release as well, not only when the value
            // changes.
            FuncNumericUpDown_ValueChanged(numupdown, null);
        }

        private void txtFunctionText_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Changes made while the box is hidden do not touch the macro.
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
                        string apostrophe = "\"";
                        // The parameter value is stored wrapped in double quotes. For example, abc
                        // is stored as "abc". tb.Tag holds the parameter name.
                        string str = apostrophe + tb.Text + apostrophe;
                        string paramname = tb.Tag.ToString();

                        foreach (Section section in macro.Scriplet.sections)
                        {
                            // Novice modes look up parameters in methods; every other mode uses
                            // hwmethods.
                            if (guiMode == GUIMode.Novice || GuiMode == GUIMode.Novice_h)
                            {
                                if (section.methods != null && section.methods.Count > 0)
                                    foreach (Method meth in section.methods)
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
                                                            // A parameter is matched by its order against
                                                            // ParamIndex. Updated is set only when the stored
                                                            // value actually changes, so an unchanged text
                                                            // raises no change event.
                                                            if (fnp.ParamIndex == param.order && fnp.ParamVal != str.ToString())
                                                            {
                                                                fnp.ParamVal = str.ToString();
                                                                Updated = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                // Only the first function whose name matches this
                                                // method is updated.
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
                                                            if (fnp.ParamIndex == param.order && fnp.ParamVal != str.ToString())
                                                            {
                                                                fnp.ParamVal = str.ToString();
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
                        this.ModifyFunctionMacroElement(ref macro);
                        description = macro.Description;
                    }
                }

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
            // A saved location of (0,0) means the keyboard has not been placed yet. It then opens
            // 20 pixels up and left of label2 on screen.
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
            // A saved size is applied only when both sides are positive.
            if (OSKeyboardWindLastSize.Height > 0 && OSKeyboardWindLastSize.Width > 0)
            { OSKeyboard.Size = OSKeyboardWindLastSize; }

            OSKeyboard.chkmakebreak = MakeBreakSepActive;
            OSKeyboard.recordmode = RecordMode;
            OSKeyboard.userpause = userpause;
            OSKeyboard.chkAuto.Checked = autoDnUp;
            OSKeyboard.myicon = this.Icon;
            OSKeyboard.FormClosed += OSKeyboardClosed;
            OSKeyboard.Show(this);

            // timer2 polls the on-screen keyboard for key events and for being hidden.
            timer2.Enabled = true;

            if (RecordMode == MWLib.RecordingMode.New)
                EnableOnScreen(true);
            else
                EnableOnScreen(false);
        }

        private void CloseOSKeyboardCode()
        {
            if (OSKeyboard != null)
            {
                // EnableOnScreen(true) is called before the keyboard closes and polling stops.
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
                // Bounds are not saved while the window is minimized, so reopening uses the last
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
                // The flag is cleared after the event is passed on, so each on-screen key event is
                // handled once.
                if (OSKeyboard.gtriggerevent)
                {
                    SoftKeyboardGlobalHook_KeyEvent(OSKeyboard.gscancode, OSKeyboard.gpressrelease);
                    OSKeyboard.gtriggerevent = false;
                }
                // Hiding the keyboard unchecks chkOnScreen, and that change closes it through
                // CloseOSKeyboardCode.
                if (!OSKeyboard.Visible)
                {
                    chkOnScreen.Checked = false;
                }
            }
        }

        private void chkOnScreen_CheckedChanged(object sender, EventArgs e)
        {
            showOSKeyboard = chkOnScreen.Checked ? true : false;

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
            if (groupBoxFunction.Text.Contains("Mouse Absolute") || groupBoxFunction.Text.Contains("Mouse Move Absolute"))
            {
                string m_text = Clipboard.GetText();

                // The length check guards the 10-character prefix test.
                if (m_text.Length < 10)
                {
                    MessageBox.Show("Missing/wrong data in clipboard. Copy coordinates from the Mouse Button/Cursor Utility.", "Mouse Absolute", MessageBoxButtons.OK);
                    return;
                }

                // Expected clipboard form is "MW3 Mouse: X, Y". X starts two places after the
                // colon and Y two places after the comma. For example, "MW3 Mouse: 120, 45" gives
                // X = 120 and Y = 45.
                if (m_text.Substring(0, 10) == "MW3 Mouse:")
                {
                    //get coords from clipboard
                    int startindex = m_text.IndexOf(":") + 2;
                    int middleindex = m_text.IndexOf(",");
                    string x = m_text.Substring(startindex, (middleindex - startindex));
                    middleindex += 2;
                    string y = m_text.Substring(middleindex, (m_text.Length - middleindex));

                    numericUpDown1.Value = Convert.ToInt64(x);
                    numericUpDown2.Value = Convert.ToInt64(y);
                }
                else
                    MessageBox.Show("Missing/wrong data in clipboard. Copy coordinates from the Mouse Button/Cursor Utility.", "Mouse Absolute", MessageBoxButtons.OK);
            }
        }
    }
}
