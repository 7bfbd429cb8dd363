/*
 * Abstract common type for one-end and many-end role changes. Both constructors pass straight to
 * MemberChangerData and add nothing.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Tools.Extensions;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public abstract class RoleChangerData : MemberChangerData
    {
        protected RoleChangerData(CoreObjectIdentifier target, short index, object member, object targetObj) : base(target, index, member, targetObj)
        {
        }

        protected RoleChangerData(CoreObjectIdentifier target, short index) : base(target, index)
        {
        }
    }
}
