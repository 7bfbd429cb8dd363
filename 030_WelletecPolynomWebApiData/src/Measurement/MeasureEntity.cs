/*
 * A measure entity identified by Uid and code, holding only an optional reference to its basic
 * unit, not the unit's data.
 */
#region using

using System;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Measurement;

public class MeasureEntity : NamedObject, IHaveCode
{
    public Guid Uid { get; set; }

    public string Code { get; set; } = null!;

    public IdentifiableObject? BasicUnit { get; set; }
}
