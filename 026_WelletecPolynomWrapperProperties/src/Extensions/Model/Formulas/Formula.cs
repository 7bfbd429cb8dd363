/*
 * Wraps an IFormulaData record as a model object. Name, Body, Description, Id and the owner node
 * pass through to the data, while Code is derived from and written back to the "Formula.Code"
 * string attribute. Collections are wrapped by members from MembersFactory, cached in
 * weak-reference fields and rebuilt when needed. Evaluation goes to FormulaEvaluator or
 * EvaluationPropertyInfo, and rights come from the registry's shared DefinitionsSecurity data.
 * ProcessMemberChangedEvent turns data member changes into property-change notifications.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Concurrency.Package;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

    public class Formula :
        ModelObject,
        IFormula
    {
        /// <summary>
        /// Gives access to the common registry, the formulas package registry and definitions
        /// security; every derived member and factory call goes through it.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        #region Constructor

        public Formula(IFormulaData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;

            // Both behaviors receive this instance, so they are built in the constructor after the
            // base has attached the data and before any Code access needs them.
            _stringAttributeOwnerBehavior = _registry.CommonModelRegistry.ModelObjectsFactory
                .CreateStringAttributeOwnerBehavior(this);
            _codeableApiObjectBehavior = registry.CommonModelRegistry.ModelObjectsFactory
                                         .CreateAbleToHaveCodeBehavior(this);
        }

        #endregion

        #region IFormula Members Implementation

        /// <summary>
        /// Only IFormulaData is accepted by the constructor and passed to the base, which is what
        /// this cast depends on.
        /// </summary>
        public new IFormulaData Data => (IFormulaData)base.Data;

        #region IAbleToHaveName Members Implementation

        public string Name
        {
            get => Data.Name;
            set
            {
                // Square brackets become underscores before storing, so "a[1]" is saved as "a_1_".
                // A null value throws here and never reaches the data.
                Data.Name = value.Replace('[', '_').Replace(']', '_');
            }
        }

        #endregion

        public string Body
        {
            get => Data.Body;
            set => Data.Body = value;
        }

        #region IAbleToHaveCode Members Implementation

        /// <summary>
        /// Built on first use and then held strongly, unlike the weak-referenced collection
        /// members. Reads run DeriveCode and writes run ReverseDeriveCode. StringAttributes is the
        /// publisher, so a change to the attributes makes the code be computed again.
        /// </summary>
        private ICalculatedMember<string> CodeMember => _codeMember ??= MembersFactory.CreateCalculatedMember
        (
            owner: this,
            getValueFunc: DeriveCode,
            propertyName: "Code",
            getPublisherFunc: SubscribeCode,
            setValueFunc: ReverseDeriveCode
        );

        public string Code
        {
            get => CodeMember.Value;
            set => CodeMember.Value = value;
        }

        #endregion

        #region IAbleToHaveDescription Members Implementation

        public string Description
        {
            get => Data.Description;
            set => Data.Description = value;
        }

        #endregion

        /// <summary>
        /// Recomputed from AppointedFormulas through DeriveAllAppointers; SubscribeAllAppointers
        /// makes that collection the change source.
        /// </summary>
        public IModelCollection<IFormulaAppointer> AllAppointers =>
            MembersFactory.EnsureCalculatedCollectionMember<IFormulaAppointer>(
                ref _allAppointersMember,
                this,
                DeriveAllAppointers,
                SubscribeAllAppointers,
                "AllAppointers").Collection;

        /// <summary>
        /// The field is passed by reference so the wrapper member over Data.AppointedFormulas can
        /// be kept there between calls.
        /// </summary>
        public IModelCollection<IAppointedFormula> AppointedFormulas => MembersFactory
            .EnsureStoredCollectionMember<IAppointedFormulaData, IAppointedFormula>(
            ref _appointedFormulasMember, Data.AppointedFormulas, this, "AppointedFormulas").Collection;

        public IModelCollection<IOwnerFormula> InOwnerFormulas => MembersFactory
            .EnsureStoredCollectionMember<IOwnerFormulaData, IOwnerFormula>(
            ref _inOwnerFormulasMember, Data.InOwnerFormulas, this, "InOwnerFormulas").Collection;

        public IFormulaGroup OwnerGroup
        {
            // A catalog node wrapper is produced from Data.OwnerNode on every read. Setting null
            // clears the owner node.
            get => _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormulaCatalogNode(Data.OwnerNode);
            set => Data.OwnerNode = value?.Data;
        }

        public IModelCollection<IFormulaParameter> Parameters => MembersFactory
            .EnsureStoredCollectionMember<IFormulaParameterData, IFormulaParameter>(
            ref _parametersMember, Data.Parameters, this, "Parameters").Collection;

        /// <summary>
        /// The index comes from the underlying data list and matches the parameter's Data, not the
        /// wrapper.
        /// </summary>
        public int ParametersIndexOf(IFormulaParameter formulaParameter) => Data.Parameters.IndexOf(formulaParameter.Data);

        /// <summary>
        /// The move is applied to the data list directly. The Parameters wrapper learns of it only
        /// through its own link to that list.
        /// </summary>
        public void ParametersMove(int oldIndex, int newIndex) => Data.Parameters.Move(oldIndex, newIndex);

        #endregion

        #region IStringAttributeOwner Members Implementation

        IStringAttributeOwnerData IStringAttributeOwner.Data => Data;

        public IModelCollection<IStringAttribute> StringAttributes => MembersFactory
            .EnsureStoredCollectionMember<IStringAttributeData, IStringAttribute>(
            ref _stringAttributesMember,
            Data.StringAttributes, 
            this,
            "StringAttributes").Collection;

        /// <summary>
        /// Nothing is added to StringAttributes here. The attribute is attached by setting its
        /// owner, and the collection reflects that through the data.
        /// </summary>
        public void AddStringAttribute(IStringAttribute attribute)
        {
            attribute.StringAttributeOwner = this;
        }
        #endregion

        #region IFormula Members Implementation

        #region IPropertiesEvaluatable Members Implementation

        /// <summary>
        /// Without a property definition, this overload evaluates through the private evaluator
        /// constructor that takes only the definition type.
        /// </summary>
        public IPropertyValueCommon TestEvaluate(PropertyDefinitionType propertyDefinitionType, IPropertyOwner owner = null)
        {
            return Evaluate(owner, propertyDefinitionType);
        }

        public IPropertyValueCommon TestEvaluate(IPropertyDefinition propDef, IPropertyOwner owner = null)
        {
            return Evaluate(owner, propDef);
        }

        /// <summary>
        /// The definition type is read from propDef.Meta, so propDef must not be null.
        /// </summary>
        public IPropertyValueCommon Evaluate(IPropertyOwner owner, IPropertyDefinition propDef)
        {
            var evaluator = new FormulaEvaluator(owner, this, propDef, _registry);
            return evaluator.Evaluate(propDef.Meta.PropertyDefinitionType);
        }

        public IPropertyValueCommon Evaluate(IContractProperty property)
        {
            // The property is set through the initializer before Evaluate is called on the info
            // object.
            var info = new EvaluationPropertyInfo(_registry, SubscriptionsManager)
            {
                Property = property
            };
            return info.Evaluate(this);
        }

        #endregion

        public void MoveTo(IFormulaGroup formulaGroup)
        {
            OwnerGroup = formulaGroup;
        }

        public bool CanMoveTo(IFormulaGroup formulaGroup)
        {
            // object.Equals treats two nulls as equal, so a formula with no group cannot be moved
            // to a null group.
            return !Equals(OwnerGroup, formulaGroup);
        }

        public IFormula CopyTo(IFormulaGroup formulaGroup, string nameOfCopy)
        {
            // The copy uses this formula's storage type. Only description, body and parameters
            // follow; code, string attributes, appointments and Id are not copied.
            var formulaCopy = _registry.FormulasPackageRegistry.CreateFormula(StorageType, formulaGroup, nameOfCopy);
            formulaCopy.Description = Description;
            formulaCopy.Body = Body;

            foreach (var parameter in Parameters)
            {
                // Each parameter is recreated under the copy with its name, then its body and
                // position are set. For example, parameters P1 at 0 and P2 at 1 appear in the copy
                // with the same positions.
                var copyParam = _registry.FormulasPackageRegistry.CreateFormulaParameter(formulaCopy.StorageType, formulaCopy, parameter.Name);
                copyParam.Body = parameter.Body;
                copyParam.Position = parameter.Position;
            }
            return formulaCopy;
        }
        #endregion

        #region IObjectWithCalculatableRight Members Implementation

        public Right? CalculateRight()
        {
            // On the first call a provider is subscribed to the shared security data so later
            // right changes raise events. The returned right is the same for every formula.
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
            }

            return _registry.DefinitionsSecurity.Data.Right;
        }

        #endregion

        #region IDeleteable Members Implementation

        public void Delete()
        {
            Data.PrivateDelete();
        }

        #endregion

        private IEnumerable<IFormulaAppointer> DeriveAllAppointers()
        {
            // If one appointer appoints this formula for several targets, it appears only once.
            return AppointedFormulas.Select(t => t.FormulaAppointer).Distinct();
        }

        #region IAbleToHaveCode Members

        private string DeriveCode()
        {
            // Returns null when no "Formula.Code" attribute is assigned.
            return _stringAttributeOwnerBehavior.GetAssignedStringAttribute("Formula.Code")
                ?.Value;
        }

        private bool ReverseDeriveCode(string value)
        {
            // Both checks run before AssignStringAttribute, so the assignment is reached only
            // after the value passes the format and uniqueness checks against the common registry.
            _codeableApiObjectBehavior.CheckCodeValid(value);
            var logic = _registry.CommonModelRegistry;
            _stringAttributeOwnerBehavior.CheckAssignedStringAttributeUnique(logic, "Formula.Code", value);
            return _stringAttributeOwnerBehavior.AssignStringAttribute(logic, "Formula.Code", value);
        }

        #endregion

        private IPublisher SubscribeAllAppointers()
        {
            return AppointedFormulas;
        }

        private IPublisher SubscribeCode()
        {
            return StringAttributes;
        }

        public override void SignAllDerived()
        {
            base.SignAllDerived();

            // Reading CodeMember creates it if needed. Its value is subscribed in addition to what
            // the base signs.
            CodeMember.SubscribeValue();
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // Data member names are turned into property names. OwnerNode is reported as
            // OwnerGroup, and other names are left to the base.
            switch (memberName)
            {
                case "Name":
                    OnPropertyChanged(memberName);
                    break;
                case "Body":
                    OnPropertyChanged(memberName);
                    break;
                case "Description":
                    OnPropertyChanged(memberName);
                    break;
                case "OwnerNode":
                    OnPropertyChanged(nameof(OwnerGroup));
                    break;
            }
        }
        #region Private

        private IPropertyValueCommon Evaluate(
            IPropertyOwner owner,
            PropertyDefinitionType propertyDefinitionType)
        {
            // This constructor has no property definition; it is the path used by the type-only
            // TestEvaluate.
            var evaluator = new FormulaEvaluator(owner, this, _registry);
            return evaluator.Evaluate(propertyDefinitionType);
        }

        #endregion

        #region IFormula Members

        public IBaseGroup OwnerBaseGroup
        {
            get => OwnerGroup;
            // A group that is not an IFormulaGroup throws InvalidCastException; null passes and
            // clears the owner.
            set => OwnerGroup = (IFormulaGroup)value;
        }

        /// <summary>
        /// Every formula in the package registry counts as a sibling, whatever group it is in.
        /// </summary>
        public IEnumerable<ICodeableApiObject> Siblings => _registry.FormulasPackageRegistry.AllFormulas;

        #endregion

        #region IAbleToHavedId Members

        public Guid Id
        {
            get => Data.Id;
            set => Data.Id = value;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Weak references let the wrapper members be collected; the Ensure calls above can then
        /// rebuild them from the same data collections.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IAppointedFormula>> _appointedFormulasMember;
        private WeakReference<IStoredCollectionMember<IOwnerFormula>> _inOwnerFormulasMember;
        private WeakReference<IStoredCollectionMember<IFormulaParameter>> _parametersMember;

        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        private readonly IStringAttributeOwnerBehavior _stringAttributeOwnerBehavior;

        private WeakReference<IStoredCollectionMember<IStringAttribute>> _stringAttributesMember;

        private ICalculatedMember<string> _codeMember;
        private WeakReference<ICalculatedCollectionMember<IFormulaAppointer>> _allAppointersMember;

        private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
        #endregion
    }
}
