using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IPropertyValue" />
public class PropertyValue : IdentifiableObject, IPropertyValue
{
  /// <inheritdoc />
  [JsonIgnore]
  public PropertyType Type { get; set; }

  /// <inheritdoc />
  public string Id { get; set; } = string.Empty;

  /// <inheritdoc />
  public IIdentifiableObject Definition { get; set; } = DefaultObject;

  /// <inheritdoc />
  public bool IsNull { get; set; }

  /// <inheritdoc />
  [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
  public bool WriteAccess { get; set; }
}
