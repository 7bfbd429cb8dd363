/*
 * A property value is value data that also carries an identifier and can convert back to plain
 * data.
 */
using System;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property value
  /// </summary>
  public interface IPropertyValue : IApiObject, IPropertyValueData, IEquatable<IPropertyValue>
  {
    Guid Id { get; }

    IPropertyValueData ToValueData();
  }
}
