/*
 * Boolean literal whose bool Value hides the base literal's Value.
 */
namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  public interface IBooleanLiteral : ILiteralValue
  {
    new bool Value { get; set; }
  }
}
