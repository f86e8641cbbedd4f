using System;
using System.ComponentModel;
using System.Globalization;

namespace AnalogClock
{
    /// <summary>
    /// Shows a relative value from 0 to 1 as a percentage, for example 0.82 as "82%", and reads
    /// such text back; the percent sign may be left out.
    /// </summary>
    public class PercentageConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                return float.Parse(text.Trim().TrimEnd('%'), NumberStyles.Float, culture) / 100f;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is float)
            {
                return ((float)value * 100f).ToString("0.##", culture) + "%";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
