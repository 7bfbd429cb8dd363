/*
 * String literal whose Value is the base untyped value cast to string; ToString and FromString
 * pass the text through unchanged.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Enums;
  using Welletec.Polynom.Engine.Metamodel.Interfaces;

  internal class StringLiteral : LiteralValue, IStringLiteral
  {
    public new string Value
    {
      get => (string)base.Value;

      set => base.Value = value;
    }

    public StringLiteral(IModel model)
      : base(model, ClassifierType.String) { }

    public override string ToString() => Value;

    public override void FromString(string value) => Value = value;
  }
}
