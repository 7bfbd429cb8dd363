/*
 * Holds a DateTime literal and converts it to and from text with the round-trip "O" format under
 * the invariant culture.
 */
using System;
using System.Globalization;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class DateTimeLiteral : LiteralValue, IDateTimeLiteral
    {
        private const string DateTimeFormat = "O"; // http://msdn.microsoft.com/en-us/library/az4se3k1.aspx
        //2012-11-01T22:08:41.9762063+01:00

        public DateTime Value
        {
            get { return (DateTime)base.Value; }
            set { base.Value = value; }
        }

        public DateTimeLiteral(IModel model)
            : base(model, ClassifierType.DateTime)
        { }

        public override string ToString()
        {
            return Value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        public override void FromString(string value)
        {
            // RoundtripKind restores the Kind written by ToString, so a value read back keeps its
            // UTC, local or unspecified kind. Text not in the exact format makes ParseExact throw
            // FormatException.
            Value = DateTime.ParseExact(value, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
