/*
 * Holds the twelve dial symbols, builds them at their clock positions, paints them in order and
 * re-raises each symbol's property changes as its own PropertyChanged event. During Paint, every
 * symbol is linked to this collection before it is checked for visibility. For each visible
 * symbol, ElementPainting is raised with the args the symbol then draws from, and the Graphics
 * smoothing mode is restored after the loop. ClockRadius and Dispose are passed on to every item.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace AnalogClock
{
    /// <summary>
    /// A symbols array, inherits IDisposable interface.
    /// Use this structure for better management of your array you pass to the appropriate properies of the Clock class.
    /// </summary>
    [Serializable(), TypeConverter(typeof(ToStringConverter))]
    public class Symbols : IDisposable
    {
        #region FIELDS
        /// <summary>
        /// The constructor fills exactly 12 entries and the Items setter rejects any other length.
        /// </summary>
        Symbol[] _items;
        float _clockRadius;
        #endregion
        #region EVENTS, DELEGATES
        internal event PropertyChangedEventHandler PropertyChanged;
        internal event EventHandler<PaintEventArgs> ElementPainting;
        #endregion
        #region PROPERTIES
        /// <summary>
        /// Gets or sets writable symbols array.
        /// </summary>
        [
            Description("Represents an array of clock's symbols."),
            Editor(typeof(SymbolArrayEditor),
                    typeof(UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public Symbol[] Items {
            get { return _items; }
            set {
                // The array is stored by reference, not copied, and the new symbols get their
                // parent only on the next Paint.
                if (value != null) {
                    if ((value.Length == 12)) {
                        _items = value;
                    } else { throw new ArgumentOutOfRangeException("value", value, "The Analog Clock must have 12 symbols!"); }
                } else { throw new ArgumentNullException("value"); }
            }
        }
        /// <summary>
        /// Gets or sets symbols' clock radius.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public float ClockRadius
        {get { return _clockRadius; }
            // The value is passed to every symbol, whose own setter throws for a negative value.
            set { _clockRadius = value; foreach (Symbol symbol in _items)
                    { symbol.ClockRadius = value; } } }
        #endregion
        #region CONSTRUCTORS
        public Symbols(float clockRadius, float relativeRadius, Point offset) : base()
        {
            _items = new Symbol[12];
            int angleDegree;
            int index = 0;
            // Angles run clockwise from 90 degrees in 30-degree steps: index 0 gives 90, index 3
            // gives 0, index 4 gives -30, wrapped to 330, and index 11 gives -240, wrapped to 120.
            do {
                angleDegree = 90 - index * 30;
                if ((angleDegree < 0)) { angleDegree += 360; }
                _items[index] = new Symbol(clockRadius, relativeRadius, angleDegree, index, offset);
                index++;
            } while ((index <= 11)); }
        #endregion
        #region METHODS
        /// <summary>
        /// Paint symbols at e.Graphics.
        /// </summary>
        internal void Paint(System.Windows.Forms.PaintEventArgs e)
        {
            var smoothMode = e.Graphics.SmoothingMode;
            foreach (var symbol in _items)
            {
                // Linking here also covers symbols placed through the Items setter.
                if (symbol.Parent == null) { symbol.Parent = this; }
                if (symbol.Visible)
                {
                    // Each visible symbol gets its own args over the same Graphics and clip
                    // rectangle, and the args are disposed after drawing.
                    var args = new PaintEventArgs(e.Graphics, e.ClipRectangle);
                    {
                        ElementPainting?.Invoke(symbol, args);
                        symbol.Paint(args);
                        args.Dispose();
                    }
                }
            }
            // Restores the smoothing mode, which handlers may have changed during ElementPainting.
            e.Graphics.SmoothingMode = smoothMode;
        }
        internal virtual void OnElementPropertyChanged
            (object sender, PropertyChangedEventArgs e)
        {
            // The changed symbol, not this collection, is passed on as the sender.
            PropertyChanged?.Invoke(sender, e);
        }
        #endregion
        #region IDisposable Support
        bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if ((disposing))
                {
                    // Disposing each symbol also disposes its font.
                    foreach (var symbol in _items)
                    { symbol.Dispose(); }
                }
            }
            disposedValue = true;
        }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        #endregion
    }
}
