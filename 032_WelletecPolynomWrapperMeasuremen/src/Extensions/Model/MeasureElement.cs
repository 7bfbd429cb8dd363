using System;
using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
    /// <summary>
    /// Common part of a measure (quantity) and a measure unit: name, code, description; the right
    /// on it is the measure manager's.
    /// </summary>
    public abstract class MeasureElement : ModelObject, IMeasureElement
    {
        protected readonly IMeasurementsModelRegistry Registry;
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        protected MeasureElement(IMeasureElementData data, IMeasurementsModelRegistry registry, ISubscriptionsManager subscriptionsManager, IRtfTools rtfTools)
            : base(data, subscriptionsManager, registry)
        {
            Registry = registry;
            RtfTools = rtfTools;
        }

        protected IRtfTools RtfTools { get; }

        public new IMeasureElementData Data => (IMeasureElementData)base.Data;

        public Guid Id => ((Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData)Data).Id;

        public string Name
        {
            get => Data.Name;
            set => Data.Name = value;
        }

        public string Code
        {
            get => Data.Code;
            set => Data.Code = value;
        }

        public string Description
        {
            get => ((Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData)Data).Description;
            set => ((Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData)Data).Description = value;
        }

        public abstract IEnumerable<ICodeableApiObject> Siblings { get; }

        public string GetPlainDescription() => RtfValueTools.ToPlainText(Description);

        /// <summary>
        /// The right comes from the measure manager; the first call subscribes to it so later
        /// changes are raised as events.
        /// </summary>
        public Right? CalculateRight()
        {
            var manager = Registry.MeasureManager.Data;
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(manager);
            }

            return manager.Right;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Name):
                case nameof(Code):
                case nameof(Description):
                    OnPropertyChanged(memberName);
                    break;
            }
        }
    }
}
