/*
 * xUnit tests that pin the shown time with ShowTime and render the clock with DrawToBitmap. They
 * check chosen pixels whose positions are worked out from the pivot at (r - 0.5, r - 0.5) and from
 * each element's size. Other tests check hand angles, event wiring, radius propagation, disposal
 * and setter validation. Colours are compared as ARGB values, and anti-aliased or text pixels are
 * searched in a small square instead of at a single point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AnalogClock;
using Xunit;

namespace AnalogClock.Tests
{
    public class ClockTests
    {
        // 6:30:30 turns every hand downward, away from the 12 o'clock marker and the face's upper half
        static readonly DateTime HalfPastSix = new DateTime(2026, 12, 13, 6, 30, 30);

        internal static Clock NewClock(int width = 200, int height = 200)
        {
            // The default 200 x 200 gives radius 100 and a pivot of (99.5, 99.5).
            return new Clock { Size = new Size(width, height) };
        }

        static Bitmap Draw(Clock clock)
        {
            var bitmap = new Bitmap(clock.Width, clock.Height);
            // DrawToBitmap renders through the control's own paint path, so OnPaint runs just as
            // it does on screen.
            clock.DrawToBitmap(bitmap, new Rectangle(Point.Empty, clock.Size));
            return bitmap;
        }

        static bool IsPainted(Bitmap bitmap, int x, int y, Color color)
        {
            // ToArgb is compared because Color equality also compares names, and a pixel read back
            // never equals a named colour such as Color.Black.
            return bitmap.GetPixel(x, y).ToArgb() == color.ToArgb();
        }

        static bool IsBackground(Bitmap bitmap, Clock clock, int x, int y)
        {
            return IsPainted(bitmap, x, y, clock.BackColor);
        }

        /// <summary>
        /// Searches a square with sides of 2 * reach + 1 pixels; callers keep it inside the bitmap.
        /// </summary>
        static bool AnyPixel(Bitmap bitmap, int x, int y, int reach, Func<Color, bool> match)
        {
            for (int i = x - reach; i <= x + reach; i++)
            {
                for (int j = y - reach; j <= y + reach; j++)
                {
                    if (match(bitmap.GetPixel(i, j))) { return true; }
                }
            }
            return false;
        }

        static bool IsBlue(Color color)
        {
            // The loose limits also accept anti-aliased text pixels, where blue blends with the
            // background.
            return color.B > 150 && color.R < 100 && color.G < 100;
        }

        static bool Repaints(Clock clock, Action change)
        {
            bool invalidated = false;
            // Invalidate raises Invalidated right away, so the flag is set before change returns.
            InvalidateEventHandler handler = (sender, e) => invalidated = true;
            clock.Invalidated += handler;
            change();
            clock.Invalidated -= handler;
            return invalidated;
        }

        [Fact]
        public void ShowTime_TurnsEachHandToItsPartOfTheTime()
        {
            using (var clock = NewClock())
            {
                var time = new DateTime(2026, 12, 13, 15, 30, 45);
                clock.ShowTime(time);
                // The hour hand sweeps, the minute and second hands step
                Assert.Equal(30 * (3 + 30 / 60.0 + 45 / 3600.0), clock.HourHand.Angle, 3);
                Assert.Equal(180f, clock.MinuteHand.Angle);
                Assert.Equal(270f, clock.SecondHand.Angle);

                clock.HourHand.Motion = HandMotion.Step;
                clock.MinuteHand.Motion = HandMotion.Sweep;
                clock.ShowTime(time);
                // A stepping hour hand shows 3 * 30 = 90, and a sweeping minute hand shows 30.75 *
                // 6 = 184.5.
                Assert.Equal(90f, clock.HourHand.Angle);
                Assert.Equal(184.5f, clock.MinuteHand.Angle);
            }
        }

        [Fact]
        public void Timer_MovesTheHandsToTheCurrentTime()
        {
            using (var clock = NewClock())
            {
                // Showing a time six hours away makes sure the next tick changes the hour value.
                clock.ShowTime(DateTime.Now.AddHours(6));
                double shown = clock.HourHand.Value;
                var stopwatch = Stopwatch.StartNew();
                while (clock.HourHand.Value == shown && stopwatch.ElapsedMilliseconds < 5000)
                {
                    // The timer only ticks while messages are pumped. The 5-second limit stops the
                    // wait if it never does.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                // The hour hand is expected within 0.1 hour of now, which passes whatever the
                // sweep offset.
                Assert.Equal(DateTime.Now.TimeOfDay.TotalHours % 12, clock.HourHand.Value, 1);
            }
        }

        [Fact]
        public void Hand_PaintsItsPointedOutlineAtItsAngle()
        {
            using (var clock = NewClock())
            {
                // At 3:00 the pointed hour hand lies to the right of the pivot (99.5, 99.5), 50 long
                // and 6 wide at its base
                clock.ShowTime(new DateTime(2026, 12, 13, 3, 0, 0));
                using (var bitmap = Draw(clock))
                {
                    Assert.True(IsPainted(bitmap, 110, 100, Color.Black));
                    // Near the tip, the pointed outline is too narrow to reach one pixel below the
                    // axis.
                    Assert.True(IsBackground(bitmap, clock, 143, 101));
                }

                clock.HourHand.DrawObject = new DrawingObject(DrawObject.Pen, 1f);
                using (var bitmap = Draw(clock))
                {
                    // A 1-pixel outline leaves the inside of the hand unpainted.
                    Assert.True(IsBackground(bitmap, clock, 110, 100));
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Symbol_PaintsItsTextAtItsPlace(bool upright)
        {
            using (var clock = NewClock())
            {
                // Changed before the clock is first painted
                clock.Symbols.Items[3].Color = Color.Blue;
                clock.Symbols.Items[3].Upright = upright;
                using (var bitmap = Draw(clock))
                {
                    // The 3 sits at 82% of the radius to the right of the pivot
                    Assert.True(AnyPixel(bitmap, 181, 99, 8, IsBlue));
                }

                clock.Symbols.Items[3].Visible = false;
                using (var bitmap = Draw(clock))
                {
                    // Only item 3 is blue, so hiding it must leave the square with no blue at all.
                    Assert.False(AnyPixel(bitmap, 181, 99, 8, IsBlue));
                }
            }
        }

        [Theory]
        [InlineData(MarkerStyle.Regular, false, false)]
        [InlineData(MarkerStyle.Triangle, true, false)]
        [InlineData(MarkerStyle.Ring, false, true)]
        public void Markers_PaintTheirStyleAroundTheRim(MarkerStyle style, bool wideAtTheRim, bool round)
        {
            using (var clock = NewClock(400, 400))
            {
                // The 12 o'clock marker is 20 long, from the rim at y = -0.5 toward the pivot (199.5, 199.5)
                clock.BorderStyles = BorderStyles.None;
                clock.ShowTime(HalfPastSix);
                clock.BigMarkers.Items[0].Style = style;
                using (var bitmap = Draw(clock))
                {
                    // The small marker of minute 8 crosses this pixel at 48 degrees
                    Assert.False(IsBackground(bitmap, clock, 345, 68));
                    // Every style covers (199, 10): the bar spans x 197 to 202, the ring is
                    // centred at (199.5, 9.5), and the triangle is about 9.5 wide at y = 10.
                    Assert.True(IsPainted(bitmap, 199, 10, Color.Black));
                    // At y = 1 the triangle is about 18.5 wide, from x = 190.3. The ring starts at
                    // x = 194.2 and the bar at 197, so only the triangle covers x = 191.
                    Assert.Equal(wideAtTheRim, IsPainted(bitmap, 191, 1, Color.Black));
                    // At y = 15 the ring spans x 191.2 to 207.8, while the triangle has narrowed
                    // to x 197.3 to 201.8, so only the ring covers x = 193.
                    Assert.Equal(round, IsPainted(bitmap, 193, 15, Color.Black));
                    Assert.Equal(!wideAtTheRim, IsBackground(bitmap, clock, 191, 1));
                    Assert.Equal(!round, IsBackground(bitmap, clock, 193, 15));
                }
            }
        }

        [Theory]
        [InlineData(CenterStyle.Regular, DrawObject.Brush, true, true)]
        [InlineData(CenterStyle.Octagon, DrawObject.Brush, false, true)]
        [InlineData(CenterStyle.Regular, DrawObject.Pen, false, false)]
        public void Center_PaintsItsStyleOverTheHands(CenterStyle style, DrawObject drawObject, bool paintsRoundEdge, bool paintsInside)
        {
            using (var clock = NewClock())
            {
                clock.ShowTime(HalfPastSix);
                clock.Center.RelativeRadius = 0.5f;
                clock.Center.Style = style;
                clock.Center.DrawObject = new DrawingObject(drawObject, 1f);
                using (var bitmap = Draw(clock))
                {
                    // 48 from the pivot at 22.5 degrees lies in the disc, beyond the octagon's edge
                    Assert.Equal(paintsRoundEdge, IsPainted(bitmap, 144, 81, Color.Black));
                    Assert.Equal(!paintsRoundEdge, IsBackground(bitmap, clock, 144, 81));
                    // This pixel lies well inside both shapes; only a pen leaves it unpainted. At
                    // 6:30:30 the hands point down, away from it.
                    Assert.Equal(paintsInside, IsPainted(bitmap, 144, 99, Color.Black));
                }
            }
        }

        [Theory]
        [InlineData(BorderStyles.Round, false, true, false)]
        [InlineData(BorderStyles.FixedSingle, true, false, false)]
        [InlineData(BorderStyles.RoundFrame, false, true, true)]
        [InlineData(BorderStyles.RoundFixedSingle, true, true, false)]
        public void Border_DrawsItsStyles(BorderStyles styles, bool rectangle, bool circle, bool frame)
        {
            using (var clock = NewClock(300, 200))
            {
                clock.BorderStyles = styles;
                using (var bitmap = Draw(clock))
                {
                    // With a 300 x 200 control the rectangle runs the full width, while the face
                    // fills only the left 200 pixels.
                    Assert.Equal(rectangle, IsPainted(bitmap, 299, 150, clock.ForeColor));
                    // Where the face's rim, 99.5 from the pivot, crosses 45 degrees
                    Assert.Equal(circle, AnyPixel(bitmap, 170, 29, 1, color => color.ToArgb() != clock.BackColor.ToArgb()));
                    // The frame is 10 wide inside the rim
                    Assert.Equal(frame, IsPainted(bitmap, 166, 33, clock.ForeColor));
                }
            }
        }

        [Fact]
        public void ElementPainting_HandsEveryElementTheBrushToPaintWith()
        {
            using (var clock = NewClock())
            {
                var senders = new List<object>();
                // Lime shows where the handler's brush, not an element's own colour, was used.
                clock.ElementPainting += (sender, e) => { senders.Add(sender); e.Brush = Brushes.Lime; };
                clock.ShowTime(new DateTime(2026, 12, 13, 3, 0, 0));
                using (var bitmap = Draw(clock))
                {
                    Assert.True(IsPainted(bitmap, 110, 100, Color.Lime));
                    // The pivot pixel is under the center, which is painted last.
                    Assert.True(IsPainted(bitmap, 99, 99, Color.Lime));
                    Assert.True(AnyPixel(bitmap, 181, 99, 8, color => color.ToArgb() == Color.Lime.ToArgb()));
                }
                // The first set is the expected superset, so each listed element must have been a
                // sender at least once.
                Assert.Subset(new HashSet<object>(senders), new HashSet<object> { clock.HourHand, clock.MinuteHand, clock.SecondHand, clock.Center, clock.Symbols.Items[3], clock.BigMarkers.Items[0], clock.SmallMarkers.Items[59] });
            }
        }

        [Fact]
        public void Resize_GivesEveryElementHalfTheSmallerSide()
        {
            using (var clock = NewClock())
            {
                clock.ShowTime(new DateTime(2026, 12, 13, 3, 0, 0));
                // The smaller side is 200, so the radius is 100.
                clock.Size = new Size(300, 200);
                var pivot = new PointF(99.5f, 99.5f);
                Assert.Equal(pivot, clock.HourHand.PivotalPoint);
                Assert.Equal(pivot, clock.MinuteHand.PivotalPoint);
                Assert.Equal(pivot, clock.SecondHand.PivotalPoint);
                Assert.Equal(pivot, clock.Symbols.Items[0].PivotalPoint);
                Assert.Equal(pivot, clock.BigMarkers.Items[0].PivotalPoint);
                Assert.Equal(pivot, clock.SmallMarkers.Items[59].PivotalPoint);
                Assert.Equal(pivot, clock.Center.PivotalPoint);
                // The hour hand's outline is rebuilt: half the radius long, to 3 o'clock
                Assert.Equal(149.5f, clock.HourHand.Path.GetBounds().Right, 3);

                clock.Size = Size.Empty;
                // An empty size gives radius 0, which every setter accepts.
                Assert.Equal(new PointF(-0.5f, -0.5f), clock.Center.PivotalPoint);
            }
        }

        [Fact]
        public void ElementChanges_RepaintTheClock()
        {
            using (var clock = NewClock())
            {
                // Reading Handle creates the window first, so Invalidate has a window to act on.
                var handle = clock.Handle;
                Draw(clock).Dispose();
                Assert.True(Repaints(clock, () => clock.SecondHand.Color = Color.Blue));
                Assert.True(Repaints(clock, () => clock.Symbols.Items[5].Color = Color.Blue));
                Assert.True(Repaints(clock, () => clock.BigMarkers.Items[1].Style = MarkerStyle.Ring));
                Assert.True(Repaints(clock, () => clock.SmallMarkers.Items[2].Visible = false));
                Assert.True(Repaints(clock, () => clock.Center.Style = CenterStyle.Octagon));

                // A hand put in the clock's place is sized and followed, the old one no longer
                var old = clock.HourHand;
                // The new hand starts with radius 0; after assignment its pivot of (99.5, 99.5)
                // proves that Wire sized it.
                var hand = new Hand("HourHand", 0f, 0.5f, Color.Green, true, new DrawingObject(DrawObject.Brush), SmoothMode.AntiAlias, 6f, 0.2f, 30, HandStyle.Pointed, HandMotion.Step);
                clock.HourHand = hand;
                Assert.Equal(new PointF(99.5f, 99.5f), hand.PivotalPoint);
                Assert.True(Repaints(clock, () => hand.Color = Color.Blue));
                // The old hand no longer repaints the clock, because the first Wire in the setter
                // detached the clock from it.
                Assert.False(Repaints(clock, () => old.Color = Color.Blue));
            }
        }

        [Fact]
        public void Dispose_DisposesTheElements()
        {
            var clock = NewClock();
            clock.Dispose();
            // Each path is disposed, so reading PointCount throws ArgumentException.
            Assert.Throws<ArgumentException>(() => clock.HourHand.Path.PointCount);
            Assert.Throws<ArgumentException>(() => clock.BigMarkers.Items[0].BasePath.PointCount);
            Assert.Throws<ArgumentException>(() => clock.Center.BasePath.PointCount);
        }

        [Fact]
        public void Setters_RefuseWhatTheClockCannotShow()
        {
            using (var clock = NewClock())
            {
                // Zero and 1001 fall just outside the range 1 to 1000.
                Assert.Throws<ArgumentOutOfRangeException>(() => clock.UpdateFrequency = 0);
                Assert.Throws<ArgumentOutOfRangeException>(() => clock.UpdateFrequency = 1001);
                Assert.Throws<ArgumentNullException>(() => clock.Symbols = null);
                Assert.Throws<ArgumentOutOfRangeException>(() => clock.Center.RelativeRadius = 1.5f);
                // The value 7 is expected to be undefined in MarkerStyle, so the setter throws
                // before storing it.
                Assert.Throws<System.ComponentModel.InvalidEnumArgumentException>(() => clock.BigMarkers.Items[0].Style = (MarkerStyle)7);
                // A refused value leaves the clock whole
                Draw(clock).Dispose();
            }
        }
    }
}
