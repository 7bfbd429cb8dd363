/*
 * Lets a base group member own properties and property values with a changeable name and
 * description. It exposes both the wrapper-layer and the catalogization-model group property
 * owner.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGroupPropertyOwnerImpl : IPropertyOwnerImpl, IPropertyValueOwnerImpl, IBaseGroupMemberImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl
{
    IGroupPropertyOwner GroupPropertyOwner
    {
        get;
    }
    /// <summary>
    /// This name is spelled out in full because the imported wrapper namespace already binds the
    /// simple name IGroupPropertyOwner, which the getter above uses.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IGroupPropertyOwner ModelGroupPropertyOwner
    {
        get;
    }
}
