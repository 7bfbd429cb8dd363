/*
 * Three mapping choices, Own, Parent and Children, numbered 0 to 2 in declaration order.
 */
namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public enum PersistentMappingTypes
  {
    Own,
    Parent,
    Children
  }
}
