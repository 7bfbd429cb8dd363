/*
 * Base for members that are association role ends, exposing their metadata as a role.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
  abstract class RoleMember : CoreObjectMember, IRoleMember
  {
    protected RoleMember(ICoreObject owner, IRunTimeClassifierMember typeInfo)
      : base(owner, typeInfo)
    {
    }

    /// <summary>
    /// The cast throws InvalidCastException if the member was built with metadata that is not an
    /// IRunTimeRole.
    /// </summary>
    public IRunTimeRole TypeInfo => (IRunTimeRole)base.TypeInfo;
  }
}
