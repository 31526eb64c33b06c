// STAND-IN for the operating system's global (low-level) keyboard hook, which these machines lack.
// It watches only the key messages of this application's own windows
// (Application.AddMessageFilter), maps each key to its PC set-1 scan code with a table (+128 for
// extended keys: Right Ctrl 157, Right Alt 184, Left Win 219, arrows 200/203/205/208, Delete 211)
// and raises KeyDown/KeyUp; a key whose handler marks it handled is swallowed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ControlLib.ProgramInterfaces
{
    public delegate void KeyboardHookEventHandler(object sender, KeyEventArgs e, int scancode, int flags);

    public sealed class GlobalKeyboardHook : IMessageFilter, IDisposable
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        // The flags the real hook reports: an extended key, and a release.
        public const int LLKHF_EXTENDED = 0x01;
        public const int LLKHF_UP = 0x80;

        // The first key listed for a scan code is the one KeysFromScanCode gives back.
        private static readonly Dictionary<Keys, int> scanCodes = new Dictionary<Keys, int>
        {
            { Keys.Escape, 1 }, { Keys.D1, 2 }, { Keys.D2, 3 }, { Keys.D3, 4 }, { Keys.D4, 5 }, { Keys.D5, 6 },
            { Keys.D6, 7 }, { Keys.D7, 8 }, { Keys.D8, 9 }, { Keys.D9, 10 }, { Keys.D0, 11 }, { Keys.OemMinus, 12 },
            { Keys.Oemplus, 13 }, { Keys.Back, 14 }, { Keys.Tab, 15 }, { Keys.Q, 16 }, { Keys.W, 17 }, { Keys.E, 18 },
            { Keys.R, 19 }, { Keys.T, 20 }, { Keys.Y, 21 }, { Keys.U, 22 }, { Keys.I, 23 }, { Keys.O, 24 },
            { Keys.P, 25 }, { Keys.OemOpenBrackets, 26 }, { Keys.OemCloseBrackets, 27 }, { Keys.Return, 28 },
            { Keys.ControlKey, 29 }, { Keys.LControlKey, 29 }, { Keys.A, 30 }, { Keys.S, 31 }, { Keys.D, 32 },
            { Keys.F, 33 }, { Keys.G, 34 }, { Keys.H, 35 }, { Keys.J, 36 }, { Keys.K, 37 }, { Keys.L, 38 },
            { Keys.OemSemicolon, 39 }, { Keys.OemQuotes, 40 }, { Keys.Oemtilde, 41 }, { Keys.ShiftKey, 42 },
            { Keys.LShiftKey, 42 }, { Keys.OemPipe, 43 }, { Keys.Z, 44 }, { Keys.X, 45 }, { Keys.C, 46 },
            { Keys.V, 47 }, { Keys.B, 48 }, { Keys.N, 49 }, { Keys.M, 50 }, { Keys.Oemcomma, 51 },
            { Keys.OemPeriod, 52 }, { Keys.OemQuestion, 53 }, { Keys.RShiftKey, 54 }, { Keys.Multiply, 55 },
            { Keys.Menu, 56 }, { Keys.LMenu, 56 }, { Keys.Space, 57 }, { Keys.Capital, 58 }, { Keys.F1, 59 },
            { Keys.F2, 60 }, { Keys.F3, 61 }, { Keys.F4, 62 }, { Keys.F5, 63 }, { Keys.F6, 64 }, { Keys.F7, 65 },
            { Keys.F8, 66 }, { Keys.F9, 67 }, { Keys.F10, 68 }, { Keys.NumLock, 69 }, { Keys.Scroll, 70 },
            { Keys.NumPad7, 71 }, { Keys.NumPad8, 72 }, { Keys.NumPad9, 73 }, { Keys.Subtract, 74 },
            { Keys.NumPad4, 75 }, { Keys.NumPad5, 76 }, { Keys.NumPad6, 77 }, { Keys.Add, 78 }, { Keys.NumPad1, 79 },
            { Keys.NumPad2, 80 }, { Keys.NumPad3, 81 }, { Keys.NumPad0, 82 }, { Keys.Decimal, 83 },
            { Keys.OemBackslash, 86 }, { Keys.F11, 87 }, { Keys.F12, 88 }, { Keys.RControlKey, 157 },
            { Keys.Divide, 181 }, { Keys.PrintScreen, 183 }, { Keys.RMenu, 184 }, { Keys.Pause, 197 },
            { Keys.Home, 199 }, { Keys.Up, 200 }, { Keys.PageUp, 201 }, { Keys.Left, 203 }, { Keys.Right, 205 },
            { Keys.End, 207 }, { Keys.Down, 208 }, { Keys.PageDown, 209 }, { Keys.Insert, 210 },
            { Keys.Delete, 211 }, { Keys.LWin, 219 }, { Keys.RWin, 220 }, { Keys.Apps, 221 }
        };

        public event KeyboardHookEventHandler KeyDown;
        public event KeyboardHookEventHandler KeyUp;

        public GlobalKeyboardHook()
        {
            Application.AddMessageFilter(this);
        }

        public void Dispose()
        {
            Application.RemoveMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            bool down = (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN);
            if (!down && m.Msg != WM_KEYUP && m.Msg != WM_SYSKEYUP)
                return false;

            Keys key = (Keys)(int)m.WParam & Keys.KeyCode;
            // Keys missing from the table get scan code 0 in this stub, whereas the system's
            // low-level hook reports the keyboard's own scan code for every key.
            int scancode = ScanCodeFromKeys(key);
            KeyEventArgs e = new KeyEventArgs(key | Control.ModifierKeys);
            int flags = (scancode > 127 ? LLKHF_EXTENDED : 0) | (down ? 0 : LLKHF_UP);
            KeyboardHookEventHandler handler = down ? KeyDown : KeyUp;
            if (handler != null)
                handler(this, e, scancode, flags);
            return e.Handled;
        }

        public static int ScanCodeFromKeys(Keys key)
        {
            int scancode;
            return scanCodes.TryGetValue(key, out scancode) ? scancode : 0;
        }

        public static Keys KeysFromScanCode(int scancode)
        {
            foreach (KeyValuePair<Keys, int> pair in scanCodes)
                if (pair.Value == scancode)
                    return pair.Key;
            return Keys.None;
        }
    }
}
