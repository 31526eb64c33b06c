/*
 * Holds one macro definition as a serializable object: the App and Layer it belongs to, its
 * MacroState, an ordered list of MacroElement entries, a whole-key flag and name, and a Hex
 * string. All seven properties are DataMember-marked get/set pairs over private fields, and the
 * copy constructor transfers each of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MWLib
{
    [DataContract]
    [System.Serializable]
    public class Macro
    {
        private App _app;
        private Layer _layer;
        private bool wholekeymacro;
        /// <summary>
        /// A new Macro starts in MacroState.None with an empty element list and with empty name and
        /// Hex strings.
        /// </summary>
        private string wholekeymacroname = "";
        private string hex = "";
        private MacroState macrostate = MacroState.None;
        private List<MacroElement> macroElements = new List<MacroElement>();

        /// <summary>
        /// The new Macro shares m's MacroElements list instead of copying it. Adding or removing
        /// elements through either object affects both, and a null m throws on the first read.
        /// </summary>
        public Macro(Macro m)
        {
            this.App = m.App;
            this.Layer = m.Layer;
            this.MacroState = m.MacroState;
            MacroElements = m.MacroElements;
            WholeKeyMacro = m.WholeKeyMacro;
            WholeKeyMacroName = m.WholeKeyMacroName;
            Hex = m.Hex;
        }

        [DataMember]
        public App App
        {
            get { return _app; }
            set { _app = value; }
        }

        [DataMember]
        public Layer Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        [DataMember]
        public MacroState MacroState
        {
            get { return macrostate; }
            set { macrostate = value; }
        }

        [DataMember]
        public List<MacroElement> MacroElements
        {
            get { return macroElements; }
            set { macroElements = value; }
        }

        [DataMember]
        public bool WholeKeyMacro
        {
            get { return wholekeymacro; }
            set { wholekeymacro = value; }
        }

        [DataMember]
        public string WholeKeyMacroName
        {
            get { return wholekeymacroname; }
            set { wholekeymacroname = value; }
        }

        [DataMember]
        public string Hex
        {
            get { return hex; }
            set { hex = value; }
        }

        public Macro()
        { }
    }
}
