/*
 * Gives the clock's composite property values a short text in the property grid while keeping them
 * expandable.
 */
using System;
using System.ComponentModel;

namespace AnalogClock
{
    public class ToStringConverter :
        ExpandableObjectConverter
    {
        public ToStringConverter() : base() { }
        /// <summary>
        /// Only string conversion is claimed, so unlike SymbolConverter this converter offers no
        /// InstanceDescriptor.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        { return (destinationType == typeof(string)); }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == null))
            { throw new ArgumentNullException("destinationType"); }
            // Marker and symbol collections show their item count, such as "{12}" for Symbols. A
            // Hand shows its Style in braces, a Center shows its PivotalPoint text, and any other
            // value goes to the base converter.
            if ((destinationType == typeof(string)))
            {
                if ((value is BigMarkers))
                {
                    var bigMarkers = (BigMarkers)value;
                    return "{" + bigMarkers.Items.Length + "}";
                }
                if ((value is SmallMarkers))
                {
                    var smallMarkers = (SmallMarkers)value;
                    return "{" + smallMarkers.Items.Length + "}";
                }
                if ((value is Symbols))
                {
                    var symbols = (Symbols)value;
                    return "{" + symbols.Items.Length + "}";
                }
                if ((value is Hand))
                {
                    var hand = (Hand)value;
                    return "{" + hand.Style.ToString() + "}";
                }
                if ((value is Center))
                {
                    var center = (Center)value;
                    return center.PivotalPoint.ToString();
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
