/*
 * A unit belonging to one measure entity. It stores conversion factors and offsets relative to the
 * basic unit, designation strings, and conversion methods to the basic unit, from it, and to
 * another unit.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
  public interface IMeasureUnit : IMeasureElement
  {
    new IMeasureUnitData Data { get; }

    IMeasureEntity MeasureEntity { get;  }

    /// <summary>
    /// Exported as "1" or "0"; on import, any value other than "1" reads as false.
    /// </summary>
    bool FromBasic { get; set; }
    
    /// <summary>
    /// Exported at seventeen significant digits with the invariant culture, and parsed back with
    /// commas accepted as the decimal separator.
    /// </summary>
    double FromBasicFactor { get; set; }
    
    double FromBasicOffset { get; set; }
    
    /// <summary>
    /// These two are exported, and CreateData reads them back.
    /// </summary>
    double ToBasicFactor { get; set; }
    
    double ToBasicOffset { get; set; }

    bool IsBasic { get;  }

    string Designation { get; set; }
    
    string CodeOkei { get; set; }
    
    string InternationalDesignationOkei { get; set; }
    
    string InternationalLiteralDesignation { get; set; }
    
    string LiteralDesignation { get; set; }

    double ConvertFromBasicUnit(double value);
    
    double ConvertToBasicUnit(double value);
    
    double ConvertTo(IMeasureUnit target,double value);
    
    void CompleteCreate();

    void Delete();
  }
}
