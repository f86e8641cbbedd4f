/*
 * Models one clock hand as a GDI+ outline that is built pointing straight up from a pivot and then
 * rotated to the current time. Geometry setters (clock radius, width, relative radius, tail
 * length, style) call UpdateBasePath, which rebuilds the unrotated base path as a regular or
 * pointed shape and then calls RotateHand. The Value setter only re-rotates. RotateHand copies the
 * base path into the shift path and turns it by Angle about PivotalPoint, and Paint fills or
 * strokes that rotated copy. Each public setter raises PropertyChanged when its value actually
 * changes, and Dispose releases the two paths and the matrix.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;


namespace AnalogClock
{

    /// <summary>
    /// Represents the clock hand.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ToStringConverter))]
    [DebuggerNonUserCode()]
    public partial class Hand : IElement
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; the accessors below combine and remove handlers on
        /// it explicitly.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized makes each add or remove lock on this instance, so two concurrent
            // subscriptions cannot lose a handler in the read-combine-write sequence.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Combine(PropertyChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Remove(PropertyChangedEvent, value);
            }
        }

        #region "Declarations"
        // The hand's color
        private Color _color;
        // The clock's radius
        private float _clockRadius;
        // Indicates whether the hand is visible
        private bool _visible;
        // relative radios that influence on the hand length, 1 has the same impact as Clock's radius
        private float _relativeRadius;
        // A stock of points that form the hand's outlines
        [NonSerialized()]
        private GraphicsPath _basePath;
        // The hand's drawing object: Brush or Pen
        private DrawingObject _drawObject;
        // The smoothing mode for the hand
        private SmoothMode _smoothMode;
        // Contains a step angle difference between two positions of the hand
        private readonly int _stepAngle;
        // Defines a length of the hand's tail
        private float _tailRelativeLength;
        // Specifies the current position of the hand (counted from the time 00:00:00 it is the relative Time in seconds)
        private double _value = default;
        // The hand's width (fixed for all sizes, is also a length of an invisible path 
        // that forms the hand's edges to create the hand's tail and fill it with color in this area through Graphics.FillPath)
        private float _width;
        // Style of a pointer of the hand {0|regular, 1|pointed}
        private HandStyle _style;
        // Transformation matrix used to rotate the hand
        [NonSerialized()]
        private Matrix _tMatrix;
        // Represents a path that is == _basePath and then rotated to the current Index value in degs
        [NonSerialized()]
        private GraphicsPath _shiftPath;
        // Indicates whether the hand has the motion "continuous" or "step", the "continuous" motion can be controlled by the clock's 'UpdateFrequency' property.
        private HandMotion _motion;
        // The name is set once in the constructor and is read-only afterwards
        private readonly string _name;
        #endregion

        #region "Properties"
        /// <summary>
        /// Returns the live base path, not a copy; ToRegular and ToPointed reset and refill this
        /// same object, and RotateHand reads it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GraphicsPath BasePath
        {
            get { return _basePath; }
        }

        /// <summary>
        /// Internal and raises no PropertyChanged. Zero passes the check and gives zero prime and
        /// tail lengths.
        /// </summary>
        internal float ClockRadius
        {
            get { return _clockRadius; }
            set
            {
                if (value < 0f)
                {
                    throw new ArgumentOutOfRangeException("value", value, "The ClockRadius must be a positive number.");
                }

                if (_clockRadius != value)
                {
                    _clockRadius = value;
                    // The pivot and both lengths depend on the radius, so the outline is rebuilt
                    // and re-rotated.
                    UpdateBasePath();
                }
            }
        }

        [Category("Appearance"), Description("Indicates the hand's color."), DefaultValue(typeof(Color), "Black")]
        public Color Color
        {
            get { return _color; }
            set
            {
                // No path rebuild is needed because Paint reads the color each time it draws.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
                }
            }
        }

        [Category("Appearance"), Description("Indicates the drawing object for the hand.")]
        public DrawingObject DrawObject
        {
            get { return _drawObject; }
            set
            {
                // Uses the struct's exact equality, so a change to PenWidth alone also counts as a
                // change.
                if (_drawObject != value)
                {
                    _drawObject = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(DrawObject)));
                }
            }
        }

        [Description("Indicates the hand's width.")]
        public float Width
        {
            get { return _width; }
            set
            {

                // The range check runs only when the value differs, so assigning the current value
                // never throws.
                if (_width != value)
                {
                    // Widths below 1 are refused. Exactly 1 is allowed and leaves a regular hand
                    // as an unwidened line.
                    if (value < 1f)
                    {
                        throw new ArgumentOutOfRangeException("value", value, "The value should be in the range 1 to Single.MaxValue.");
                    }

                    _width = value;
                    UpdateBasePath();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Width)));
                }
            }
        }

        [Description("Indicates the hand's relative radius that is directly proportional to the clock's radius."), TypeConverter(typeof(PercentageConverter))]
        public float RelativeRadius
        {
            get { return _relativeRadius; }
            set
            {
                if (_relativeRadius != value)
                {
                    // The range is 0 to 1 inclusive, shown as 0% to 100% by PercentageConverter; 0
                    // gives a hand of zero prime length.
                    if (value < 0f || value > 1f)
                    {
                        throw new ArgumentOutOfRangeException("value", value, "The value should be in the range 0% to 100%.");
                    }

                    _relativeRadius = value;
                    UpdateBasePath();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(RelativeRadius)));
                }
            }
        }

        [Description("Indicates the smoothing mode for the hand."), DefaultValue(typeof(SmoothMode), "AntiAlias")]
        public SmoothMode SmoothMode
        {
            get { return _smoothMode; }
            set
            {
                if (_smoothMode != value)
                {
                    // Paint casts this value straight to Graphics.SmoothingMode, so only defined
                    // members are let through.
                    if (Enum.IsDefined(typeof(SmoothMode), value))
                    {
                        _smoothMode = value;
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(SmoothMode)));
                    }
                    else
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(SmoothMode));
                    }
                }
            }
        }

        [Description("Indicates the hand's tail relative length that is directly proportional to the hand's prime length."), DefaultValue(0.2f)]
        [TypeConverter(typeof(PercentageConverter))]
        public float TailRelativeLength
        {
            get { return _tailRelativeLength; }
            set
            {
                if (_tailRelativeLength != value)
                {
                    // The tail is this fraction of the prime length, not of the radius. At radius
                    // 100 and relative radius 0.8, a value of 0.2 gives a 16-unit tail.
                    if (value < 0f || value > 1f)
                    {
                        throw new ArgumentOutOfRangeException("value", value, "The value should be in the range 0% to 100%.");
                    }

                    _tailRelativeLength = value;
                    UpdateBasePath();

                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(TailRelativeLength)));
                }
            }
        }

        [Description("Indicates the hand's style."), DefaultValue(typeof(HandStyle), "Regular")]
        public HandStyle Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    if (Enum.IsDefined(typeof(HandStyle), value))
                    {
                        _style = value;
                        // Changing the style swaps the outline between the widened line and the
                        // tapered polygon.
                        UpdateBasePath();
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Style)));
                    }
                    else
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(HandStyle));
                    }
                }
            }
        }

        [Description("Indicates the hand's value (time).")]
        internal double Value
        {
            get { return _value; }
            set
            {
                // A new time changes only the rotation, so the base path is reused and only
                // RotateHand runs.
                if (_value != value)
                {
                    _value = value;
                    RotateHand();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        [Description("Indicates the hand's move motion. If this property is 'Sweep' than the speed of the hand can be controlled through the clock's 'UpdateFrequency' property."), DefaultValue(typeof(HandMotion), "Step")]
        public HandMotion Motion
        {
            get { return _motion; }
            set
            {
                // Unlike the other enum setters, this one validates before the change check, so an
                // undefined value always throws.
                if (!Enum.IsDefined(typeof(HandMotion), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(HandMotion));
                }

                if (_motion != value)
                {
                    _motion = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Motion)));
                }
            }
        }

        [Description("Indicates whether the hand is visible."), DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Hiding the hand only makes Paint skip it; the paths are still kept current by
                // the other setters.
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Visible)));
                }
            }
        }

        [Browsable(false)]
        public PointF PivotalPoint
        {
            get
            {
                // A radius of 100 gives a pivot of (99.5, 99.5).
                return new PointF(_clockRadius - 0.5f, _clockRadius - 0.5f);
            }
        }

        [Browsable(false)]
        public float Angle
        {
            // The result is in degrees, as Matrix.RotateAt expects. With a step angle of 6 and a
            // value of 15, the hand turns 90 degrees. On the y-down drawing surface a positive
            // angle turns clockwise, from 12 to 3 o'clock.
            get { return (float)(_stepAngle * _value); }
        }

        [Browsable(false)]
        public float Length
        {
            // The total span from tip to tail end: radius 100, relative radius 0.8 and tail
            // fraction 0.2 give 80 + 16 = 96.
            get { return PrimeLength + TailLength; }
        }

        [Browsable(false)]
        public float PrimeLength
        {
            get { return _clockRadius * _relativeRadius; }
        }

        [Browsable(false)]
        public float TailLength
        {
            get { return PrimeLength * _tailRelativeLength; }
        }

        [Browsable(false)]
        public GraphicsPath Path
        {
            // The rotated copy that Paint draws; each RotateHand call refills this same object.
            get { return _shiftPath; }
        }

        [Browsable(false)]
        public string Name
        {
            get { return _name; }
        }
        #endregion

        #region "Constructors"

        /// <summary>
        /// Arguments are stored without the range and enum checks the setters apply, and stepAngle
        /// can only be set here.
        /// </summary>
        public Hand(string name, float clockRadius, float relativeRadius, Color col, bool visible, DrawingObject drawObject, SmoothMode smoothMode, float width, float tailRelativeLength, int stepAngle, HandStyle style, HandMotion motion)
        {
            _name = name;
            _clockRadius = clockRadius;
            _relativeRadius = relativeRadius;
            _color = col;
            _visible = visible;
            _drawObject = drawObject;
            _smoothMode = smoothMode;
            _width = width;
            _tailRelativeLength = tailRelativeLength;
            _stepAngle = stepAngle;
            _style = style;
            _motion = motion;
            _basePath = new GraphicsPath();
            _tMatrix = new Matrix();
            _shiftPath = new GraphicsPath();
            // Builds the first outline and its rotation, so Path is ready before any Paint call.
            UpdateBasePath();
        }

        #endregion

        internal void Paint(PaintEventArgs e)
        {
            if (_visible)
            {
                // smoothing mode will restore soon after the DrawPath function ends, 
                // until then the specified hand's mods will be active
                var previousMode = e.Graphics.SmoothingMode;
                // The cast maps SmoothMode to SmoothingMode by numeric value; the saved mode is
                // put back once drawing ends.
                e.Graphics.SmoothingMode = (SmoothingMode)SmoothMode;

                // A hand of width 1 or less takes the final branch. It is always stroked with a
                // default-width pen in the hand's color, ignoring DrawObject and any brush in e.
                if (_width > 1f)
                {
                    if (_drawObject.DrawObject == AnalogClock.DrawObject.Brush)
                    {
                        // A brush carried by e overrides the hand's own color, in fill mode and in
                        // stroke mode alike.
                        if (e.Brush != null)
                        {
                            e.Graphics.FillPath(e.Brush, _shiftPath);
                        }
                        else
                        {
                            var brush = new SolidBrush(_color);
                            e.Graphics.FillPath(brush, _shiftPath);
                            brush.Dispose();
                        }
                    }
                    else if (e.Brush != null)
                    {
                        // Stroke mode traces the outline, so a widened regular hand shows as the
                        // border of a bar rather than a solid bar.
                        var pen = new Pen(e.Brush, _drawObject.PenWidth);
                        e.Graphics.DrawPath(pen, _shiftPath);
                        pen.Dispose();
                    }
                    else
                    {
                        var pen = new Pen(_color, _drawObject.PenWidth);
                        e.Graphics.DrawPath(pen, _shiftPath);
                        pen.Dispose();
                    }
                }
                else
                {
                    var pen = new Pen(Color);
                    e.Graphics.DrawPath(pen, _shiftPath);
                    pen.Dispose();
                }
                e.Graphics.SmoothingMode = previousMode;

            }
        }

        void IElement.Paint(PaintEventArgs e)
        {
            Paint(e);
        }

        /// <summary>
        /// Must run after any change to the radius, width, lengths or style. Because it is public,
        /// other code can also force a rebuild.
        /// </summary>
        public void UpdateBasePath()
        {
            if (_style == HandStyle.Pointed)
            {
                ToPointed();
            }
            else
            {
                ToRegular();
            }
            RotateHand();
        }

        // rotates a hand
        private void RotateHand()
        {
            // With no points to rotate, this throws MemberAccessException instead of leaving the
            // shift path unchanged.
            if (BasePath.PointCount > 0)
            {
                _tMatrix.Reset();
                // Reset clears the previous rotation so angles do not accumulate across calls, and
                // the turn is made about the pivot rather than the origin.
                _tMatrix.RotateAt(Angle, PivotalPoint);
                _shiftPath.Reset();
                // The shift path is cleared and refilled from the base path every time, so the
                // base path itself stays unrotated.
                _shiftPath.AddPath(BasePath, false);
                _shiftPath.Transform(_tMatrix);
            }
            else
            {
                throw new MemberAccessException(GetType().Name + @"'s base path is empty.");
            }
        }


        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The ?. operator reads the delegate once, so the null test and the call see the same
            // handler list.
            PropertyChangedEvent?.Invoke(this, e);
        }

        #region " IDisposable Support "
        // To detect redundant calls
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Once the flag is set, later calls release nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _basePath.Dispose();
                    _tMatrix.Dispose();
                    _shiftPath.Dispose();
                }
            }
            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private void ToRegular()
        {
            GraphicsPath path = BasePath;
            // Negative y is up on screen, so the tip lies PrimeLength above the pivot and the tail
            // end TailLength below it. Pivot (99.5, 99.5), prime 80 and tail 16 give (99.5, 19.5)
            // and (99.5, 115.5).
            PointF a = new PointF(PivotalPoint.X, PivotalPoint.Y - PrimeLength);
            PointF b = new PointF(PivotalPoint.X, PivotalPoint.Y + TailLength);
            path.Reset();
            path.AddLine(a, b);

            if (_width > 1f)
            {
                // Only the pen's width matters here: Widen replaces the line with the outline that
                // a pen of that width would cover, giving a closed bar _width units across.
                var pen = new Pen(Color.Transparent, _width);
                path.Widen(pen);
                pen.Dispose();
            }

            // Closes every figure so the outline can be filled as one shape.
            path.CloseAllFigures();
        }

        private void ToPointed()
        {
            GraphicsPath path = BasePath;
            // The outline has the hand's width at the pivot and along the tail, and narrows from
            // the pivot to a point at the tip, straight up from the pivot as in ToRegular.
            float half = _width / 2f;
            PointF p = PivotalPoint;
            path.Reset();
            // The points run tip, right side at the pivot, right tail corner, left tail corner,
            // left side at the pivot. With width 6 and the example pivot, the sides sit at x 102.5
            // and 96.5.
            path.AddPolygon(new PointF[] {
                new PointF(p.X, p.Y - PrimeLength),
                new PointF(p.X + half, p.Y),
                new PointF(p.X + half, p.Y + TailLength),
                new PointF(p.X - half, p.Y + TailLength),
                new PointF(p.X - half, p.Y) });
        }
    }
}
