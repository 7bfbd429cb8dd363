/*
 * Base for changes that concern a role of the target object.
 */
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal abstract class RoleChanger : BaseChanger
    {
        public IRunTimeRole Role { get; }

        protected RoleChanger(ICoreObject target, IRunTimeRole role) : base(target)
        {
            Role = role;
        }
    }
}
