/*
 * Client-side proxy for a measure entity and its units. Name, code and basic unit are read through
 * RequestData and written through SendData. The description lives in an RtfString bound to this
 * object, and units are listed through a managed collection and created through ProxyClient.
 * SetValue and GetValue exchange raw values by metadata index, routing the description through the
 * wrapper's InnerValue so the wrapper object itself never changes. Conversion between units is
 * delegated to the source unit.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class MeasureEntity : ApiObject, IMeasureEntity
    {
        private string _name;
        private string? _code;
        private IMeasureUnit? _basicUnit;
        private RtfString? _description;
        private IReadOnlyList<IStatisticItem> _statistic;
        private ManagedApiCollection? _units;
        private Guid _id;

        public MeasureEntity(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
            // Created once here, so Description always returns the same wrapper and later uses of
            // _description! can rely on it being non-null.
            _description = new RtfString(this, Meta.MeasureEntity, Meta.IntfAbleToHaveDescription.Description);
        }

        public string Name { get => RequestData(Meta.MeasureEntity, Meta.IntfAbleToHaveChangeableName.Name, ref _name); set => SendData(Meta.MeasureEntity, Meta.IntfAbleToHaveChangeableName.Name, ref _name!, value); }

        public string? Code { get => RequestData(Meta.MeasureEntity, Meta.IntfCodeableApiObject.Code, ref _code); set => SendData(Meta.MeasureEntity, Meta.IntfCodeableApiObject.Code, ref _code, value); }

        public IMeasureUnit? BasicUnit { get => RequestData(Meta.MeasureEntity.BasicUnit, ref _basicUnit); set => SendData(Meta.MeasureEntity.BasicUnit, ref _basicUnit, value); }

        public IRtfString Description
        {
            get
            {
                // Refreshes the wrapper's text through a ref to its InnerValue, then hands out the
                // same wrapper instance.
                RequestData(Meta.MeasureEntity, Meta.IntfAbleToHaveDescription.Description, ref _description!.InnerValue);
                return _description;
            }
        }

        /// <summary>
        /// Fetched through ProxyClient on every read; the result is not kept in a field.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic => ProxyClient.GetReadOnlyCollection<IStatisticItem, IMeasureEntity>(this, Meta.MeasureEntity.Statistic);

        public IApiReadOnlyCollection<IMeasureUnit> Units => EnsureManagedCollection<IMeasureUnit>(Meta.MeasureEntity.Units, ref _units);

        public Guid Id => RequestData(Meta.MeasureEntity, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Defaults give a factor of 1 and an offset of 0, and id may be null. The storage type is
        /// cast to byte before sending, and the array is object?[] because designation, code and id
        /// can be null.
        /// </summary>
        public IMeasureUnit CreateMeasureUnit(string name, double fromBasicFactor = 1d, double fromBasicOffset = 0d, string? designation = null, string? code = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent) =>
            ProxyClient.Execute<IMeasureUnit, IMeasureEntity>(this, Meta.MeasureEntity.CreateMeasureUnitByNameAndFromBasicFactorAndFromBasicOffsetAndDesignationAndCodeAndIdAndStorageType, new object?[] { name, fromBasicFactor, fromBasicOffset, designation, code, id, (byte)storageType });

        public void Delete()
        {
            DeleteThis();
        }

        /// <summary>
        /// Only the two units take part: this entity's own data is not read, so the result is
        /// whatever srcUnit.ConvertTo returns for dstUnit.
        /// </summary>
        public double Convert(IMeasureUnit srcUnit, IMeasureUnit dstUnit, double value) =>
            srcUnit.ConvertTo(dstUnit, value);

        /// <summary>
        /// The description case writes the wrapper's InnerValue instead of replacing _description,
        /// so a wrapper already returned by Description sees the new text.
        /// </summary>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value)) return true;
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureEntity, index)) { _name = (string)value!; return true; }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureEntity, index)) { _code = (string?)value; return true; }
            if (Meta.MeasureEntity.BasicUnit.Match(index)) { _basicUnit = (IMeasureUnit?)value; return true; }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureEntity, index)) { _description!.InnerValue = (string?)value; return true; }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.MeasureEntity, index)) { _id = (Guid)value!; return true; }
            return false;
        }

        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value)) return true;
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureEntity, index)) { value = _name; return true; }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureEntity, index)) { value = _code; return true; }
            // The basic unit is passed through GetStrongApiEntity before being handed out, rather
            // than returned as the raw field like the other values.
            if (Meta.MeasureEntity.BasicUnit.Match(index)) { value = GetStrongApiEntity(_basicUnit); return true; }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureEntity, index)) { value = _description!.InnerValue; return true; }
            return false;
        }
    }
}
