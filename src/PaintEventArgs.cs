using System.Drawing;

namespace AnalogClock
{
    /// <summary>
    /// The paint arguments that an element paints with. Brush is null unless an ElementPainting
    /// handler sets one; the element then paints with it instead of its own color.
    /// </summary>
    public class PaintEventArgs : System.Windows.Forms.PaintEventArgs
    {
        public PaintEventArgs(Graphics graphics, Rectangle clipRect) : base(graphics, clipRect) { }

        public Brush Brush { get; set; }
    }
}
