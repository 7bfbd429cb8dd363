using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
    /// <summary>
    /// Access to the measures and units of a storage: lookup, creation and deployment.
    /// </summary>
    public class MeasurementsModelRegistry : ModelRegistry, IMeasurementsModelRegistry
    {
        private WeakReference<IStoredCollectionMember<IMeasureEntity>> _allMeasureEntitiesMember;
        private WeakReference<IStoredCollectionMember<IMeasureUnit>> _allMeasureUnitsMember;

        public MeasurementsModelRegistry(IMeasurementsModelFactory factory, ICoreObjectManager objectManager, ICommonModelRegistry commonModelRegistry)
            : base(factory, objectManager)
        {
            ModelObjectsFactory = factory;
            CommonModelRegistry = commonModelRegistry;
        }

        public new IMeasurementsModelFactory ModelObjectsFactory { get; }

        public ICommonModelRegistry CommonModelRegistry { get; }

        private IMembersFactory MembersFactory => CommonModelRegistry.MembersFactory;

        public IModelCollection<IMeasureEntity> AllMeasureEntities =>
            MembersFactory.EnsureStoredCollectionMember(ref _allMeasureEntitiesMember, _objectManager.AllInstances<IMeasureEntityData>(), this, nameof(AllMeasureEntities)).Collection;

        public IModelCollection<IMeasureUnit> AllMeasureUnits =>
            MembersFactory.EnsureStoredCollectionMember(ref _allMeasureUnitsMember, _objectManager.AllInstances<IMeasureUnitData>(), this, nameof(AllMeasureUnits)).Collection;

        public IMeasureEntity DimensionlessMeasureEntity => GetMeasureEntity(MeasurementsModelDeployer.MeasureEntityDimensionlessId);

        public IMeasureEntity SizeMeasureEntity => GetMeasureEntity(MeasurementsModelDeployer.MeasureEntitySizeId);

        public IMeasureManager MeasureManager => ModelObjectsFactory.CreateMeasureManager(_objectManager.Instance<MeasureManagerData>());

        public IMeasureEntity GetMeasureEntityByCode(string code) => AllMeasureEntities.FirstOrDefault(t => t.Code == code);

        public IMeasureUnit GetMeasureUnitByCode(string code) => AllMeasureUnits.FirstOrDefault(t => t.Code == code);

        public IMeasureEntity GetMeasureEntity(Guid id) => (IMeasureEntity)GetAbleToHaveIdObject(id, new[] { MeasureEntityData.RunTimeClass() });

        public IMeasureUnit GetMeasureUnit(Guid id) => (IMeasureUnit)GetAbleToHaveIdObject(id, new[] { MeasureUnitData.RunTimeClass() });

        public IMeasureEntity GetMeasureEntity(IMeasureEntityData data) => ModelObjectsFactory.CreateMeasureEntity(data);

        public IMeasureUnit GetMeasureUnit(IMeasureUnitData data) => ModelObjectsFactory.CreateMeasureUnit(data);

        public IMeasureEntity CreateMeasureEntity(Guid id, string name)
        {
            var parameters = new Dictionary<string, object> { { "Id", id }, { "Name", name } };
            return GetMeasureEntity(_objectManager.Create<MeasureEntityData>(defaultParameters: parameters));
        }

        public IMeasureEntity CreateMeasureEntity(string name) => CreateMeasureEntity(CombGuidHelper.NewGuid(), name);

        public IMeasureUnit CreateMeasureUnit(Guid id, string name, IMeasureEntity entity)
        {
            var parameters = new Dictionary<string, object> { { "Id", id }, { "Name", name }, { "MeasureEntity", entity.Data } };
            var unit = GetMeasureUnit(_objectManager.Create<MeasureUnitData>(defaultParameters: parameters));
            unit.CompleteCreate();
            return unit;
        }

        public IMeasureUnit CreateMeasureUnit(string name, IMeasureEntity entity) => CreateMeasureUnit(CombGuidHelper.NewGuid(), name, entity);

        /// <summary>
        /// Makes the already fetched objects of the class permanent.
        /// </summary>
        public void MakePermanent(IRunTimeClass @class)
        {
            foreach (var coreObject in _objectManager.GetFetchedObjects(@class, DataObjectLoadType.RightNow))
            {
                coreObject.SetPermanent();
            }
        }

        public void Deploy()
        {
            MeasurementsModelDeployer.Deploy(this);
        }

        public IMeasurementExportWriter CreateMeasurementExportWriter() => new MeasurementExportWriter(this);
    }
}
