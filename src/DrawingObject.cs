/*
 * Bundles a hand's drawing mode with the pen width used when stroking, and lets the Windows Forms
 * designer edit and persist that pair. The mode is an enum that picks filling or stroking. The
 * struct compares and hashes by both fields, so setters elsewhere can detect a change with the !=
 * operator. The converter turns a value into display text and into an InstanceDescriptor for
 * generated code. It also exposes the two fields as ordered sub-properties and rebuilds a struct
 * from their edited values through CreateInstance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;

namespace AnalogClock
{

    /// <summary>
    /// Provides methods to draw an element's drawing object (Pen or Brush).
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(DrawingObjectConverter))]
    [DebuggerNonUserCode()]
    public struct DrawingObject
    {
        /// <summary>
        /// Only the DrawObject property setter checks that this holds a defined enum member; both
        /// constructors store whatever they are given.
        /// </summary>
        private DrawObject _drawObject;
        private float _penWidth;

        [Description("Indicates the drawing object (Pen or Brush) for the element."),
        DefaultValue(typeof(DrawObject), "Brush")]
        public DrawObject DrawObject
        {
            get { return _drawObject; }
            set
            {
                if (Enum.IsDefined(typeof(DrawObject), value))
                {
                    if (_drawObject != value)
                    {
                        _drawObject = value;
                    }
                }
                else
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DrawObject));
                }
            }
        }

        [Description("Indicates the drawing pen's width for the element."),
        DefaultValue(1.0f)]
        public float PenWidth
        {
            get { return _penWidth; }
            // Any float is accepted here, including zero, negative values and NaN.
            set
            {
                if (_penWidth != value)
                {
                    _penWidth = value;
                }
            }
        }

        /// <summary>
        /// Supplies a pen width of 1.0, matching PenWidth's DefaultValue attribute.
        /// </summary>
        public DrawingObject(DrawObject drawObject) : this(drawObject, 1.0f)
        {
        }

        /// <summary>
        /// The enum and the width are stored without any checks.
        /// </summary>
        public DrawingObject(DrawObject drawObject, float penWidth)
        {
            _drawObject = drawObject;
            _penWidth = penWidth;
        }

        public override bool Equals(object obj)
        {
            if (obj is DrawingObject)
            {
                DrawingObject other = (DrawingObject)obj;
                // Widths are compared exactly, so 1.0f and 1.0000001f make two different values.
                return (other._drawObject == _drawObject) && (other._penWidth == _penWidth);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // The enum's integer is rotated left by 25 bits and XORed with the width's hash, so
            // equal values hash alike. For a member numbered 1, the left shift gives 33554432 and
            // the right shift gives 0.
            return ((int)_drawObject << 25 | (int)_drawObject >> 7) ^ _penWidth.GetHashCode();
        }

        public static bool operator !=(DrawingObject obj1, DrawingObject obj2)
        {
            // Both operators defer to Equals and so follow the same exact field comparison.
            return !obj1.Equals(obj2);
        }

        public static bool operator ==(DrawingObject obj1, DrawingObject obj2)
        {
            return obj1.Equals(obj2);
        }
    }

    /// <summary>
    /// Provides a type converter to convert a DrawingObject value to and from a string value.
    /// </summary>
    [DebuggerNonUserCode()]
    public class DrawingObjectConverter : TypeConverter
    {
        [DebuggerNonUserCode()]
        public DrawingObjectConverter() : base()
        {
        }


        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Adds InstanceDescriptor to whatever targets the base converter already accepts, such
            // as string.
            if (destinationType != typeof(InstanceDescriptor) && !base.CanConvertTo(context, destinationType))
            {
                return false;
            }
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType is null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // to string
            if (value is DrawingObject)
            {
                if (destinationType == typeof(string))
                {
                    if (culture is null)
                    {
                        culture = System.Globalization.CultureInfo.CurrentCulture;
                    }
                    DrawingObject dObj = (DrawingObject)value;
                    // A culture whose list separator is "," gives ", ", so a non-Brush value of
                    // width 2 prints as its enum name, then ", ", then "2".
                    string separator = culture.TextInfo.ListSeparator + " ";
                    TypeConverter drawObjectConverter = TypeDescriptor.GetConverter(typeof(DrawObject));
                    TypeConverter penWidthConverter = TypeDescriptor.GetConverter(typeof(float));
                    string[] parts = new string[] { drawObjectConverter.ConvertToString(context, culture, dObj.DrawObject), penWidthConverter.ConvertToString(context, culture, dObj.PenWidth) };
                    // Brush mode does not use the width when a hand is painted, so the text shows
                    // only the mode name.
                    if (dObj.DrawObject == DrawObject.Brush)
                    {
                        return parts[0];
                    }
                    return String.Join(separator, parts);

                    // to InstanceDescriptor
                }
                else if (destinationType == typeof(InstanceDescriptor))
                {
                    // Directs code generation to the two-argument constructor so that both fields
                    // are written out. If the lookup fails, control falls through to the base
                    // conversion.
                    System.Reflection.ConstructorInfo ctor = typeof(DrawingObject).GetConstructor(new Type[] { typeof(DrawObject), typeof(float) });
                    if (!(ctor is null))
                    {
                        DrawingObject dObj = (DrawingObject)value;
                        return new InstanceDescriptor(ctor, new object[] { dObj.DrawObject, dObj.PenWidth });
                    }
                }

            }
            // Reached for any other value type or target, and for the InstanceDescriptor case when
            // no constructor is found.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            if (propertyValues is null)
            {
                throw new ArgumentNullException("propertyValues");
            }
            // The keys must match the property names listed by GetProperties; a missing key yields
            // null and is rejected below.
            object drawObjectValue = propertyValues["DrawObject"];
            object penWidthValue = propertyValues["PenWidth"];
            // The boxed values must be exactly the DrawObject enum and a float; a boxed double
            // width, for example, fails the type test and throws.
            if (drawObjectValue is null || penWidthValue is null || !(drawObjectValue is DrawObject) || !(penWidthValue is float))
            {
                throw new ArgumentException("Invalid property value entry.");
            }
            // The constructor does not validate the enum, so the value is stored as given.
            return new DrawingObject((DrawObject)drawObjectValue, (float)penWidthValue);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the property grid rebuild the whole struct through
            // CreateInstance after each sub-property edit.
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Lists the struct's own properties that match the given attributes, ordered with
            // DrawObject first and PenWidth second.
            return TypeDescriptor.GetProperties(typeof(DrawingObject), attributes).Sort(new string[] { "DrawObject", "PenWidth" });
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
