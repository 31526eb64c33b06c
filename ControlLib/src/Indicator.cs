using System.Drawing;

namespace ControlLib.ProgramInterfaces
{
    /// <summary>
    /// The drop-position line drawn over a grid while a macro row is dragged.
    /// </summary>
    public class Indicator
    {
        public Graphics _g;
        public Pen _p;
        public int _x1, _y1, _x2, _y2;

        public Indicator(Graphics g, Pen p, int x1, int y1, int x2, int y2)
        {
            _g = g;
            _p = p;
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
        }
    }
}
