/*
 * Declares a concept property source that mostly composes capabilities, among them
 * IContractPropertySourceData, so it carries every member of that contract too.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;

/// <summary>
/// Public interface for 'IConceptPropertySourceData'.
/// </summary>
public interface IConceptPropertySourceData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
IPropertyQualifierData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, Welletec.Polynom.Wrapper.Common.IPersistentPublisherData, 
IFormulaTargetQualifierData, ISearchConditionTargetQualifierData, IContractPropertySourceData, 
Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, ISinglePropertyValueOwnerData, ICustomPropertyValueOwnerData, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Its only own member, a read-only collection of IPropertySourceData, the element type
    /// IContractData also exposes as PropertySources.
    /// </summary>
    public ICoreObjectWrapperCollection<IPropertySourceData> InPropertySources { get; }
}
