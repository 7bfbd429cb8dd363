/*
 * Keeps a binary literal's bytes in the base LiteralValue's untyped Value and converts them to and
 * from text as Base64, so FromString(ToString()) yields the same bytes.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class BinaryLiteral : LiteralValue, IBinaryLiteral
    {
        /// <summary>
        /// Value of literal.
        /// </summary>
        public new byte[] Value
        {
            get => (byte[])base.Value;
            set => base.Value = value;
        }

        public BinaryLiteral(IModel model) : base(model, ClassifierType.Binary)
        {
        }

        /// <summary>
        /// Lets subclasses supply a different ClassifierType while keeping the byte-array storage
        /// and Base64 text form.
        /// </summary>
        protected BinaryLiteral(IModel model, ClassifierType type) : base(model, type)
        {
        }

        public override string ToString()
        {
            return Convert.ToBase64String(Value);
        }

        public override void FromString(string value)
        {
            Value = Convert.FromBase64String(value);
        }
    }
}
