/*
 * Holds an element's appearance and its outline path in clock coordinates. Subclasses rebuild the
 * path in UpdateBasePath from ClockRadius, RelativeRadius and PivotalPoint. The public setters
 * skip unchanged values, reject bad ones before storing them, and raise PropertyChanged, which the
 * clock turns into a repaint. ClockRadius is set by the clock, and it only rebuilds the path
 * without raising an event. Paint fills or strokes the path, preferring a brush supplied by an
 * ElementPainting handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnalogClock
{
    /// <summary>
    /// The part that a marker and the center share: an element drawn as one path, built by
    /// UpdateBasePath around the clock's pivotal point.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class Element : IElement
    {
        /// <summary>
        /// The clock subscribes through Wire; a Markers collection subscribes to each of its
        /// markers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region "Declarations"
        private Color _color;
        private bool _visible = true;
        // relative radius, 1 has the same impact as Clock's radius
        private float _relativeRadius;
        /// <summary>
        /// Its DrawObject chooses between filling and stroking, and PenWidth sets the stroke width.
        /// </summary>
        private DrawingObject _drawObject;
        private SmoothMode _smoothMode = SmoothMode.AntiAlias;
        private float _clockRadius;
        private readonly string _name;
        // The element's outline in the clock's coordinates
        private readonly GraphicsPath _basePath = new GraphicsPath();
        #endregion

        /// <summary>
        /// The path is not built here, because running UpdateBasePath in the base constructor would
        /// see the subclass's fields before they are assigned. Each subclass calls it at the end of
        /// its own constructor.
        /// </summary>
        protected Element(string name, float clockRadius, float relativeRadius, Color col, DrawingObject drawObject)
        {
            _name = name;
            _clockRadius = clockRadius;
            _relativeRadius = relativeRadius;
            _color = col;
            _drawObject = drawObject;
        }

        #region "Properties"
        [Browsable(false)]
        public GraphicsPath BasePath
        {
            // This returns the live path, so changing it changes what is painted.
            get { return _basePath; }
        }

        internal float ClockRadius
        {
            get { return _clockRadius; }
            set
            {
                // Zero is accepted: an empty control gives radius 0 and a pivot at (-0.5, -0.5).
                if (value < 0f)
                {
                    throw new ArgumentOutOfRangeException("value", value, "The ClockRadius must be a positive number.");
                }

                // No event is raised; the clock calls Invalidate itself after pushing the radius
                // to every element.
                if (_clockRadius != value)
                {
                    _clockRadius = value;
                    UpdateBasePath();
                }
            }
        }

        [Category("Appearance"), Description("Indicates the element's color.")]
        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
                }
            }
        }

        [Category("Appearance"), Description("Indicates the drawing object for the element.")]
        public DrawingObject DrawObject
        {
            get { return _drawObject; }
            set
            {
                if (_drawObject != value)
                {
                    _drawObject = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(DrawObject)));
                }
            }
        }

        [Description("Indicates the element's relative radius that is directly proportional to the clock's radius."), TypeConverter(typeof(PercentageConverter))]
        public float RelativeRadius
        {
            get { return _relativeRadius; }
            set
            {
                if (_relativeRadius != value)
                {
                    // At radius 100, a value of 0.5 makes the center 50 pixels. The path is
                    // rebuilt before the event, so the repaint uses the new size.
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

        [Description("Indicates the smoothing mode for the element."), DefaultValue(typeof(SmoothMode), "AntiAlias")]
        public SmoothMode SmoothMode
        {
            get { return _smoothMode; }
            set
            {
                if (_smoothMode != value)
                {
                    // Paint converts this value to SmoothingMode by its number, so only defined
                    // members get through.
                    if (!Enum.IsDefined(typeof(SmoothMode), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(SmoothMode));
                    }

                    _smoothMode = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SmoothMode)));
                }
            }
        }

        [Description("Indicates whether the element is visible."), DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set
            {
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
            // The half-pixel offset puts the pivot in the middle of the face's square. A radius of
            // 100 gives (99.5, 99.5), halfway across pixels 0 to 199.
            get { return new PointF(_clockRadius - 0.5f, _clockRadius - 0.5f); }
        }

        [Browsable(false)]
        public virtual float Angle
        {
            // The base angle is 0, and Marker overrides it.
            get { return 0f; }
        }

        [Browsable(false)]
        public string Name
        {
            get { return _name; }
        }
        #endregion

        public abstract void UpdateBasePath();

        /// <summary>
        /// Paints the base path as Hand.Paint does: a Brush fills it, a Pen outlines it with the
        /// pen width, in the brush of the event args when a handler set one, else in Color.
        /// </summary>
        public void Paint(PaintEventArgs e)
        {
            if (_visible)
            {
                // The mode is restored at the end, so it does not leak into the element painted
                // next.
                var previousMode = e.Graphics.SmoothingMode;
                e.Graphics.SmoothingMode = (SmoothingMode)_smoothMode;
                if (_drawObject.DrawObject == AnalogClock.DrawObject.Brush)
                {
                    using (var brush = new SolidBrush(_color))
                    {
                        // The local brush is always created and disposed. A brush from a handler
                        // is used but never disposed here.
                        e.Graphics.FillPath(e.Brush ?? brush, _basePath);
                    }
                }
                else
                {
                    // The stroke uses the pen width in either case; only its colour source
                    // changes.
                    using (var pen = e.Brush == null ? new Pen(_color, _drawObject.PenWidth) : new Pen(e.Brush, _drawObject.PenWidth))
                    {
                        e.Graphics.DrawPath(pen, _basePath);
                    }
                }
                e.Graphics.SmoothingMode = previousMode;
            }
        }

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        public void Dispose()
        {
            // After this the path is unusable; the tests expect ArgumentException from PointCount.
            _basePath.Dispose();
        }
    }
}
