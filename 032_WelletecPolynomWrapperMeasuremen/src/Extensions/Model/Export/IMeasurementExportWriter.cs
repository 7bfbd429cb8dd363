/*
 * Declares a single method that returns the measurement export as a string.
 */
namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export
{
  public interface IMeasurementExportWriter
  {
    string ExportMeasurementToXml();
  }
}
