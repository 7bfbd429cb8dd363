/*
 * A measure entity listed with its units, identified by a Uid and a code. Units starts as an empty
 * sequence, so it can be enumerated without a null check unless replaced.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Measurement.All;

public class AllMeasureEntity : NamedObject, IHaveCode
{
    public Guid Uid { get; set; }

    public string Code { get; set; } = null!;

    public IEnumerable<AllMeasureUnit> Units { get; set; } = Enumerable.Empty<AllMeasureUnit>();
}
