using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MWLib
{
    /// <summary>
    /// The application a macro is scoped to, matched by its process name.
    /// </summary>
    [DataContract]
    [System.Serializable]
    public class App
    {
        [DataMember]
        public string ProcessName { get; set; }
    }

    /// <summary>
    /// The layer a macro is scoped to: DisplayName matches macros, VarName finds the layer's
    /// conditional in a script.
    /// </summary>
    [DataContract]
    [System.Serializable]
    public class Layer
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string VarName { get; set; }
    }

    /// <summary>
    /// One step of a macro: text, keystrokes (ScanCodes holds {scan code, 1 = press / 0 = release}),
    /// a shortcut or a function scriplet. Deserializing runs no constructor, so lists absent from
    /// the data come back null.
    /// </summary>
    [DataContract]
    [System.Serializable]
    public class MacroElement
    {
        private List<int[]> scanCodes = new List<int[]>();
        private List<ScripletFunc> functions = new List<ScripletFunc>();
        private List<string> customMacro = new List<string>();

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string WebBrowser { get; set; }

        [DataMember]
        public bool isShortcutMacro { get; set; }

        [DataMember]
        public bool isKeycaptureMacro { get; set; }

        [DataMember]
        public bool isTextMacro { get; set; }

        [DataMember]
        public bool isFunctionMacro { get; set; }

        [DataMember]
        public List<int[]> ScanCodes
        {
            get { return scanCodes; }
            set { scanCodes = value; }
        }

        [DataMember]
        public Scriplet Scriplet { get; set; }

        [DataMember]
        public List<ScripletFunc> Functions
        {
            get { return functions; }
            set { functions = value; }
        }

        [DataMember]
        public List<string> CustomMacro
        {
            get { return customMacro; }
            set { customMacro = value; }
        }
    }

    /// <summary>
    /// A scriplet method chosen for a function element, with the values of its parameters.
    /// </summary>
    [DataContract]
    [System.Serializable]
    public class ScripletFunc
    {
        private List<FuncParam> funcParams = new List<FuncParam>();

        [DataMember]
        public string FuncName { get; set; }

        [DataMember]
        public List<FuncParam> FuncParams
        {
            get { return funcParams; }
            set { funcParams = value; }
        }
    }

    /// <summary>
    /// A parameter value; ParamIndex is the order of the scriplet Parameter it belongs to.
    /// </summary>
    [DataContract]
    [System.Serializable]
    public class FuncParam
    {
        [DataMember]
        public int ParamIndex { get; set; }

        [DataMember]
        public string ParamVal { get; set; }
    }

    /// <summary>
    /// A function scriplet as stored in the Macros folder (XML, read by ObjectXMLSerializer).
    /// </summary>
    [System.Serializable]
    public class Scriplet
    {
        public string app;
        public int cid;
        public string display;
        public bool HWMacroAllowed;
        public string layer;
        public string macroname;
        public bool multiallowed;
        public int pid;
        public bool SWMacroAllowed;
        public string type;
        public int uid;
        public bool wholekey;
        public List<Section> sections = new List<Section>();
    }

    /// <summary>
    /// The code a scriplet adds to one script event: methods for software mode, hwmethods for
    /// hardware mode.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        public string name;
        public string Code;
        public string HWCode;
        public bool userinput;
        public List<Method> methods = new List<Method>();
        public List<Method> hwmethods = new List<Method>();
    }

    [System.Serializable]
    public class Method
    {
        public string name;
        public List<Parameter> parameters = new List<Parameter>();
    }

    /// <summary>
    /// A method parameter and how the editor shows it: GUIControl names the control kind (e.g.
    /// Spin1 for a spin box, Text1 for a text box), title and unit label it, val is the default.
    /// </summary>
    [System.Serializable]
    public class Parameter
    {
        public string name;
        public int order;
        public string DataType;
        public string GUIControl;
        public int max;
        public int min;
        public string title;
        public string unit;
        public string val;
    }
}
