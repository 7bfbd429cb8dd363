/*
 * Data-layer counterpart of a measure unit. It carries the owning entity's data, the same
 * conversion factors, offsets and designation strings as IMeasureUnit, and a separate
 * WhereBasicUnit reference that also holds entity data.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Measurements
{
  public interface IMeasureUnitData : IMeasureElementData
  {
    IMeasureEntityData MeasureEntity { get; set; }

    bool FromBasic { get; set; }
    
    double FromBasicFactor { get; set; }
    
    double FromBasicOffset { get; set; }
    
    double ToBasicFactor { get; set; }
    
    double ToBasicOffset { get; set; }

    string Designation { get; set; }

    /// <summary>
    /// Designation_H1 and Designation_H2 are stored alongside Designation, and IMeasureUnit does
    /// not expose them.
    /// </summary>
    int Designation_H1 { get; set; }
    
    Guid Designation_H2 { get; set; }

    string CodeOkei { get; set; }
    
    string InternationalDesignationOkei { get; set; }
    
    string InternationalLiteralDesignation { get; set; }
    
    string LiteralDesignation { get; set; }

    IMeasureEntityData WhereBasicUnit { get; set; }
  }
}
