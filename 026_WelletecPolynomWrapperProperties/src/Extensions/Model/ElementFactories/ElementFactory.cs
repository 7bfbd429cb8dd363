/*
 * Model wrapper around an element factory's data object that exposes its tables, string
 * attributes, template viewpoint table definitions and location contract property sources as
 * lazily built collection members. Its Code is a calculated member stored in the
 * "ElementFactory.Code" string attribute. Setting Code writes that attribute and then rebuilds
 * AbsoluteCode from the group's code, a colon and the factory code, and then tells every table to
 * refresh. New tables are created through the package registry, and each gets the first free
 * prefix of the form prefix, prefix1, prefix2 and so on. Access rights are read from the owning
 * group.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    public class ElementFactory :
        ModelObject,
        IElementFactory
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Collection members are held through weak references and rebuilt on access by
        /// EnsureStoredCollectionMember, which receives the field by ref.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IElementFactoryTable>> _elementFactoryTablesMember;
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _locationContractPropertySourceMember;
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
        private readonly IStringAttributeOwnerBehavior _stringAttributeOwnerBehavior;
        private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
        private WeakReference<IStoredCollectionMember<IStringAttribute>> _stringAttributesMember;
        protected IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;
        private WeakReference<IStoredCollectionMember<IViewpointTableDefinition>> _templateViewpointTableDefinitions;

        /// <summary>
        /// Base name for table prefixes; CorrectPrefixTable appends 1, 2 and so on when it is
        /// taken.
        /// </summary>
        private readonly string _prefixName = "prefix";
        private ICalculatedMember<string> _codeMember;

        public ElementFactory(
            IElementFactoryData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            // Both behaviors are bound to this instance; the code derivation, validation and
            // prefixing below go through them.
            _stringAttributeOwnerBehavior =
                _registry.CommonModelRegistry.ModelObjectsFactory.CreateStringAttributeOwnerBehavior(this);

            _codeableApiObjectBehavior =
                _registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveCodeBehavior(this);
        }

        /// <summary>
        /// Hides the base Data with the typed element factory data; the cast relies on the
        /// constructor having received IElementFactoryData.
        /// </summary>
        public new IElementFactoryData Data => (IElementFactoryData)base.Data;

        IStringAttributeOwnerData IStringAttributeOwner.Data => Data;

        public IModelCollection<IStringAttribute> StringAttributes
        {
            get
            {
                return MembersFactory.EnsureStoredCollectionMember(ref _stringAttributesMember,
                    Data.StringAttributes, this, nameof(StringAttributes)).Collection;
            }
        }

        public void AddStringAttribute(IStringAttribute attribute)
        {
            // An attribute is added by setting its owner, not by inserting it into
            // StringAttributes; the collection reflects the data relationship.
            attribute.StringAttributeOwner = this;
        }

        public IModelCollection<IElementFactoryTable> ElementFactoryTables
        {
            get
            {
                return MembersFactory.EnsureStoredCollectionMember(ref _elementFactoryTablesMember,
                    Data.ElementFactoryTables, this, nameof(ElementFactoryTables)).Collection;
            }
        }

        /// <summary>
        /// Each read builds a wrapper for the group's data through the registry's factory, so
        /// repeated reads need not return the same instance.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup Group =>
            (Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup)_registry.ModelObjectsFactory.Create(
                    Data.Group);

        public IModelCollection<IViewpointTableDefinition> TemplateViewpointTableDefinitions
        {
            get
            {
                return MembersFactory.EnsureStoredCollectionMember(ref _templateViewpointTableDefinitions,
                               Data.TemplateViewpointTableDefinitions, this, nameof(TemplateViewpointTableDefinitions))
                           .Collection;
            }
        }

        public IModelCollection<IContractPropertySource> LocationContractPropertySources
        {
            get
            {
                return MembersFactory.EnsureStoredCollectionMember(ref _locationContractPropertySourceMember,
                               Data.LocationContractPropertySource, this, nameof(LocationContractPropertySources))
                           .Collection;
            }
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Tries "prefix" first and recurses with a higher number while an existing table has that
        /// exact prefix. For example, with tables "prefix" and "prefix1", tries 0 and 1 fail and
        /// "prefix2" is returned.
        /// </summary>
        private string CorrectPrefixTable(int numberTry = 0)
        {
            string newPrefixTable = numberTry == 0 ? this._prefixName : $"{this._prefixName}{numberTry}";

            if (this.ElementFactoryTables.Any(t => t.Prefix.Equals(newPrefixTable)))
            {
                numberTry++;
                newPrefixTable = CorrectPrefixTable(numberTry);
            }

            return newPrefixTable;
        }

        public IElementFactoryTable CreateElementFactoryTable()
        {
            // The prefix is chosen before the table exists, so the new table is not yet in
            // ElementFactoryTables when prefixes are compared.
            string prefix = CorrectPrefixTable();
            return _registry.ElementFactoriesPackageRegistry.CreateElementFactoryTable(this, prefix);
        }

        public IViewpointTableDefinition CreateTemplateViewpointTableDefinition(Guid? id = null)
        {
            return _registry.ElementFactoriesPackageRegistry.CreateTemplateViewpointTableDefinition(this, id);
        }

        public void AddLocationContractPropertySource(IContractPropertySource cps)
        {
            // The link is made at the data level; Ensure suggests that adding an already linked
            // source does not add it twice.
            this.Data.EnsureRoleLocationContractPropertySource(cps.Data);
        }

        public void RemoveLocationContractPropertySource(IContractPropertySource cps)
        {
            this.Data.RemoveRoleLocationContractPropertySource(cps.Data);
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Besides the base handling, a change to the AbsoluteCode member is raised as a
            // property change, so listeners bound to AbsoluteCode are notified.
            if (memberName == nameof(AbsoluteCode))
            {
                this.OnPropertyChanged(nameof(AbsoluteCode));
            }
        }

        /// <summary>
        /// The subscription to the group's right changes is made once, on the first call that finds
        /// a group, for the group current at that time; later group changes do not resubscribe. A
        /// missing group gives a null right.
        /// </summary>
        public Right? CalculateRight()
        {
            IGroupData targetGroup = Group?.Data;

            if (_rightChangedEventProvider == null && targetGroup != null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(
                    this.SubscriptionsManager,
                    this);
                _rightChangedEventProvider.SubscribeFor(targetGroup);
            }

            return targetGroup?.Right;
        }

        #region Implementation of IAbleToHaveId

        public Guid Id
        {
            get => Data.Id;
            set => Data.Id = value;
        }

        #endregion

        #region Implementation of ICodeableApiObject

        public IEnumerable<ICodeableApiObject> Siblings => null;
        
        public string AbsoluteCode
        {
            get => Data.AbsoluteCode;
            set
            {
                // The data is written only when the value differs, so assigning an equal code does
                // nothing.
                if (AbsoluteCode != value)
                {
                    Data.AbsoluteCode = value;
                }
            }
        }

        /// <summary>
        /// Built on first use. DeriveCode supplies the value, the StringAttributes publisher
        /// returned by SubscribeCode triggers recalculation, and ReverseDeriveCode handles writes.
        /// </summary>
        private ICalculatedMember<string> CodeMember =>
            _codeMember ?? (_codeMember = MembersFactory.CreateCalculatedMember(
                                            this,
                                            DeriveCode,
                                            nameof(Code),
                                                                               SubscribeCode,
                                                                               ReverseDeriveCode));

        public string Code
        {
            get => CodeMember.Value;
            set
            {
                // The calculated member is written first because UpdateAbsoluteCode reads
                // this.Code; reversing the order would build the absolute code from the old value.
                CodeMember.Value = value;
                UpdateAbsoluteCode();
            }
        }

        #endregion

        public void UpdateAbsoluteCode()
        {
            IConcept conceptCode = _registry.ConceptsPackageRegistry.CodeConcept;

            IStringPropertyDefinition propDefCode = _registry.PropertyDefinitionsPackageRegistry.CodePropDef;
            // Only the code concept's property source that is not linked is used to read the
            // group's code.
            IConceptPropertySource conceptPropertySourceCode =
                conceptCode.GetConceptPropertySources(propDefCode)
                           .FirstOrDefault(f => !f.IsLinked);
            // When the group has no code value, groupCode is null and the += gives ":" followed by
            // the code. With group code "G1" and Code "EF" the string is "G1:EF", which is then
            // prefixed for the element factory type.
            String groupCode = ((IStringPropertyValue)Group.GetProperty(conceptPropertySourceCode, false)?.Value)?.Value;
            groupCode += ":" + this.Code;
            this.AbsoluteCode = _codeableApiObjectBehavior.GetPrefixedCode(AbleToHaveCodeType.ElementFactory, groupCode);

            // Tables are refreshed after AbsoluteCode is set, so they see the new value.
            foreach (var etf in ElementFactoryTables)
            {
                etf.OnElementFactoryCodeChanged();
            }
        }

        /// <summary>
        /// Rebuilds the absolute code from the group's current code; this needs to run whenever the
        /// group's code changes.
        /// </summary>
        public void OnGroupCodeChanged()
        {
            UpdateAbsoluteCode();
        }

        private string DeriveCode()
        {
            // The code is the value of the assigned ElementFactory.Code string attribute, or null
            // when none is assigned.
            return this._stringAttributeOwnerBehavior.GetAssignedStringAttribute(ElementFactoriesPackageRegistry.ElementFactoryCodeAttribute)?.Value;
        }

        private IPublisher SubscribeCode()
        {
            // The StringAttributes collection acts as the publisher, so any change to it makes the
            // calculated Code recalculate.
            return StringAttributes;
        }

        private bool ReverseDeriveCode(string value)
        {
            // The value is checked for validity and for uniqueness of the attribute in the common
            // registry before it is assigned; the result of the assignment is returned to the
            // calculated member.
            this._codeableApiObjectBehavior.CheckCodeValid(value);

            ICommonModelRegistry registry = _registry.CommonModelRegistry;
            this._stringAttributeOwnerBehavior.CheckAssignedStringAttributeUnique(registry, ElementFactoriesPackageRegistry.ElementFactoryCodeAttribute, value);
            return this._stringAttributeOwnerBehavior.AssignStringAttribute(registry, ElementFactoriesPackageRegistry.ElementFactoryCodeAttribute, value);
        }
    }
}
