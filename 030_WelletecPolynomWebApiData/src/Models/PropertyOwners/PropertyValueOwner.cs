namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IPropertyValueOwner" />
public class PropertyValueOwner : AccessControlObject, IPropertyValueOwner
{
}
