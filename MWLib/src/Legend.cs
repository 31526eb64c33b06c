/*
 * Stores the appearance settings of one key legend as a serializable object. These cover
 * three-slot arrays for text lines and their fonts, colors and alignments, plus border and
 * background colors, pen width, an image with its path and fit options, and key size and name
 * values. Every setting is a plain get/set property marked DataMember, so a data-contract
 * serializer works through the properties while the backing fields stay unmarked. The copy
 * constructor moves each property across, and the parameterless constructor leaves the field
 * defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace MWLib
{
    [DataContract]
    [System.Serializable]
    public class Legend
    {
        private bool _labelexists;
        /// <summary>
        /// The four per-line arrays start with three slots each. NumLines is a separate integer
        /// that nothing here keeps in step with their length, and the setters accept arrays of any
        /// length.
        /// </summary>
        private string[] _lines = new string[3];
        private Color _bordercolor;
        private Color _bkgcolor;
        private int _penwidth;
        private Font[] _fonts = new Font[3];
        private Color[] _textcolors = new Color[3];
        private ContentAlignment[] _alignments = new ContentAlignment[3];
        private int _numlines;
        private Image _rawimage;


        private string _imagepath;
        private bool _stretch;
        private bool _square;
        private int _coverage;
        private string _buttonname;
        private double _keywidth;
        private double _keyheight;
        private string _keyname;


        private bool _applyimage;

        private int _keycaptype;

        /// <summary>
        /// This list has no property and no DataMember mark, so a data-contract serializer does not
        /// write it. Because DataContractSerializer runs neither constructors nor field
        /// initializers, a Legend deserialized that way holds null here.
        /// </summary>
        private List<int> _multikeyscids = new List<int>();

        /// <summary>
        /// Copies by plain assignment, so the Lines, Fonts, TextColors and Alignments arrays and
        /// the RawImage object are shared with m. Changing an element through one Legend therefore
        /// changes it in the other. _multikeyscids is not copied, and the new object keeps its own
        /// empty list. A null m throws on the first property read.
        /// </summary>
        public Legend(Legend m)
        {
            LabelExists = m.LabelExists;
            Lines = m.Lines;
            BorderColor = m.BorderColor;
            BkgColor = m.BkgColor;
            PenWidth = m.PenWidth;
            Fonts = m.Fonts;
            TextColors = m.TextColors;
            Alignments = m.Alignments;
            NumLines = m.NumLines;
            RawImage = m.RawImage;
            ImagePath = m.ImagePath;
            Stretch = m.Stretch;
            Square = m.Square;
            Coverage = m.Coverage;
            ButtonName = m.ButtonName;
            KeyWidth = m.KeyWidth;
            KeyHeight = m.KeyHeight;
            KeyName = m.KeyName;
            ApplyImage = m.ApplyImage;
            KeyCapType = m.KeyCapType;
        }

        [DataMember]
        public bool LabelExists
        {
            get { return _labelexists; }
            set { _labelexists = value; }
        }

        [DataMember]
        public string[] Lines
        {
            get { return _lines; }
            set { _lines = value; }
        }

        [DataMember]
        public Color BorderColor
        {
            get { return _bordercolor; }
            set { _bordercolor = value; }
        }

        [DataMember]
        public Color BkgColor
        {
            get { return _bkgcolor; }
            set { _bkgcolor = value; }
        }

        [DataMember]
        public int PenWidth
        {
            get { return _penwidth; }
            set { _penwidth = value; }
        }

        [DataMember]
        public Font[] Fonts
        {
            get { return _fonts; }
            set { _fonts = value; }
        }

        [DataMember]
        public Color[] TextColors
        {
            get { return _textcolors; }
            set { _textcolors = value; }
        }

        [DataMember]
        public ContentAlignment[] Alignments
        {
            get { return _alignments; }
            set { _alignments = value; }
        }

        [DataMember]
        public int NumLines
        {
            get { return _numlines; }
            set { _numlines = value; }
        }

        [DataMember]
        public Image RawImage
        {
            get { return _rawimage; }
            set { _rawimage = value; }
        }

        [DataMember]
        public string ImagePath
        {
            get { return _imagepath; }
            set { _imagepath = value; }
        }

        [DataMember]
        public bool Stretch
        {
            get { return _stretch; }
            set { _stretch = value; }
        }

        [DataMember]
        public bool Square
        {
            get { return _square; }
            set { _square = value; }
        }
        [DataMember]
        public int Coverage
        {
            get { return _coverage; }
            set { _coverage = value; }
        }

        [DataMember]
        public bool ApplyImage
        {
            get { return _applyimage; }
            set { _applyimage = value; }
        }

        [DataMember]
        public string ButtonName
        {
            get { return _buttonname; }
            set { _buttonname = value; }
        }

        [DataMember]
        public double KeyWidth
        {
            get { return _keywidth; }
            set { _keywidth = value; }
        }

        [DataMember]
        public double KeyHeight
        {
            get { return _keyheight; }
            set { _keyheight = value; }
        }

        [DataMember]
        public string KeyName
        {
            get { return _keyname; }
            set { _keyname = value; }
        }

        [DataMember]
        public int KeyCapType
        {
            get { return _keycaptype; }
            set { _keycaptype = value; }
        }

        /// <summary>
        /// Leaves every setting at its field default: three-slot arrays holding nulls or default
        /// values, Color.Empty colors, zero numbers, false flags and null strings.
        /// </summary>
        public Legend()
        { }
    }
}
