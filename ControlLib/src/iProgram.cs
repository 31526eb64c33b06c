using System;
using MWLib;

namespace ControlLib.Control_Interface
{
    /// <summary>
    /// What the host uses of a macro editor: the key's press and release macros, and a signal
    /// that they changed.
    /// </summary>
    public interface iProgram
    {
        Macro Mac_press { get; set; }
        Macro Mac_release { get; set; }
        event EventHandler MacroChanged;
    }
}
