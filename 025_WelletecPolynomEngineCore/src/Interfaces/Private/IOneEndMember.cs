/*
 * Role member on the one side, read and written as a single object identifier.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface IOneEndMember : IRoleMember
  {
    CoreObjectIdentifier Identifier { get; set; }
  }
}
