/*
 * Holds the single object a one-end role points to, as an identifier plus a lazily filled object
 * reference.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member;

class OneEndMember : RoleMember, IOneEndMember
{
  private CoreObjectIdentifier _identifier;

  public OneEndMember(ICoreObject owner, IRunTimeClassifierMember typeInfo)
    : base(owner, typeInfo)
  {
  }

  public CoreObjectIdentifier Identifier
  {
    get { return _identifier; }
    // A new identifier drops the cached Value so it is resolved again, while assigning an equal
    // identifier keeps the cache.
    set {
      if (_identifier.Equals(value))
        return;
      _identifier = value;
      Value = null;
    }
  }

  internal ICoreObject Value { get; set; }

}
