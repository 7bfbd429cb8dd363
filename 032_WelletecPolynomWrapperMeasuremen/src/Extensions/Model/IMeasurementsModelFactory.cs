using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
  /// <summary>
  /// Builds model objects from their data objects. It is IDisposable, so whoever owns an instance
  /// disposes it.
  /// </summary>
  public interface IMeasurementsModelFactory : IModelObjectsFactory, IDisposable
  {
    /// <summary>
    /// Создать объект модели измерений по данным EntityData
    /// </summary>
    /// <param name="data">Данные объекта</param>
    /// <returns>Объект модели измерений</returns>
    IMeasureEntity CreateMeasureEntity(IMeasureEntityData data);

    /// <summary>
    /// Создать объект модели измерений по данным UnitData
    /// </summary>
    /// <param name="data">Данные объекта</param>
    /// <returns>Объект модели измерений</returns>
    IMeasureUnit CreateMeasureUnit(IMeasureUnitData data);

    /// <summary>
    /// Создать объект модели измерений по данным MeasureManagerData
    /// </summary>
    /// <param name="data">Данные объекта</param>
    /// <returns>Объект модели измерений</returns>
    IMeasureManager CreateMeasureManager(IMeasureManagerData data);

    /// <summary>
    /// Создать объект системы экспорта единиц измерения в формате XML
    /// </summary>
    /// <returns>Объект системы экспорта</returns>
    IMeasurementExportWriter CreateMeasurementExportSystem();
  }
}
