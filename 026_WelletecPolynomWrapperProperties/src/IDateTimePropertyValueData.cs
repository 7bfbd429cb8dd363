/*
 * Declares a property value that extends IPropValueData with a DateTime and a UseTime flag.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDateTimePropertyValueData'.
/// </summary>
public interface IDateTimePropertyValueData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
IPropValueData, ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Stored beside Value, which stays a full System.DateTime either way, so any date-only
    /// handling rests on readers of this flag.
    /// </summary>
    public bool UseTime { get; set; }

    public System.DateTime Value { get; set; }
}
