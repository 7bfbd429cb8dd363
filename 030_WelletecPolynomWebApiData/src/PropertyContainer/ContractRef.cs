/*
 * A named, coded contract with a description, holding references to its properties.
 */
#region using

using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

public class ContractRef : NamedObject, IHaveCode, IHaveAbsoluteCode
{
    public string Description { get; set; } = null!;

    public string Code { get; set; } = null!;

    public string AbsoluteCode { get; set; } = null!;

    /// <summary>
    /// Null input is ignored; otherwise the reference is appended with no duplicate check.
    /// </summary>
    public void Add(ContractPropertyRef other)
    {
        if (other == null)
            return;

        Properties.Add(other);
    }

    /// <summary>
    /// Get-only and initialized empty, so the list itself is never null.
    /// </summary>
    public List<ContractPropertyRef> Properties { get; } = [];
}
