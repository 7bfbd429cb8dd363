/*
 * Severity levels for model messages: information, warning and error.
 */
namespace Welletec.Polynom.Engine.Metamodel.Enums
{
  public enum ModelMessageType
  {
    Info,
    Warning,
    Error
  }
}
