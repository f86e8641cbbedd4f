/*
 * Tests that the clock's type converters and its symbol collection editor show values as text for
 * the property grid, and read them back or rebuild them. Each clock comes from ClockTests.NewClock
 * and is disposed at the end of its test.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using AnalogClock;
using Xunit;

namespace AnalogClock.Tests
{
    // What the property grid shows of the clock's parts, and reads back
    public class ConverterTests
    {
        /// <summary>
        /// Subclass that exposes the editor's protected CreateInstance and CanRemoveInstance so the
        /// tests can call them directly.
        /// </summary>
        class SymbolEditor : SymbolArrayEditor
        {
            public object Add() { return CreateInstance(typeof(Symbol)); }
            public bool Remove(object value) { return CanRemoveInstance(value); }
        }

        [Fact]
        public void DrawingObjectConverter_ShowsAndRebuildsTheDrawingObject()
        {
            var converter = TypeDescriptor.GetConverter(typeof(DrawingObject));
            var pen = new DrawingObject(DrawObject.Pen, 2f);
            Assert.Equal("Pen, 2", converter.ConvertToString(null, CultureInfo.InvariantCulture, pen));
            // For a brush, only the kind is shown and the width is left out, even though it is 2
            // here.
            Assert.Equal("Brush", converter.ConvertToString(null, CultureInfo.InvariantCulture, new DrawingObject(DrawObject.Brush, 2f)));
            Assert.Equal(pen, ((InstanceDescriptor)converter.ConvertTo(pen, typeof(InstanceDescriptor))).Invoke());
            Assert.Equal(pen, converter.CreateInstance(new Hashtable { { "DrawObject", DrawObject.Pen }, { "PenWidth", 2f } }));
            // The dictionary value must already be a float; a double 2.0 is not converted and
            // raises ArgumentException.
            Assert.Throws<ArgumentException>(() => converter.CreateInstance(new Hashtable { { "DrawObject", DrawObject.Pen }, { "PenWidth", 2.0 } }));
        }

        [Fact]
        public void SymbolConverter_ShowsAndRebuildsTheSymbol()
        {
            using (var clock = ClockTests.NewClock())
            {
                var symbol = clock.Symbols.Items[3];
                var converter = TypeDescriptor.GetConverter(symbol);
                // The text is the type name followed by the symbol's index in braces, here 3.
                Assert.Equal("Symbol: {3}", converter.ConvertToString(symbol));
                // Rebuilding through the InstanceDescriptor must carry over text, angle and index
                // unchanged.
                var copy = (Symbol)((InstanceDescriptor)converter.ConvertTo(symbol, typeof(InstanceDescriptor))).Invoke();
                Assert.Equal(symbol.Text, copy.Text);
                Assert.Equal(symbol.Angle, copy.Angle);
                Assert.Equal(symbol.Index, copy.Index);
            }
        }

        [Fact]
        public void ToStringConverter_SummarizesTheClocksParts()
        {
            using (var clock = ClockTests.NewClock())
            {
                Func<object, string> show = value => TypeDescriptor.GetConverter(value).ConvertToString(value);
                // Collections are shown as their item count in braces: 12 big markers and 60 small
                // ones.
                Assert.Equal("{12}", show(clock.BigMarkers));
                Assert.Equal("{60}", show(clock.SmallMarkers));
                Assert.Equal("{12}", show(clock.Symbols));
                Assert.Equal("{Pointed}", show(clock.HourHand));
                // The center is shown as the ToString of its pivotal point.
                Assert.Equal(clock.Center.PivotalPoint.ToString(), show(clock.Center));
            }
        }

        [Fact]
        public void PercentageConverter_ShowsAndReadsPercentages()
        {
            using (var clock = ClockTests.NewClock())
            {
                var converter = TypeDescriptor.GetProperties(clock.HourHand)["RelativeRadius"].Converter;
                Assert.IsType<PercentageConverter>(converter);
                // The fraction is multiplied by 100 and given a percent sign, so 0.82 becomes
                // "82%".
                Assert.Equal("82%", converter.ConvertToString(null, CultureInfo.InvariantCulture, 0.82f));
                Assert.Equal(0.5f, converter.ConvertFromString(null, CultureInfo.InvariantCulture, " 50% "));
                // The percent sign and surrounding spaces are optional, and the number is divided
                // by 100, so "12.5" becomes 0.125.
                Assert.Equal(0.125f, converter.ConvertFromString(null, CultureInfo.InvariantCulture, "12.5"));
                Assert.Throws<FormatException>(() => converter.ConvertFromString(null, CultureInfo.InvariantCulture, "half"));
            }
        }

        [Fact]
        public void SymbolArrayEditor_RefusesToAddOrRemove()
        {
            var editor = new SymbolEditor();
            // Both adding and removing are refused, so the number of symbols cannot be changed in
            // the editor.
            Assert.Throws<InvalidOperationException>(() => editor.Add());
            Assert.False(editor.Remove(new Symbol(100f, 0.82f, 90f, 0, System.Drawing.Point.Empty)));
        }
    }
}
