/*
 * Wraps a comparing-condition data record as a model object that exposes its definition, the
 * definition end it applies to, and two calculated values, Name and IsMandatory, both read from
 * that definition. The definition and the compatibility condition are rebuilt through the search
 * package's object factory on every read; only the chosen definition end and the two calculated
 * members are cached. Each calculated member is created on its first read from a derive function
 * and a subscribe function that proxies the member of the same name on the definition. The
 * registry must provide the search package registry and the common members factory before any of
 * these properties is read.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public abstract class ComparingCondition : ModelObject, IComparingCondition
    {
        #region Fields

        /// <summary>
        /// Kept apart from the base so this class and subclasses can reach both the search package
        /// registry and the common model registry.
        /// </summary>
        protected readonly IPropertiesModelRegistry Registry;

        /// <summary>
        /// Cache for ComparingConditionDefinitionEnd; it stays null until the first read of that
        /// property.
        /// </summary>
        private IComparingConditionDefinitionEnd _comparingConditionDefinitionEnd;

        private ICalculatedMember<bool> _isMandatoryMember;

        private ICalculatedMember<string> _nameMember;

        #endregion

        #region Constructors

        protected ComparingCondition(IComparingConditionData comparingCondition, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(comparingCondition, subscriptionsManager, registry)
        {
            Registry = registry;
        }

        #endregion

        /// <summary>
        /// Builds a new wrapper from Data.CompatibilityCondition on each read; the cast throws if
        /// the factory returns a type that is not an ICompatibilityCondition.
        /// </summary>
        private ICompatibilityCondition CompatibilityCondition
        {
            get
            {
                return (ICompatibilityCondition) Registry.SearchPackageRegistry.ModelObjectsFactory.Create(Data.CompatibilityCondition);
            }
        }

        #region Implementation of IComparingCondition

        /// <summary>
        /// Hides the base Data with a typed view; the cast relies on the base holding the
        /// IComparingConditionData given to the constructor.
        /// </summary>
        public new IComparingConditionData Data
        {
            get { return (IComparingConditionData) base.Data; }
        }

        public IComparingConditionDefinition ComparingConditionDefinition
        {
            // Not cached, so every read asks the factory for a definition object.
            get { return Registry.SearchPackageRegistry.ModelObjectsFactory.CreateComparingConditionDefinition(Data.ComparingConditionDefinition); }
        }

        public IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd
        {
            // Resolved once: if the compatibility condition's link end is the source, the
            // definition's Source side is used, otherwise its Destination side; later changes to
            // IsSource are not picked up while the cached value is non-null.
            get { return _comparingConditionDefinitionEnd ?? (_comparingConditionDefinitionEnd = CompatibilityCondition.LinkDefinitionEnd.IsSource ? ComparingConditionDefinition.Source : ComparingConditionDefinition.Destination); }
        }

        #endregion

        #region Implementation of IUserOptionsForComparingCondition

        private IMembersFactory MembersFactory
        {
            get
            {
                return Registry.CommonModelRegistry.MembersFactory;
            }
        }

        public bool IsEnabled
        {
            get { return Data.IsEnabled; }
            // Writes straight through to the data record.
            set { Data.IsEnabled = value; }
        }

        public bool IsMandatory
        {
            get
            {
                if (_isMandatoryMember == null)
                {
                    // Created on first read and then reused, so the derive and subscribe delegates
                    // are bound only once per instance.
                    _isMandatoryMember = MembersFactory.CreateCalculatedMember(this, 
                                                                               DeriveIsMandatory, 
                                                                               nameof(IsMandatory), 
                                                                               SubscribeIsMandatory);
                }
                return _isMandatoryMember.Value;
            }
        }

        public string Name
        {
            get
            {
                if (_nameMember == null)
                {
                    _nameMember = MembersFactory.CreateCalculatedMember(this, 
                                                                        DeriveName, 
                                                                        nameof(Name),
                                                                        SubscribeName);
                }
                return _nameMember.Value;
            }
        }

        #endregion

        private IPublisher SubscribeName()
        {
            // A single publisher proxying the definition's Name member drives this calculated
            // member.
            return new MemberProxy(ComparingConditionDefinition, nameof(Name));
        }

        private string DeriveName()
        {
            // Throws InvalidCastException if the definition does not implement
            // IAbleToHaveChangeableName.
            return ((IAbleToHaveChangeableName) ComparingConditionDefinition).Name;
        }

        private IList<IPublisher> SubscribeIsMandatory()
        {
            // The IsMandatory member depends on exactly one publisher, the definition's own
            // IsMandatory member.
            return new IPublisher[]
                   {
                       new MemberProxy(ComparingConditionDefinition, nameof(IsMandatory))
                   };
        }

        private bool DeriveIsMandatory()
        {
            return ComparingConditionDefinition.IsMandatory;
        }
    }
}
