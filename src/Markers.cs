/*
 * Makes a fixed number of markers, marker i turned i * 360 / count degrees clockwise from 12
 * o'clock, all reaching the rim. The collection passes the clock radius down to its markers and
 * relays each marker's PropertyChanged to the clock. It paints each marker through
 * Clock.PaintElement with its own ElementPainting event, so a handler sees every individual
 * marker.
 */
using System;
using System.ComponentModel;

namespace AnalogClock
{
    /// <summary>
    /// A fixed array of markers spread evenly around the dial, the first at 12 o'clock.
    /// </summary>
    [TypeConverter(typeof(ToStringConverter))]
    public abstract class Markers : IDisposable
    {
        readonly Marker[] _items;
        float _clockRadius;

        internal event PropertyChangedEventHandler PropertyChanged;
        internal event EventHandler<PaintEventArgs> ElementPainting;

        protected Markers(string name, int count, float clockRadius, float relativeRadius, float relativeSize)
        {
            _clockRadius = clockRadius;
            _items = new Marker[count];
            for (int index = 0; index < count; index++)
            {
                // Names run "BigMarker0", "BigMarker1" and so on. For 12 markers the angles are 0,
                // 30, up to 330.
                _items[index] = new Marker(name + index, clockRadius, relativeRadius, index * 360f / count, relativeSize, MarkerStyle.Regular);
                // Without this, a change to a single marker would never reach the clock.
                _items[index].PropertyChanged += OnElementPropertyChanged;
            }
        }

        [Description("Represents an array of clock's markers."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Marker[] Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets or sets the markers' clock radius; the new radius is pushed to every marker.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public float ClockRadius
        {
            get { return _clockRadius; }
            set
            {
                _clockRadius = value;
                foreach (Marker marker in _items)
                {
                    // Each marker rebuilds its path only if the radius differs from its own.
                    marker.ClockRadius = value;
                }
            }
        }

        internal void Paint(System.Windows.Forms.PaintEventArgs e)
        {
            foreach (Marker marker in _items)
            {
                // PaintElement skips hidden markers and raises ElementPainting once for each
                // visible one.
                Clock.PaintElement(marker, e, ElementPainting);
            }
        }

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The marker itself is the sender, so a listener can tell which one changed.
            PropertyChanged?.Invoke(sender, e);
        }

        public void Dispose()
        {
            foreach (Marker marker in _items)
            {
                marker.Dispose();
            }
        }
    }

    /// <summary>
    /// The 12 markers at the hours.
    /// </summary>
    public class BigMarkers : Markers
    {
        /// <summary>
        /// Twelve markers at 30-degree steps, each a tenth of the radius long; that is 20 pixels at
        /// radius 200.
        /// </summary>
        public BigMarkers(float clockRadius) : base("BigMarker", 12, clockRadius, 1f, 0.1f) { }
    }

    /// <summary>
    /// The 60 markers at the minutes.
    /// </summary>
    public class SmallMarkers : Markers
    {
        /// <summary>
        /// Sixty markers at 6-degree steps, each 4% of the radius long; that is 8 pixels at radius
        /// 200.
        /// </summary>
        public SmallMarkers(float clockRadius) : base("SmallMarker", 60, clockRadius, 1f, 0.04f) { }
    }
}
