/*
 * Declares an optic property value with six independent settable double parameters next to its
 * internal data; the interface sets no range or relation among them.
 */
using Welletec.Polynom.Common.Values.Optic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties
{
  public interface IOpticPropertyValue : IPropertyValue, IPropertyValueCommon, IOpticValue
  {
    /// <summary>Внутренние данные объекта.</summary>
    IOpticPropertyValueData Data { get; }
    double Ambient { get; set; }
    double Diffuse { get; set; }
    double Emission { get; set; }
    double Shininess { get; set; }
    double Specularity { get; set; }
    double Transparency { get; set; }
  }
}
