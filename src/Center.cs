/*
 * Builds the cap's outline around the pivotal point: a circle, or an eight-cornered polygon when
 * Style is Octagon, with a radius of ClockRadius times RelativeRadius. The path is rebuilt when
 * the center is constructed and whenever Style changes, and through Element when the clock radius
 * or relative radius changes. Only the Style change raises PropertyChanged here, which the clock
 * turns into a repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnalogClock
{
    /// <summary>
    /// The cap painted over the hands on the pivotal point: a disc or an octagon whose radius is
    /// RelativeRadius of the clock's radius.
    /// </summary>
    [TypeConverter(typeof(ToStringConverter))]
    public class Center : Element
    {
        private CenterStyle _style;

        /// <summary>
        /// By default the cap is 5% of the clock radius, filled in black; at a radius of 100 it is
        /// 5 pixels.
        /// </summary>
        public Center(float clockRadius) : base("Center", clockRadius, 0.05f, Color.Black, new DrawingObject(AnalogClock.DrawObject.Brush))
        {
            // Element's constructor leaves the path empty, so without this call nothing is painted
            // until the radius or style changes.
            UpdateBasePath();
        }

        [Description("Indicates the center's style."), DefaultValue(typeof(CenterStyle), "Regular")]
        public CenterStyle Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    // An undefined value throws before _style changes, so the shape stays as it
                    // was.
                    if (!Enum.IsDefined(typeof(CenterStyle), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(CenterStyle));
                    }

                    _style = value;
                    // The path is rebuilt before the event, so the repaint that the clock queues
                    // sees the new shape.
                    UpdateBasePath();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Style)));
                }
            }
        }

        public override void UpdateBasePath()
        {
            GraphicsPath path = BasePath;
            float radius = ClockRadius * RelativeRadius;
            PointF p = PivotalPoint;
            // BasePath is one reused object, so the old figure must be cleared or the shapes would
            // pile up.
            path.Reset();
            if (_style == CenterStyle.Octagon)
            {
                var points = new PointF[8];
                // Corners sit every 45 degrees from 3 o'clock. With pivot (99.5, 99.5) and radius
                // 5, corner 0 is (104.5, 99.5) and corner 2 is (99.5, 94.5).
                for (int index = 0; index < 8; index++)
                {
                    points[index] = Clock.GetPoint(p, index * Math.PI / 4, radius);
                }
                path.AddPolygon(points);
            }
            else
            {
                // The bounding square has side 2r and is centred on the pivot.
                path.AddEllipse(p.X - radius, p.Y - radius, 2f * radius, 2f * radius);
            }
        }
    }
}
