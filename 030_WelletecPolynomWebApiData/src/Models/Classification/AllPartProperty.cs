/*
 * Data holder for one part property: an absolute code, a display name and its string values.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

public class AllPartProperty : IAllPartProperty
{
    public string AbsolutePropertyCode { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Null until assigned, since no list is created here.
    /// </summary>
    public List<string> Values { get; set; }
}
