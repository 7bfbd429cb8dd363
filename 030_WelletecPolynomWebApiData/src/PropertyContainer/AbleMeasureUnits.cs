/*
 * Collects measure units into Units in the order they are added, keeping only the first unit for
 * each Identifier and throwing on null.
 */
namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

using Base;
using Measurement;

using System;
using System.Collections.Generic;

public class AbleMeasureUnits
{
  private HashSet<ObjectIdentifier> _unitExists = new HashSet<ObjectIdentifier>();

  public List<MeasureUnit> Units { get; } = new();

  public void Add(MeasureUnit unit)
  {
    if (unit is null)
      throw new ArgumentNullException(nameof(unit));

    // A repeated Identifier makes the set's Add return false, so the list is left unchanged.
    if (_unitExists.Add(unit.Identifier))
      Units.Add(unit);
  }
}
