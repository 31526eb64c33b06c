/*
 * Builds a press macro with one text element and a release macro with one recorded keystroke
 * element for the same app and layer. It opens both in the macro editor and, after Save, prints
 * each element of the edited macros, adding the hardware hex for keystroke elements.
 */
using System;
using System.Windows.Forms;
using ControlLib.ProgramInterfaces;
using MWLib;

// The host's part: a key's press and release macros go into the macro editor dialog, and after
// Save each element of the edited macros is printed.
static class Program
{
    [STAThread]
    static void Main()
    {
        App app = new App { ProcessName = "notepad" };
        Layer layer = new Layer { DisplayName = "Default", VarName = "LayerDefault" };

        Macro press = new Macro { App = app, Layer = layer, MacroState = MacroState.Press };
        press.MacroElements.Add(new MacroElement { isTextMacro = true, Text = "Hello", Description = "Text[Hello]" });

        MacroElement keys = new MacroElement { isKeycaptureMacro = true, Text = "a↓a↑", Description = "Keys[a↓a↑]" };
        // Each pair is a scan code and a state, 1 for down and 0 for up, so these two give the
        // a↓a↑ of the text above.
        keys.ScanCodes.Add(new[] { 30, 1 });
        keys.ScanCodes.Add(new[] { 30, 0 });
        Macro release = new Macro { App = app, Layer = layer, MacroState = MacroState.Release };
        release.MacroElements.Add(keys);

        Application.EnableVisualStyles();
        ProgInterface_3 dialog = new ProgInterface_3(press, release, app, layer, GUIMode.Novice);
        if (dialog.ShowDialog() != DialogResult.OK)
        {
            Console.WriteLine("Not saved.");
            return;
        }
        // Mac_press and Mac_release hold the edited macros, and either can be null once its last
        // element is deleted, so Print checks for null.
        Print("Press", dialog.Mac_press);
        Print("Release", dialog.Mac_release);
    }

    static void Print(string name, Macro macro)
    {
        Console.WriteLine(name + " macro:");
        if (macro == null)
            return;
        foreach (MacroElement me in macro.MacroElements)
        {
            // Key capture is tested first, and an element with none of the three flags set is
            // printed as Text.
            string type = me.isKeycaptureMacro ? "Keys" : me.isFunctionMacro ? "Function" : me.isShortcutMacro ? "Shortcut" : "Text";
            string line = "  " + type + ": " + me.Description;
            if (me.isKeycaptureMacro)
            {
                string hex = "";
                // BuildMacroHex appends to the string passed by ref, so that string starts empty;
                // the output ends with a space, which Trim removes.
                MW.BuildMacroHex(me, ref hex);
                line += "  hex: " + hex.Trim();
            }
            Console.WriteLine(line);
        }
    }
}
