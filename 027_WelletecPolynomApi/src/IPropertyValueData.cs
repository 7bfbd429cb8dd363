using System;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property value data
  /// </summary>
  public interface IPropertyValueData : IEquatable<IPropertyValueData>, IComparable<IPropertyValueData>, IComparable, IAbstractValue
  {
    /// <summary>
    /// Definition that the value belongs to.
    /// </summary>
    IPropertyDefinition Definition { get; }

    /// <summary>
    /// Property type
    /// </summary>
    PropertyType Type { get; }

    /// <summary>
    /// Indicates whether the property value is null
    /// </summary>
    bool IsNull { get; }

    /// <summary>
    /// Define if value same as other
    /// </summary>
    /// <param name="other">Other property value data</param>
    bool SameAs(IPropertyValueData other);
  }
}
