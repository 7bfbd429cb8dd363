/*
 * A non-negative byte quantity that is compared by value through the ValueObject base. It can be
 * created from bytes, kilobytes, megabytes or gigabytes, using factors of 1024. Each factory for a
 * larger unit multiplies by 1024 and delegates one unit down, until FromByte runs the
 * constructor's range check. ToString picks the largest unit whose value is above one and rounds
 * to three decimals.
 */
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;

namespace Welletec.Plm.FileArchiveService.HealthCheck.Logic
{
    public sealed class HealthCheckDirectorySize : ValueObject
    {
        private readonly double _value;

        private HealthCheckDirectorySize(double value)
        {
            // Negative input throws ArgumentOutOfRangeException, whether it was passed directly or
            // reached after conversion from a larger unit.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("Значение не может быть меньше нуля!");
            }

            _value = value;
        }

        public static HealthCheckDirectorySize FromByte(double byteValue)
        {
            return new HealthCheckDirectorySize(byteValue);
        }

        public static HealthCheckDirectorySize FromKByte(double kByteValue)
        {
            const double coefficient = 1024;
            var byteValue = kByteValue * coefficient;
            return FromByte(byteValue);
        }

        public static HealthCheckDirectorySize FromMByte(double mByteValue)
        {
            const double coefficient = 1024;
            var kByteValue = mByteValue * coefficient;
            return FromKByte(kByteValue);
        }

        /// <summary>
        /// Example: FromGByte(2) becomes 2048 MB, then 2,097,152 KB, and finally 2,147,483,648
        /// bytes.
        /// </summary>
        public static HealthCheckDirectorySize FromGByte(int gByteValue)
        {
            const int coefficient = 1024;
            var mByteValue = gByteValue * coefficient;
            return FromMByte(mByteValue);
        }

        protected override IEnumerable<IComparable> GetEqualityComponents()
        {
            // Equality and hashing rest on the raw byte count alone.
            yield return _value;
        }

        public override string ToString()
        {
            const double coefficient = 1024;
            double result;
            string unit;
            // The tests are strictly greater than one, so exactly 1024 bytes prints as "1024
            // Byte", while 1536 bytes prints as "1.5 KByte".
            if (_value / coefficient / coefficient / coefficient > 1)
            {
                result = _value / coefficient / coefficient / coefficient;
                unit = "GByte";
            }
            else if (_value / coefficient / coefficient > 1)
            {
                result = _value / coefficient / coefficient;
                unit = "MByte";
            }
            else if (_value / coefficient > 1)
            {
                result = _value / coefficient;
                unit = "KByte";
            }
            else
            {
                result = _value;
                unit = "Byte";
            }

            // Math.Round uses banker's rounding to three places here, and the interpolation
            // formats with the current culture, so the decimal separator depends on culture.
            return $"{Math.Round(result, 3)} {unit}";
        }
    }
}
