/*
 * References one property owner by identity and a string Id, with its own contracts and property
 * references.
 */
#region using

using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

public class PropertyOwnerRef : IdentifiableObject, IHaveId
{
    /// <summary>
    /// Null input is ignored; otherwise the reference is appended with no duplicate check, which
    /// throws if Properties was set to null.
    /// </summary>
    public void Add(PropertyRef other)
    {
        if (other == null)
            return;

        Properties.Add(other);
    }

    public string Id { get; set; } = string.Empty;

    public List<ContractRef> SelfContracts { get; set; } = [];

    public List<PropertyRef> Properties { get; set; } = [];
}
