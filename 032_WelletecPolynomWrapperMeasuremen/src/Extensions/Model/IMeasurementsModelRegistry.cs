/*
 * Central access point to the measurements model. It exposes all entities and units, looks them up
 * by code, Guid or data object, and creates entities and units. The XML import relies on
 * CreateMeasureEntity(Guid, String) and CreateMeasureUnit(Guid, String, IMeasureEntity), and the
 * export iterates AllMeasureEntities.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
  public interface IMeasurementsModelRegistry : IModelRegistry
  {
    IMeasurementsModelFactory ModelObjectsFactory { get; }

    IModelCollection<IMeasureEntity> AllMeasureEntities { get; }

    IModelCollection<IMeasureUnit> AllMeasureUnits { get; }

    IMeasureEntity DimensionlessMeasureEntity { get;  }

    IMeasureEntity SizeMeasureEntity { get; }

    IMeasureManager MeasureManager { get; }

    ICommonModelRegistry CommonModelRegistry { get; }
    
    IMeasureEntity GetMeasureEntityByCode(String code);

    IMeasureUnit GetMeasureUnitByCode(String code);

    IMeasureEntity GetMeasureEntity(Guid id);

    IMeasureUnit GetMeasureUnit(Guid id);

    IMeasureEntity GetMeasureEntity(IMeasureEntityData data);

    IMeasureUnit GetMeasureUnit(IMeasureUnitData data);

    IMeasureEntity CreateMeasureEntity(Guid id, String name);

    IMeasureEntity CreateMeasureEntity(String name);

    /// <summary>
    /// Unit creation takes the owning entity, which the import passes from the last entity element
    /// it read.
    /// </summary>
    IMeasureUnit CreateMeasureUnit(Guid id, String name, IMeasureEntity entity);

    IMeasureUnit CreateMeasureUnit(String name, IMeasureEntity entity);

    /// <summary>
    /// Declared with new, which hides the IModelRegistry members of the same name.
    /// </summary>
    new void MakePermanent(IRunTimeClass @class);

    new void Deploy();

    IMeasurementExportWriter CreateMeasurementExportWriter();
  }
}
