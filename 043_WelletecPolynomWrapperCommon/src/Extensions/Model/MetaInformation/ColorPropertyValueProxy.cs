/*
 * Wraps a System.Drawing.Color as a property value. Ordering, equality and byte conversion go
 * through ColorValueTools via IColorValue. Pattern matching in Suited compares the four channels
 * itself, so that an option flag can drop each channel from the test. Instance members forward to
 * static forms that take the value explicitly.
 */
using System;
using System.Drawing;

using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Color;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class ColorPropertyValueProxy : PropertyValueProxy, IColorValue
    {
        /// <summary>
        /// Defaults to black when no color is given.
        /// </summary>
        public ColorPropertyValueProxy(ICommonModelRegistry commonModelRegistry)
            : this(Color.Black, commonModelRegistry)
        {
            
        }

        public ColorPropertyValueProxy(Color color, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null)
            : base(PropertyDefinitionType.Color, commonModelRegistry, hash)
        {
            Color = color;
        }

        public Color Color { get; }

        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var colorOtherValue = (IColorValue)otherValue;
            // True only for a null otherValue, which sorts below this value; a non-null value of
            // another type fails at the cast.
            if(colorOtherValue is null)
            {
                return 1;
            }
            var colorValue = (IColorValue)propValue;
            return ColorValueTools.Compare(colorValue, colorOtherValue);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A value that is not a color is unequal rather than an error; comparison options play
            // no part here.
            return otherValue is IColorValue otherColorValue && ColorValueTools.Equal(this, otherColorValue);
        }

        public override byte[] ToBytes()
        {
            return ColorValueTools.GetBytes(this);
        }

        public override string AsString()
        {
            var colorString = Color.ToString();
            // Falls back to an (A,R,G,B) tuple, for example (255,0,128,0), when Color.ToString
            // yields nothing.
            if(string.IsNullOrEmpty(colorString))
            {
                return $"({Color.A},{Color.R},{Color.G},{Color.B})";
            }

            return colorString;
        }

        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var opCode = (ColorComparisonOperation)operation;
            // Options form a flag set, and each set flag removes one channel from the Equal test.
            var compOptions = (ColorComparisonOptions)options;
            var ignoreRed = compOptions.HasFlag(ColorComparisonOptions.IgnoreRed);
            var ignoreGreen = compOptions.HasFlag(ColorComparisonOptions.IgnoreGreen);
            var ignoreBlue = compOptions.HasFlag(ColorComparisonOptions.IgnoreBlue);
            var ignoreAlpha = compOptions.HasFlag(ColorComparisonOptions.IgnoreAlpha);
            switch(opCode)
            {
                case ColorComparisonOperation.None:
                    return false;
                case ColorComparisonOperation.Equal:
                    var colorPropValue = (IColorValue)propValue;
                    var colorPattern = (IColorValue)pattern;
                    // Example: with IgnoreAlpha set, a value of A=128,R=255,G=0,B=0 matches a
                    // pattern of A=255,R=255,G=0,B=0, because only R, G and B are compared. With
                    // all four flags set, Equal matches any pair of colors.
                    if((ignoreAlpha || colorPropValue.Color.A == colorPattern.Color.A) && (ignoreRed || colorPropValue.Color.R == colorPattern.Color.R) && (ignoreGreen || colorPropValue.Color.G == colorPattern.Color.G))
                    {
                        if(ignoreBlue || colorPropValue.Color.B == colorPattern.Color.B)                      
                        {
                            return true;
                        }
                    }
                    return false;
                case ColorComparisonOperation.NotEqual:
                    // NotEqual is the negation of Equal under the same options, so ignored
                    // channels are ignored here too.
                    return !Suited(propValue, (int)ColorComparisonOperation.Equal, options, pattern);
                // NullValue never matches, AnyValue always does, and any unknown code throws
                // ArgumentOutOfRangeException.
                case ColorComparisonOperation.NullValue:
                    return false;
                case ColorComparisonOperation.AnyValue:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Suited(this, operation, options, pattern);
        }
    }
}
