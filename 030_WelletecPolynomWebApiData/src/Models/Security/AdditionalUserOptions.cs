using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IAdditionalUserOptions"/>
public class AdditionalUserOptions : AccessControlObject, IAdditionalUserOptions
{
    /// <inheritdoc cref="IAdditionalUserOptions.IsSuitableForAllRestrictedLists" />
    public bool IsSuitableForAllRestrictedLists { get; set; }

    /// <inheritdoc cref="IAdditionalUserOptions.IsWithoutAllRestrictedLists" />
    public bool IsWithoutAllRestrictedLists { get; set; }

    /// <inheritdoc cref="IAdditionalUserOptions.UserOptionsForRestrictedLists" />
    public List<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists { get; set; } =
        new List<IUserOptionsForRestrictedList>();
}
