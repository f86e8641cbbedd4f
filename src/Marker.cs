using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnalogClock
{
    /// <summary>
    /// A marker on the dial: a short bar, a small circle or a small triangle, built at 12 o'clock
    /// and turned to its angle about the pivotal point.
    /// </summary>
    public class Marker : Element
    {
        // The angle in degrees, clockwise from 12 o'clock
        private readonly float _angle;
        // The marker's length, relative to the clock's radius
        private readonly float _relativeSize;
        private MarkerStyle _style;

        public Marker(string name, float clockRadius, float relativeRadius, float angle, float relativeSize, MarkerStyle style)
            : base(name, clockRadius, relativeRadius, Color.Black, new DrawingObject(AnalogClock.DrawObject.Brush))
        {
            _angle = angle;
            _relativeSize = relativeSize;
            _style = style;
            UpdateBasePath();
        }

        [Browsable(false)]
        public override float Angle
        {
            get { return _angle; }
        }

        [Description("Indicates the marker's style."), DefaultValue(typeof(MarkerStyle), "Regular")]
        public MarkerStyle Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    if (!Enum.IsDefined(typeof(MarkerStyle), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(MarkerStyle));
                    }

                    _style = value;
                    UpdateBasePath();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Style)));
                }
            }
        }

        public override void UpdateBasePath()
        {
            GraphicsPath path = BasePath;
            float size = ClockRadius * _relativeSize;
            // The outer end of the marker lies at RelativeRadius straight above the pivot
            float top = PivotalPoint.Y - ClockRadius * RelativeRadius;
            float x = PivotalPoint.X;
            path.Reset();
            switch (_style)
            {
                case MarkerStyle.Ring:
                    path.AddEllipse(x - size / 2f, top, size, size);
                    break;
                case MarkerStyle.Triangle:
                    path.AddPolygon(new PointF[] { new PointF(x - size / 2f, top), new PointF(x + size / 2f, top), new PointF(x, top + size) });
                    break;
                default:
                    path.AddRectangle(new RectangleF(x - size / 8f, top, size / 4f, size));
                    break;
            }
            using (var matrix = new Matrix())
            {
                matrix.RotateAt(_angle, PivotalPoint);
                path.Transform(matrix);
            }
        }
    }
}
