/*
 * Declares a named, describable group built on IBaseGroupData whose only own member is a read-only
 * collection of cataloged definitions.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDefinitionGroupData'.
/// </summary>
public interface IDefinitionGroupData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
Welletec.Polynom.Wrapper.Common.ILocationableObjectData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, 
Welletec.Polynom.Wrapper.Common.IBaseGroupData, Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Holds ICatalogedDefinitionData items; IDoublePropertyDefinitionData is one interface that
    /// extends that type.
    /// </summary>
    public ICoreObjectWrapperCollection<ICatalogedDefinitionData> Definitions { get; }
}
