/*
 * Member bound to a role; its TypeInfo returns IRunTimeRole and hides the base member's
 * classifier-member TypeInfo.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface IRoleMember : ICoreObjectMember
  {
    IRunTimeRole TypeInfo { get; }
  }
}
