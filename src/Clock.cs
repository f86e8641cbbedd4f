/*
 * A Windows Forms control that owns the three hands, the symbols, two marker sets and the center.
 * It sizes them all from half the smaller client side and moves the hands on a timer. It paints
 * the border first, then the small markers, big markers, symbols, hands and finally the center, so
 * each layer covers the ones before it. Wire hooks every element's PropertyChanged to Invalidate,
 * so a change to any element repaints the clock. Replacing an element through its property unhooks
 * the old one, then hooks and sizes the new one. ElementPainting is passed straight to
 * PaintElement for the hands and center, and is relayed from the events of the marker and symbol
 * collections.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AnalogClock
{
    /// <summary>
    /// The analog clock control. It holds the hands, symbols, markers and center, sizes them to
    /// the control, moves the hands to the current time and paints them.
    /// </summary>
    public class Clock : UserControl
    {
        #region "Declarations"
        /// <summary>
        /// Each element is replaced only through its property setter, which keeps the event wiring
        /// and the radius in step with the field.
        /// </summary>
        private Hand _hourHand;
        private Hand _minuteHand;
        private Hand _secondHand;
        private Symbols _symbols;
        private BigMarkers _bigMarkers;
        private SmallMarkers _smallMarkers;
        private Center _center;
        /// <summary>
        /// Matches the DefaultValue on BorderStyles, so the designer does not serialize the
        /// default.
        /// </summary>
        private BorderStyles _borderStyles = BorderStyles.Round;
        // How many times a second the hands are moved to the current time
        private int _updateFrequency = 10;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so ShowTime runs on the same thread
        /// that paints.
        /// </summary>
        private readonly Timer _timer = new Timer();
        #endregion

        /// <summary>
        /// Raised before each element paints, with the element as sender, so that a handler can
        /// hand it the Brush to paint with.
        /// </summary>
        public event EventHandler<PaintEventArgs> ElementPainting;

        public Clock()
        {
            // Double buffering and painting only in WM_PAINT keep the frequent hand repaints from
            // flickering. ResizeRedraw repaints the whole face when the size changes.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            // This is the client size at construction; OnResize later pushes the real radius to
            // every element.
            float radius = ClockRadius;
            var brush = new DrawingObject(AnalogClock.DrawObject.Brush);
            // By default the hour hand sweeps, while the minute and second hands step.
            _hourHand = new Hand("HourHand", radius, 0.5f, Color.Black, true, brush, SmoothMode.AntiAlias, 6f, 0.2f, 30, HandStyle.Pointed, HandMotion.Sweep);
            _minuteHand = new Hand("MinuteHand", radius, 0.75f, Color.Black, true, brush, SmoothMode.AntiAlias, 4f, 0.2f, 6, HandStyle.Pointed, HandMotion.Step);
            _secondHand = new Hand("SecondHand", radius, 0.85f, Color.Red, true, brush, SmoothMode.AntiAlias, 1f, 0.2f, 6, HandStyle.Regular, HandMotion.Step);
            _symbols = new Symbols(radius, 0.82f, Point.Empty);
            _bigMarkers = new BigMarkers(radius);
            _smallMarkers = new SmallMarkers(radius);
            _center = new Center(radius);
            // Wire(true) also calls UpdateClockRadius, so the elements are sized before the first
            // ShowTime.
            Wire(true);
            // The hands show the current time at once, instead of after the first tick.
            ShowTime(DateTime.Now);
            // Integer division: the default of 10 updates a second gives 100 ms.
            _timer.Interval = 1000 / _updateFrequency;
            _timer.Tick += (sender, e) => ShowTime(DateTime.Now);
            _timer.Start();
        }

        #region "Properties"
        [Category("Appearance"), Description("Indicates the clock's hour hand."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Hand HourHand
        {
            get { return _hourHand; }
            // The first Wire detaches the clock from the element being replaced; the second
            // attaches it to the new one and sizes it. The test at the end shows that the old hand
            // no longer repaints the clock.
            set { Wire(false); _hourHand = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the clock's minute hand."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Hand MinuteHand
        {
            get { return _minuteHand; }
            set { Wire(false); _minuteHand = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the clock's second hand."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Hand SecondHand
        {
            get { return _secondHand; }
            set { Wire(false); _secondHand = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the clock's symbols."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Symbols Symbols
        {
            get { return _symbols; }
            set { Wire(false); _symbols = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the markers at the hours."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BigMarkers BigMarkers
        {
            get { return _bigMarkers; }
            set { Wire(false); _bigMarkers = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the markers at the minutes."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SmallMarkers SmallMarkers
        {
            get { return _smallMarkers; }
            set { Wire(false); _smallMarkers = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the clock's center."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Center Center
        {
            get { return _center; }
            set { Wire(false); _center = value ?? throw new ArgumentNullException("value"); Wire(true); }
        }

        [Category("Appearance"), Description("Indicates the clock's border styles."), DefaultValue(typeof(BorderStyles), "Round")]
        public BorderStyles BorderStyles
        {
            get { return _borderStyles; }
            set
            {
                if (_borderStyles != value)
                {
                    _borderStyles = value;
                    Invalidate();
                }
            }
        }

        [Category("Behavior"), Description("Indicates how many times a second the clock moves its hands, and so how smoothly a 'Sweep' hand moves."), DefaultValue(10)]
        public int UpdateFrequency
        {
            get { return _updateFrequency; }
            set
            {
                // The range keeps 1000 / value at 1 or more, which the timer's Interval needs.
                if (value < 1 || value > 1000)
                {
                    throw new ArgumentOutOfRangeException("value", value, "The value should be in the range 1 to 1000.");
                }

                _updateFrequency = value;
                // The quotient is truncated: 3 updates give 333 ms, and 1000 updates give 1 ms.
                _timer.Interval = 1000 / value;
            }
        }

        // Half the smaller side of the control
        private float ClockRadius
        {
            // A 300 x 200 client area gives 100. The face then sits in the top-left 200-pixel
            // square, because every element's pivot is (r - 0.5, r - 0.5).
            get { return Math.Min(ClientSize.Width, ClientSize.Height) / 2f; }
        }
        #endregion

        /// <summary>
        /// Gets the point at the distance from the center, at the angle in radians counted
        /// counter-clockwise from 3 o'clock.
        /// </summary>
        internal static PointF GetPoint(PointF center, double angle, float distance)
        {
            // Y is subtracted because screen y grows downward. With center (99.5, 99.5), angle
            // pi/2 and distance 5, the point is (99.5, 94.5), straight up.
            return new PointF(center.X + (float)(distance * Math.Cos(angle)), center.Y - (float)(distance * Math.Sin(angle)));
        }

        /// <summary>
        /// Raises the painting handler for a visible element, so that it can hand the element a
        /// brush, then paints the element.
        /// </summary>
        internal static void PaintElement(IElement element, System.Windows.Forms.PaintEventArgs e, EventHandler<PaintEventArgs> painting)
        {
            // A hidden element is neither painted nor shown to the handler.
            if (element.Visible)
            {
                // Each element gets fresh args, so a Brush set by a handler for one element is not
                // carried over to the next. All of them share the control's Graphics.
                using (var args = new PaintEventArgs(e.Graphics, e.ClipRectangle))
                {
                    // The handler runs before Paint, so a Brush it sets is the one the element
                    // paints with.
                    painting?.Invoke(element, args);
                    element.Paint(args);
                }
            }
        }

        /// <summary>
        /// Moves the hands to the time: the hour hand in hours on a 12-hour dial, the minute and
        /// second hands in minutes and seconds; a Step hand in whole steps.
        /// </summary>
        internal void ShowTime(DateTime time)
        {
            TimeSpan t = time.TimeOfDay;
            // For 15:30:45 the hour hand gets 3.5125 if it sweeps and 3 if it steps.
            MoveHand(_hourHand, t.TotalHours % 12, time.Hour % 12);
            // The same time gives the minute hand 30.75 or 30. The second hand gets 45.75 or 45
            // when the time carries milliseconds, and exactly 45 here.
            MoveHand(_minuteHand, t.TotalMinutes % 60, time.Minute);
            MoveHand(_secondHand, t.TotalSeconds % 60, time.Second);
        }

        private static void MoveHand(Hand hand, double exact, int whole)
        {
            // A Step hand gets the whole number, so it jumps between positions instead of gliding
            // between ticks.
            hand.Value = hand.Motion == HandMotion.Sweep ? exact : whole;
        }

        // Subscribes the clock to its elements' changes and paintings, or unsubscribes it;
        // subscribing also sizes the elements to the clock and repaints it.
        private void Wire(bool on)
        {
            // Removing a handler that is not attached does nothing, so removing first keeps a
            // repeated Wire(true) from subscribing twice.
            foreach (IElement element in new IElement[] { _hourHand, _minuteHand, _secondHand, _center })
            {
                element.PropertyChanged -= Element_PropertyChanged;
                if (on) { element.PropertyChanged += Element_PropertyChanged; }
            }
            // The collections also relay ElementPainting, because they paint their own items. The
            // hands and center get the event in OnPaint instead.
            _symbols.PropertyChanged -= Element_PropertyChanged;
            _symbols.ElementPainting -= Element_Painting;
            _bigMarkers.PropertyChanged -= Element_PropertyChanged;
            _bigMarkers.ElementPainting -= Element_Painting;
            _smallMarkers.PropertyChanged -= Element_PropertyChanged;
            _smallMarkers.ElementPainting -= Element_Painting;
            if (on)
            {
                _symbols.PropertyChanged += Element_PropertyChanged;
                _symbols.ElementPainting += Element_Painting;
                _bigMarkers.PropertyChanged += Element_PropertyChanged;
                _bigMarkers.ElementPainting += Element_Painting;
                _smallMarkers.PropertyChanged += Element_PropertyChanged;
                _smallMarkers.ElementPainting += Element_Painting;
                // Only the attaching pass resizes, so a newly set element takes the current radius
                // at once.
                UpdateClockRadius();
            }
        }

        private void UpdateClockRadius()
        {
            // An Element rebuilds its path only when its radius actually changes.
            float radius = ClockRadius;
            _hourHand.ClockRadius = radius;
            _minuteHand.ClockRadius = radius;
            _secondHand.ClockRadius = radius;
            _symbols.ClockRadius = radius;
            _bigMarkers.ClockRadius = radius;
            _smallMarkers.ClockRadius = radius;
            _center.ClockRadius = radius;
            // Invalidate is needed because an Element's ClockRadius setter raises no
            // PropertyChanged.
            Invalidate();
        }

        private void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

        private void Element_Painting(object sender, PaintEventArgs e)
        {
            // The sender passed on is the single marker or symbol, not its collection.
            ElementPainting?.Invoke(sender, e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // This runs after base.OnResize, when ClientSize already holds the new size.
            UpdateClockRadius();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // base.OnPaint raises the Paint event before any clock drawing.
            base.OnPaint(e);
            PaintBorder(e.Graphics);
            _smallMarkers.Paint(e);
            _bigMarkers.Paint(e);
            _symbols.Paint(e);
            PaintElement(_hourHand, e, ElementPainting);
            PaintElement(_minuteHand, e, ElementPainting);
            PaintElement(_secondHand, e, ElementPainting);
            PaintElement(_center, e, ElementPainting);
        }

        // Round draws a circle around the face, FixedSingle a rectangle around the control and
        // RoundFrame a wide ring around the face, in the fore color.
        private void PaintBorder(Graphics graphics)
        {
            // Taking 1 off keeps the 1-pixel stroke inside the control. A radius of 100 gives an
            // ellipse from 0 to 199, the last pixel column.
            float diameter = 2f * ClockRadius - 1f;
            using (var pen = new Pen(ForeColor))
            {
                // The styles are flags, so one value can draw several borders; RoundFixedSingle
                // draws both the rectangle and the circle.
                if (_borderStyles.HasFlag(BorderStyles.FixedSingle))
                {
                    graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
                // The rectangle is drawn in the Graphics' incoming mode, and both circles are
                // anti-aliased. Each element sets and restores its own mode afterwards.
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (_borderStyles.HasFlag(BorderStyles.Round))
                {
                    graphics.DrawEllipse(pen, 0f, 0f, diameter, diameter);
                }
                if (_borderStyles.HasFlag(BorderStyles.RoundFrame))
                {
                    // At radius 100 the frame is 10 wide. Insetting the ellipse by half the width
                    // puts the outer edge of the stroke on the Round circle: an ellipse from 5
                    // with size 189 is stroked from 0 to 199.
                    pen.Width = ClockRadius / 10f;
                    graphics.DrawEllipse(pen, pen.Width / 2f, pen.Width / 2f, diameter - pen.Width, diameter - pen.Width);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is disposed first, so no tick moves a hand whose path is already
                // disposed.
                _timer.Dispose();
                _hourHand.Dispose();
                _minuteHand.Dispose();
                _secondHand.Dispose();
                _symbols.Dispose();
                _bigMarkers.Dispose();
                _smallMarkers.Dispose();
                _center.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
