/*
 * Attribute member of a core object that adds a freely settable value to the shared member state
 * of the base class.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    internal class AttributeMember : CoreObjectMember, IAttributeMember
    {
        public AttributeMember(ICoreObject owner, IRunTimeClassifierMember typeInfo) : base(owner, typeInfo)
        {
        }
        /// <summary>
        /// Typed as object, so any value fits.
        /// </summary>
        public object Value { get; set; }
    }
}
