using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MWLib;
using Button = System.Windows.Forms.Button;

namespace ControlLib.ProgramInterfaces
{
    /// <summary>
    /// A keyboard on screen whose keys are recorded as if typed. The dialog polls gtriggerevent
    /// and takes gscancode and gpressrelease (1 = press, 0 = release). With Auto down/up a click
    /// is a press and a release; without it a click presses the key and the next click releases it.
    /// </summary>
    public class OnScreenKeyboard : Form
    {
        // The dialog's settings as handed over when the keyboard opens.
        public bool chkmakebreak;
        public RecordingMode recordmode;
        public bool userpause;
        public Icon myicon;

        public CheckBox chkAuto;
        public bool gtriggerevent;
        public int gscancode;
        public int gpressrelease;

        private static readonly int[][] keyRows =
        {
            new int[] { 1, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 87, 88 },
            new int[] { 41, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 },
            new int[] { 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 43 },
            new int[] { 58, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 28 },
            new int[] { 42, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 200 },
            new int[] { 29, 219, 56, 57, 184, 157, 203, 208, 205 }
        };

        // Key events wait here until the dialog has taken the previous one.
        private Queue<int[]> pending = new Queue<int[]>();
        private List<int> held = new List<int>();
        private Timer feed = new Timer();

        public OnScreenKeyboard()
        {
            int y = 8;
            int width = 0;
            foreach (int[] row in keyRows)
            {
                int x = 8;
                foreach (int code in row)
                {
                    Button key = new Button();
                    key.Text = MW.scantochar[code];
                    key.Tag = code;
                    key.Location = new Point(x, y);
                    key.Size = new Size(key.Text.Length > 2 ? 8 * key.Text.Length + 12 : 32, 28);
                    key.UseVisualStyleBackColor = true;
                    key.Click += KeyClick;
                    Controls.Add(key);
                    x += key.Width + 2;
                }
                width = Math.Max(width, x);
                y += 30;
            }

            chkAuto = new CheckBox();
            chkAuto.Text = "Auto down/up";
            chkAuto.Checked = true;
            chkAuto.Location = new Point(8, y + 4);
            chkAuto.AutoSize = true;
            Controls.Add(chkAuto);

            Text = "On-Screen Keyboard";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(width + 6, y + 30);

            feed.Interval = 5;
            feed.Tick += FeedTick;
            feed.Start();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (myicon != null)
                Icon = myicon;
            base.OnLoad(e);
        }

        private void KeyClick(object sender, EventArgs e)
        {
            Button key = (Button)sender;
            int code = (int)key.Tag;
            if (chkAuto.Checked)
            {
                pending.Enqueue(new int[] { code, 1 });
                pending.Enqueue(new int[] { code, 0 });
            }
            else if (held.Remove(code))
            {
                pending.Enqueue(new int[] { code, 0 });
                key.BackColor = SystemColors.Control;
                key.UseVisualStyleBackColor = true;
            }
            else
            {
                held.Add(code);
                pending.Enqueue(new int[] { code, 1 });
                key.BackColor = SystemColors.Highlight;
            }
        }

        private void FeedTick(object sender, EventArgs e)
        {
            if (gtriggerevent || pending.Count == 0)
                return;
            int[] next = pending.Dequeue();
            gscancode = next[0];
            gpressrelease = next[1];
            gtriggerevent = true;
        }

        public void CloseForm()
        {
            feed.Stop();
            if (!IsDisposed)
                Close();
        }
    }
}
