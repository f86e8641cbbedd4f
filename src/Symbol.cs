/*
 * Represents one of the twelve dial numerals, with its position angle, text, font, color and
 * layout values. Each property setter compares against the stored value and reports only real
 * changes, through the parent Symbols collection. Paint draws the symbol in one of two ways: level
 * at a point on a circle, or rotated to follow the dial. SymbolArrayEditor keeps the designer from
 * changing the number of symbols. SymbolConverter lets the designer show a symbol and rebuild it
 * in code through the 12-argument constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Text;

namespace AnalogClock
{
	/// <summary>
	/// A symbol strcuture.
	/// Contains properties relevant to the look and behaviour of a symbol.
	/// </summary>
	[Serializable(), TypeConverter(typeof(SymbolConverter))]
	public class Symbol : IDisposable
    {
		#region FIELDS
		/// <summary>
		/// Position angle in degrees, fixed at construction. Paint converts it to radians in the
		/// upright case and rotates by 90 minus it in the other case.
		/// </summary>
		readonly float _angle;
		string _text;
		/// <summary>
		/// Owned by the symbol: the constructor and the Font setter store clones, and Dispose
		/// releases it.
		/// </summary>
		Font _font;
		Color _color;
		Point _offset;
		bool _visible;
		/// <summary>
		/// Excluded from serialization, so a deserialized symbol has no parent until it is linked
		/// again.
		/// </summary>
		[NonSerialized]
		Symbols _parent;
		float _clockRadius;
		float _relativeRadius;
		bool _upRight;
		SymbolStyle _style;
        /// <summary>
        /// Position 0 to 11 that selects this symbol's entry in the numerics and classics tables.
        /// Any other value makes the first constructor and the Style setter throw
        /// IndexOutOfRangeException.
        /// </summary>
        readonly int _index;
        TextRenderingHint _rendering;
        /// <summary>
        /// Both tables start at 12 o'clock, so index 0 maps to "12" or "XII" and index 3 maps to
        /// "3" or "III".
        /// </summary>
        static readonly string[] numerics = new string[12] { "12", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" };
        static readonly string[] classics = new string[12] { "XII", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI" };
        #endregion
        #region EVENTS, DELEGATES
        internal event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region PROPERTIES
		/// <summary>
		/// Gets or sets this symbol's text.
		/// </summary>
		[
			Category("Appearance"),
			Description("Indicates the symbol's text."),
			DefaultValue(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string Text { get { return _text; }
			// string.Equals compares ordinally, so only an actual change notifies, and null is
			// accepted.
			set { if (!string.Equals(_text, value))
                { _text = value; OnPropertyChanged(new PropertyChangedEventArgs("Text")); } } }
        /// <summary>
        /// Gets or sets this symbol's color.
        /// </summary>
        [
			Category("Appearance"),
			Description("Indicates the symbol's color."),
			DefaultValue(typeof(Color), "Black"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Color Color { get { return _color; }
			set { if (!_color.Equals(value))
                { _color = value; OnPropertyChanged(new PropertyChangedEventArgs("Color")); } } }
        /// <summary>
        /// Gets or sets this symbol's font.
        /// </summary>
        [
			Category("Appearance"),
			Description("Indicates the symbol's Font."),
			DefaultValue(typeof(Font), "Engravers MT, 9.75pt, style=Bold"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Font Font {
			get { return _font; }
			set {
				// Null is rejected, and a font equal to the current one by Font.Equals is ignored.
				// Otherwise the old font is disposed unless it is the very same object, and a
				// clone is stored, so the caller keeps ownership of the font it passed.
				if ((value != null)) {
					if (!_font.Equals(value)) {
						if ((_font != value)) {
							_font.Dispose();
						}
						_font = (Font)value.Clone();
						OnPropertyChanged(new PropertyChangedEventArgs("Font"));
					}
				} else {
					throw new ArgumentNullException("value");
				}
			}
		}
		/// <summary>
		/// Gets or sets symbol's visibility.
		/// </summary>
		[
			Category("Appearance"),
			Description("Indicates whether the symbol is visible."),
			DefaultValue(true)
		]
		public bool Visible { get { return _visible; }
			set { if (_visible != value)
                { _visible = value; OnPropertyChanged(new PropertyChangedEventArgs("Visible")); } } }
        /// <summary>
        /// Gets the symbol index's based angle.
        /// </summary>
        [Browsable(false)]
		public float Angle { get { return _angle; } }
        /// <summary>
        /// Gets or sets this symbol's radius relative to the clock's radius.
        /// </summary>
        [Category("Layout"), TypeConverter(typeof(PercentageConverter)), Description("Indicates the symbol's relative radius(from the center point to the symbol) that is directly proportional to the clock's radius."), DefaultValue(0.82f), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float RelativeRadius { get { return _relativeRadius; }
            // The range is checked only when the value differs, so setting the current value again
            // never throws.
            set { if (!_relativeRadius.Equals(value)) { if (value < 0f || value > 1f)
                    { throw new ArgumentOutOfRangeException("value", value, "The value should be in the range 0% to 100%."); }
                    _relativeRadius = value; OnPropertyChanged(new PropertyChangedEventArgs("RelativeRadius")); } } }
        /// <summary>
        /// Gets or sets symbol's offset from the clock's center point.
        /// </summary>
        /// <remarks>Real offset from the clock's center point = this.Offset + clockCenterPoint{x,y}.</remarks>
        [
			Category("Layout"),
			Description("Indicates the symbol's offset from the clock's center point (assuming the clock's center at {0, 0})."),
			DefaultValue(typeof(Point), "0,0"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Point Offset { get { return _offset; }
            set { if (!_offset.Equals(value)) {
                    _offset = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Offset"));
                } } }
        /// <summary>
        /// Gets or sets symbol's verticality.
        /// </summary>
        [
			Category("Appearance"), 
			Description("Indicates whether the symbol is printed in vertical position."),
			DefaultValue(true)
		]
		public bool Upright {
			get { return _upRight; }
            // When false, Paint rotates the text to follow the dial instead of drawing it level.
            set { if (!_upRight.Equals(value)) { _upRight = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UpRight")); } } }
        /// <summary>
        /// Indicates symbol's style to be used.
        /// </summary>
        [
			Category("Appearance"), 
			Description("Indicates the symbol's style."),
			DefaultValue(typeof(SymbolStyle), "Numeric")
		]
		public SymbolStyle Style {
			get { return _style; }
			set {
                // Switching style overwrites Text with this index's table entry, discarding any
                // custom text, and only a "Style" change is reported. An undefined enum value
                // throws only when it differs from the current style.
                if (!_style.Equals(value)) {
                    if (Enum.IsDefined(typeof(SymbolStyle), value)) {
                        _style = value;
                        if ((_style == SymbolStyle.Numeric)) {
                            _text = numerics[_index]; }
                        else { _text = classics[_index]; }
                        OnPropertyChanged(new PropertyChangedEventArgs("Style"));
                    } else { throw new InvalidEnumArgumentException("value", (int)value, typeof(SymbolStyle)); }
                }
            }
		}
        /// <summary>
        /// Gets or sets the rendering mode that all symbol's use when text string is drawned.
        /// </summary>
        [
            Category("Appearance"),
            Description("Indicates the rendering mode for all symbol's."),
            DefaultValue(typeof(TextRenderingHint), "SystemDefault")
        ]
        public TextRenderingHint Rendering
        { get {return _rendering; }
            // Enum.IsDefined rejects numbers that name no TextRenderingHint member, such as an
            // arbitrary int cast to the enum.
            set { if (!_rendering.Equals(value)) { if (Enum.IsDefined(typeof(TextRenderingHint), value))
                    { _rendering = value; OnPropertyChanged(new PropertyChangedEventArgs("Rendering")); }
                    else { throw new InvalidEnumArgumentException("value", (int)value, typeof(TextRenderingHint));} } } }
        /// <summary>
        /// Gets or sets this symbol's clock radius.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float ClockRadius { get { return _clockRadius; }
            // A negative value throws even when it equals the stored value, and zero is allowed.
            // This setter raises no change notification; Symbols.ClockRadius sets it on every
            // symbol.
            set { if (value < 0f) {
                    throw new ArgumentOutOfRangeException("value", value, "The ClockRadius must be a positive number."); }
                if (!_clockRadius.Equals(value)) {
                    _clockRadius = value; } } }
		/// <summary>
		/// Gets or sets this symbol's parent.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal Symbols Parent
		{get { return _parent; }
			set { _parent = value; } }
		/// <summary>
		/// Gets the symbol's pivotal point.
		/// </summary>
		/// <remarks>All the offset are relative to this point.</remarks>
		[Browsable(false)]
		public PointF PivotalPoint
		{get
            {
                // Offset is added to this point in Paint. With ClockRadius 100 the point is (99.5,
                // 99.5).
                return new PointF(_clockRadius - 0.5f, _clockRadius - 0.5f);
            } }
        /// <summary>
        /// Gets the clock's total radius.
        /// </summary>
        [Browsable(false)]
        public float Radius { get { return (_clockRadius * _relativeRadius); } }
        /// <summary>
        /// Gets the symbol's index position.
        /// </summary>
        [Browsable(false)]
        internal int Index { get { return _index; } }
        #endregion
        #region CONSTRUCTORS

        /// <summary>
        /// Use this constructor to create a numeric symbol, printed in a vertical position.
        /// </summary>
        public Symbol(float clockRadius, float relativeRadius, float angle, int index, Point offset)
                    : this(angle, numerics[index], null, Color.Black, offset, index, true, true, SymbolStyle.Numeric, clockRadius, relativeRadius, TextRenderingHint.SystemDefault) { }
        /// <summary>
        /// Use this constructor to create a symbol with custom parameters.
        /// </summary>
        public Symbol(float angle, string text, Font font, Color col, Point off, int index, bool visible, bool upright, SymbolStyle style, float clockRadius, float relativeRadius, TextRenderingHint rendering)
        {
            // Fields are assigned directly, so no setter range or enum checks run and no
            // notification is raised. A null font gets Engravers MT 9.75pt bold, matching the Font
            // DefaultValue.
            _angle = angle;
            _text = text;
            if (font != null) { _font = (Font)font.Clone(); }
            else { _font = new Font("Engravers MT", 9.75f, FontStyle.Bold); }
            _color = col; _offset = off; _index = index; _visible = visible; _upRight = upright;
            _style = style; _clockRadius = clockRadius; _relativeRadius = relativeRadius;
            _rendering = rendering;
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Draws nothing when hidden. Otherwise it applies this symbol's Rendering to the Graphics
        /// and restores the caller's text rendering hint at the end, so later drawing is
        /// unaffected.
        /// </summary>
        internal void Paint(PaintEventArgs e)
        {
            if (_visible)
            {
                PointF point;
                var lastRendering = e.Graphics.TextRenderingHint;
                e.Graphics.TextRenderingHint = _rendering;
                // Level text is centered on the point Clock.GetPoint returns for the pivot plus
                // Offset, the angle in radians and Radius. For example, an angle of 90 degrees is
                // passed as PI/2.
                if (Upright)
                {
                    var size = e.Graphics.MeasureString(_text, _font);
                    point = Clock.GetPoint(new PointF(PivotalPoint.X + _offset.X, PivotalPoint.Y + _offset.Y), _angle * Math.PI / 180, (_clockRadius * _relativeRadius));
                    // A brush on the args overrides Color; ElementPainting handlers receive these
                    // same args before this call. Without one, a temporary SolidBrush of Color is
                    // created and disposed here.
                    if (e.Brush == null)
                    {
                        SolidBrush brush = new SolidBrush(_color);
                        e.Graphics.DrawString(_text, _font, brush, point.X - size.Width / 2, point.Y - size.Height / 2);
                        brush.Dispose();
                    }
                    else { e.Graphics.DrawString(_text, _font, e.Brush, point.X - size.Width / 2, point.Y - size.Height / 2); }
                }
                else
                {
                    // Any transform already on the Graphics is cleared. The text is then drawn
                    // centered Radius above the pivot plus Offset and rotated 90 - Angle degrees
                    // about that point. For example, index 3 has Angle 0, so the 90 degree
                    // clockwise turn moves the text from above the center to its right.
                    Matrix matrix = new Matrix();
                    e.Graphics.ResetTransform();
                    point = new PointF(PivotalPoint.X + _offset.X, PivotalPoint.Y + _offset.Y);
                    var size = e.Graphics.MeasureString(_text, _font);
                    matrix.Reset();
                    matrix.RotateAt(90 - _angle, point);
                    e.Graphics.Transform = matrix;
                    if (e.Brush == null)
                    {
                        var brush = new SolidBrush(_color);
                        e.Graphics.DrawString(_text, _font, brush, point.X - size.Width / 2, point.Y - size.Height / 2 - (_clockRadius * _relativeRadius));
                        brush.Dispose();
                    }
                    else { e.Graphics.DrawString(_text, _font, e.Brush, point.X - size.Width / 2, point.Y - size.Height / 2 - (_clockRadius * _relativeRadius)); }
                    // Leaves the transform at identity, not at whatever it was before this branch.
                    e.Graphics.ResetTransform();
                    matrix.Dispose();
                }
                e.Graphics.TextRenderingHint = lastRendering;
            }
        }
        /// <summary>
        /// Tells the parent, which Symbols.Paint assigns on the first paint. A change made before
        /// that point is kept and shows when the symbol is first painted.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        { _parent?.OnElementPropertyChanged(this, e); }
        #endregion
        #region IDisposable Support
        /// <summary>
        /// Keeps a second Dispose call from disposing the font again.
        /// </summary>
        bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only an explicit Dispose releases the font; this class declares no finalizer.
                if (disposing) { _font.Dispose(); }
            }
            disposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Designer editor that keeps the array at its 12 entries: items cannot be removed, Add throws
    /// InvalidOperationException, and several symbols can be selected and edited together.
    /// </summary>
    internal class SymbolArrayEditor:
        System.ComponentModel.Design.ArrayEditor
    {
        public SymbolArrayEditor() : base(typeof(Symbol[])) { }
        protected override bool CanRemoveInstance
            (object value) { return false; }
        protected override object CreateInstance(Type itemType)
        { throw new InvalidOperationException
                    ("Sorry you cannot Add/Remove items. The Analog Clock must have 12 symbols!"); }
        protected override bool CanSelectMultipleInstances()
        { return true; }
    }

    /// <summary>
    /// Keeps the symbol expandable in the property grid and adds InstanceDescriptor support, so the
    /// designer can emit a call to the 12-argument constructor.
    /// </summary>
    internal class SymbolConverter :
        ExpandableObjectConverter
    {
        public SymbolConverter() : base() { }
        /// <summary>
        /// Returns true for InstanceDescriptor and otherwise defers to the base converter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        { if ((destinationType != typeof(InstanceDescriptor))
                    && base.CanConvertTo(context, destinationType)==false) { return false; }
            return true; }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == null))
            { throw new ArgumentNullException("destinationType"); }
            if ((value is Symbol))
            {
                var symbol = (Symbol)value;
                if ((destinationType == typeof(InstanceDescriptor)))
                {
                    // These types must match the custom constructor exactly and in order.
                    // Otherwise GetConstructor returns null and conversion falls through to the
                    // base converter.
                    Type[] ctorParams = new Type[]
                    { typeof(float), typeof(string), typeof(Font),
                        typeof(Color), typeof(Point), typeof(int), typeof(bool),
                        typeof(bool), typeof(SymbolStyle), typeof(float), typeof(float), typeof(TextRenderingHint) };
                    ConstructorInfo ctor = typeof(Symbol)
                        .GetConstructor(ctorParams);
                    if ((ctor != null))
                    {
                        // Values follow the same order as ctorParams, and the final true marks the
                        // description as complete.
                        object[] ctorValues = new object[]
                        { symbol.Angle, symbol.Text, symbol.Font, symbol.Color, symbol.Offset, symbol.Index, symbol.Visible,
                            symbol.Upright, symbol.Style, symbol.ClockRadius, symbol.RelativeRadius, symbol.Rendering };
                        return new InstanceDescriptor(ctor, ctorValues, true);
                    }
                }
                // Produces the grid text, for example "Symbol: {XII}" for index 0 in Classic
                // style.
                if ((destinationType == typeof(string)))
                {
                    return "Symbol: {" + symbol.Text + "}"; }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
