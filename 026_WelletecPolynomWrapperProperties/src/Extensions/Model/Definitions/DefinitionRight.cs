/*
 * Wraps a stored definition right, which pairs a role (Subject) with the definitions security it
 * applies to. On each read, the getters build fresh wrappers from the data through the definitions
 * and security factories. The setters write the underlying data back, and assigning null clears
 * the link.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public class DefinitionRight : ModelObject, IDefinitionRight
    {
        private readonly IPropertiesModelRegistry _registry;

        public new IDefinitionRightData Data => (IDefinitionRightData) base.Data;

        public IDefinitionsSecurity DefinitionSecurity
        {
            get => _registry.DefinitionsPackageRegistry.ModelObjectsFactory.CreateDefinitionsSecurity(Data.DefinitionSecurity);
            set => Data.DefinitionSecurity = value?.Data;
        }

        public IRole Subject
        {
            get => _registry.SecurityModelRegistry.ModelObjectsFactory.CreateRole(Data.Subject);
            set => Data.Subject = value?.Data;
        }

        public DefinitionRight(IDefinitionRightData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Runs the base handling first. It then raises a change for the wrapper property that
        /// matches DefinitionSecurity or Subject on the data; any other member name is left to the
        /// base alone.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Data.DefinitionSecurity):
                    OnPropertyChanged(nameof(DefinitionSecurity));
                    return;
                case nameof(Data.Subject):
                    OnPropertyChanged(nameof(Subject));
                    return;
            }
        }
    }
}
