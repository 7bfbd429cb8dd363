/*
 * Declares a custom condition with an Enabled switch and settable references to one complex
 * condition and one stored condition.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'ICustomConditionData'.
/// </summary>
public interface ICustomConditionData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IOwnerScopeData, ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Plain settable flag; the interface ties it to neither condition reference.
    /// </summary>
    public bool Enabled { get; set; }

    public IComplexConditionData ComplexCondition { get; set; }

    public IStoredConditionData StoredCondition { get; set; }
}
