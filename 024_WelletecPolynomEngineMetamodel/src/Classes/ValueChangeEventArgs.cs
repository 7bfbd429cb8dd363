/*
 * Declares a parameterless handler type for value-change notifications.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  public delegate void ValueChangeEventHandler();
}
