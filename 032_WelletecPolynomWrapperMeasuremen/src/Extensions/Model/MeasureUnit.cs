using System;
using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
    /// <summary>
    /// A unit of a measure. A value in this unit = value in the basic unit * FromBasicFactor +
    /// FromBasicOffset; the way back uses ToBasicFactor/ToBasicOffset when the unit is given to the
    /// basic one (FromBasic false) and they are set, else the inverse of the from-basic formula.
    /// </summary>
    [ModelWrapper(typeof(MeasureUnitData))]
    public class MeasureUnit : MeasureElement, IMeasureUnit
    {
        public MeasureUnit(IMeasureUnitData data, IMeasurementsModelRegistry registry, ISubscriptionsManager subscriptionsManager, IRtfTools rtfTools)
            : base(data, registry, subscriptionsManager, rtfTools)
        {
        }

        public new IMeasureUnitData Data => (IMeasureUnitData)base.Data;

        public IMeasureEntity MeasureEntity => Data.MeasureEntity == null ? null : Registry.GetMeasureEntity(Data.MeasureEntity);

        public bool IsBasic => Data.MeasureEntity != null && Equals(Data.MeasureEntity.BasicUnit, Data);

        public bool FromBasic { get => Data.FromBasic; set => Data.FromBasic = value; }

        public double FromBasicFactor { get => Data.FromBasicFactor; set => Data.FromBasicFactor = value; }

        public double FromBasicOffset { get => Data.FromBasicOffset; set => Data.FromBasicOffset = value; }

        public double ToBasicFactor { get => Data.ToBasicFactor; set => Data.ToBasicFactor = value; }

        public double ToBasicOffset { get => Data.ToBasicOffset; set => Data.ToBasicOffset = value; }

        public string Designation { get => Data.Designation; set => Data.Designation = value; }

        public string CodeOkei { get => Data.CodeOkei; set => Data.CodeOkei = value; }

        public string InternationalDesignationOkei { get => Data.InternationalDesignationOkei; set => Data.InternationalDesignationOkei = value; }

        public string InternationalLiteralDesignation { get => Data.InternationalLiteralDesignation; set => Data.InternationalLiteralDesignation = value; }

        public string LiteralDesignation { get => Data.LiteralDesignation; set => Data.LiteralDesignation = value; }

        public override IEnumerable<ICodeableApiObject> Siblings => Registry.AllMeasureUnits;

        private bool UseToBasic => !FromBasic && ToBasicFactor != 0;

        public double ConvertFromBasicUnit(double value)
        {
            if (IsBasic)
            {
                return value;
            }

            return UseToBasic ? (value - ToBasicOffset) / ToBasicFactor : value * FromBasicFactor + FromBasicOffset;
        }

        public double ConvertToBasicUnit(double value)
        {
            if (IsBasic)
            {
                return value;
            }

            return UseToBasic ? value * ToBasicFactor + ToBasicOffset : (value - FromBasicOffset) / FromBasicFactor;
        }

        public double ConvertTo(IMeasureUnit target, double value) => target.ConvertFromBasicUnit(ConvertToBasicUnit(value));

        public void CompleteCreate()
        {
            // A unit created without factors converts one to one.
            if (FromBasicFactor == 0)
            {
                FromBasicFactor = 1;
            }
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(FromBasic):
                case nameof(FromBasicFactor):
                case nameof(FromBasicOffset):
                case nameof(ToBasicFactor):
                case nameof(ToBasicOffset):
                case nameof(Designation):
                case nameof(CodeOkei):
                case nameof(InternationalDesignationOkei):
                case nameof(InternationalLiteralDesignation):
                case nameof(LiteralDesignation):
                    OnPropertyChanged(memberName);
                    break;
                case nameof(Data.MeasureEntity):
                    OnPropertyChanged(nameof(MeasureEntity));
                    break;
            }
        }
    }
}
