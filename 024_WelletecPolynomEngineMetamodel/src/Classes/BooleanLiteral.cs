/*
 * Keeps a boolean literal in the base LiteralValue's untyped Value and converts it to and from
 * text.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class BooleanLiteral : LiteralValue, IBooleanLiteral
    {
        /// <summary>
        /// Value of literal.
        /// </summary>
        public new bool Value
        {
            get => (bool) base.Value;
            set => base.Value = value;
        }

        public BooleanLiteral(IModel model) : base(model, ClassifierType.Boolean)
        {
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override void FromString(string value)
        {
            // bool.Parse accepts "True" or "False" in any case, throws FormatException on other
            // text, so ToString's output always parses back.
            Value = bool.Parse(value);
        }
    }
}
