/*
 * Wraps stored string-attribute data at model level. Name and value are read straight from the
 * data. The owner link is resolved through the registry's object factory on each read and written
 * back as raw data. Member-change notifications from the data are raised again as property-change
 * events.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes
{
    public class StringAttribute : ModelObject, IStringAttribute
    {
        private readonly ICommonModelRegistry _registry;

        public StringAttribute(IStringAttributeData data, ICommonModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public IStringAttributeData Data => (IStringAttributeData)base.Data;

        public string AttributeName => Data.AttributeName;

        public string Value => Data.Value;

        public IStringAttributeOwner StringAttributeOwner
        {
            // Each get asks the factory for an owner object built from the stored data. The setter
            // keeps only value.Data, so the wrapper that was passed in is not kept.
            get => (IStringAttributeOwner)_registry.ModelObjectsFactory.Create(Data.StringAttributeOwner);
            set => Data.StringAttributeOwner = value.Data;
        }
        
        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Runs base handling first, then raises PropertyChanged only for the three members this
        /// class exposes. Other member names produce nothing here.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == nameof(AttributeName))
            {
                OnPropertyChanged(nameof(AttributeName));
            }
            else if (memberName == nameof(Value))
            {
                OnPropertyChanged(nameof(Value));
            }
            else if (memberName == nameof(StringAttributeOwner))
            {
                OnPropertyChanged(nameof(StringAttributeOwner));
            }
        }
    }
}
