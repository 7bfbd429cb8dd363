/*
 * Declares the base of every named run-time element: name, full name, owner, external flag and
 * visibility, on top of the Guid identity. Derived interfaces narrow Owner with new.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeElement : IRunTimeIdentificable
  {
    string Name { get; }
    string FullName { get; }
    IRunTimeElement Owner { get; }
    bool IsExternal { get; }
    VisibilityKind Visibility { get; }    
  }
}
