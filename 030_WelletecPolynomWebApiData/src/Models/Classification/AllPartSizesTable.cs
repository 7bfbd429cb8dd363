/*
 * Data holder for a named table of part properties, identified by an absolute code string.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

public class AllPartSizesTable : IAllPartSizesTable
{
    public string AbsoluteTableCode { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Typed as the interface, so any IAllPartProperty implementation fits, and null until set.
    /// </summary>
    public List<IAllPartProperty> TableValues { get; set; }
}
