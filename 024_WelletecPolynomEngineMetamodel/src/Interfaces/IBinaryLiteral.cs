/*
 * Binary literal whose byte-array Value hides the base literal's Value.
 */
namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  public interface IBinaryLiteral : ILiteralValue
  {
    new byte[] Value { get; set; }
  }
}
