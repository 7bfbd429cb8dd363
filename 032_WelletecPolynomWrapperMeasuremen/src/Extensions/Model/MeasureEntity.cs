using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
    /// <summary>
    /// A measure (physical quantity) with its units; one of them is the basic unit the others
    /// convert through.
    /// </summary>
    [ModelWrapper(typeof(MeasureEntityData))]
    public class MeasureEntity : MeasureElement, IMeasureEntity
    {
        private WeakReference<IStoredCollectionMember<IMeasureUnit>> _unitsMember;

        public MeasureEntity(IMeasureEntityData data, IMeasurementsModelRegistry registry, ISubscriptionsManager subscriptionsManager, IRtfTools rtfTools)
            : base(data, registry, subscriptionsManager, rtfTools)
        {
        }

        public new IMeasureEntityData Data => (IMeasureEntityData)base.Data;

        public IMeasureUnit BasicUnit
        {
            get => Data.BasicUnit == null ? null : Registry.GetMeasureUnit(Data.BasicUnit);
            set => Data.BasicUnit = value?.Data;
        }

        public IModelCollection<IMeasureUnit> Units =>
            MembersFactory.EnsureStoredCollectionMember(ref _unitsMember, Data.AllUnits, this, nameof(Units)).Collection;

        public override IEnumerable<ICodeableApiObject> Siblings => Registry.AllMeasureEntities;

        public void Delete()
        {
            Data.PrivateDelete();
        }

        public IMeasureUnit CreateMeasureUnit(Guid id, string name) => Registry.CreateMeasureUnit(id, name, this);

        public IMeasureUnit CreateMeasureUnit(string name) => Registry.CreateMeasureUnit(name, this);

        public double Convert(IMeasureUnit srcUnit, IMeasureUnit dstUnit, double value) => srcUnit.ConvertTo(dstUnit, value);

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(BasicUnit):
                    OnPropertyChanged(nameof(BasicUnit));
                    break;
                case nameof(Data.AllUnits):
                    OnPropertyChanged(nameof(Units));
                    break;
            }
        }
    }
}
