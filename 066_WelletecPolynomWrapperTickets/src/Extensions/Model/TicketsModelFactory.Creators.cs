using System;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    /// <summary>
    /// The creators of the security, property definition, ownership, search, scope and restricted
    /// list objects that the type switch in Create calls and the wrapper registries ask this factory
    /// for; each builds the model object over its data, cached by Ensure like the others.
    /// </summary>
    public partial class TicketsModelFactory
    {
        public IContractPropValue CreateContractPropValue(IContractPropValueData data)
        {
            return Ensure(data, () => new ContractPropValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ICustomTableSettings CreateCustomTableSettings()
        {
            return new CustomTableSettings(_propertiesModelRegistry, _subscriptionsManager);
        }

        public IDirectPropValue CreateDirectPropValue(IDirectPropValueData data)
        {
            return Ensure(data, () => new DirectPropValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IHierarchicalTableSettings CreateHierarchicalTableSettings()
        {
            return new HierarchicalTableSettings(_propertiesModelRegistry, _subscriptionsManager);
        }

        public IInheritableTableSettings CreateInheritableTableSettings(IInheritableTableSettingsData data)
        {
            return Ensure(data, () => new InheritableTableSettings(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IPropertyImplementation CreatePropertyImplementation(IPropertyImplementationData data)
        {
            return Ensure(data, () => new PropertyImplementation(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IPropertyValueOwnerBehavior CreatePropertyValueOwnerBehavior(IPropertyOwner owner)
        {
            return new PropertyValueOwnerBehavior(owner, _subscriptionsManager, _propertiesModelRegistry);
        }

        public IStringPropertyValue CreateStringPropertyValue(IStringPropertyValueData data)
        {
            return Ensure(data, () => new StringPropertyValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ITableColumnDefinition CreateTableColumnDefinition(ITableColumnDefinitionData data)
        {
            return Ensure(data, () => new TableColumnDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IUniqueConceptPropertyValue CreateUniqueContractPropertyValue(IUniqueContractPropertyValueData data)
        {
            return Ensure(data, () => new UniqueConceptPropertyValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IUserTableSettings CreateUserTableSettings(IUserTableSettingsData data)
        {
            return Ensure(data, () => new UserTableSettings(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IColorPropertyDefinition CreateColorPropertyDefinition(IColorPropertyDefinitionData data)
        {
            return Ensure(data, () => new ColorPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IDateTimePropertyDefinition CreateDateTimePropertyDefinition(IDateTimePropertyDefinitionData data)
        {
            return Ensure(data, () => new DateTimePropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IDoublePropertyDefinition CreateDoublePropertyDefinition(IDoublePropertyDefinitionData data)
        {
            return Ensure(data, () => new DoublePropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumBoolItem CreateEnumBoolItem(IEnumBoolItemData data)
        {
            return Ensure(data, () => new EnumBoolItem(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumBoolPropertyDefinition CreateEnumBoolPropertyDefinition(IEnumBoolPropertyDefinitionData data)
        {
            return Ensure(data, () => new EnumBoolPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumDoubleItem CreateEnumDoubleItem(IEnumDoubleItemData data)
        {
            return Ensure(data, () => new EnumDoubleItem(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumDoublePropertyDefinition CreateEnumDoublePropertyDefinition(IEnumDoublePropertyDefinitionData data)
        {
            return Ensure(data, () => new EnumDoublePropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumIntItem CreateEnumIntItem(IEnumIntItemData data)
        {
            return Ensure(data, () => new EnumIntItem(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumIntPropertyDefinition CreateEnumIntPropertyDefinition(IEnumIntPropertyDefinitionData data)
        {
            return Ensure(data, () => new EnumIntPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumPropertyDefinition CreateEnumPropertyDefinition(IEnumPropertyDefinitionData data)
        {
            return Ensure(data, () => new EnumPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumPropertyDefinitionItem CreateEnumPropertyDefinitionItem(IEnumPropertyDefinitionItemData data)
        {
            return Ensure(data, () => new EnumPropertyDefinitionItem(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumStringItem CreateEnumStringItem(IEnumStringItemData data)
        {
            return Ensure(data, () => new EnumStringItem(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IEnumStringPropertyDefinition CreateEnumStringPropertyDefinition(IEnumStringPropertyDefinitionData data)
        {
            return Ensure(data, () => new EnumStringPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IGuidPropertyDefinition CreateGuidPropertyDefinition(IGuidPropertyDefinitionData data)
        {
            return Ensure(data, () => new GuidPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IImagePropertyDefinition CreateImagePropertyDefinition(IImagePropertyDefinitionData data)
        {
            return Ensure(data, () => new ImagePropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IIntegerPropertyDefinition CreateIntegerPropertyDefinition(IIntegerPropertyDefinitionData data)
        {
            return Ensure(data, () => new IntegerPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IOpticPropertyDefinition CreateOpticPropertyDefinition(IOpticPropertyDefinitionData data)
        {
            return Ensure(data, () => new OpticPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IPropDefCatalog CreatePropertyDefinitionCatalog(IPropDefCatalogData data)
        {
            return Ensure(data, () => new PropDefCatalog(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IPropDefGroup CreatePropertyDefinitionCatalogNode(IPropDefGroupData data)
        {
            return Ensure(data, () => new PropDefGroup(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        // Abstract kind (Create's switch sends every item here): built as its concrete kind.
        public IRowPropertyDefinitionItem CreateRowPropertyDefinitionItem(IRowPropertyDefinitionItemData data)
        {
            return data switch
            {
                null => null,
                IEnumBoolItemData item => CreateEnumBoolItem(item),
                IEnumDoubleItemData item => CreateEnumDoubleItem(item),
                IEnumIntItemData item => CreateEnumIntItem(item),
                IEnumStringItemData item => CreateEnumStringItem(item),
                IEnumPropertyDefinitionItemData item => CreateEnumPropertyDefinitionItem(item),
                ISetPropertyDefinitionItemData item => CreateSetPropertyDefinitionItem(item),
                _ => throw new NotSupportedException(data.GetType().FullName)
            };
        }

        public IRtfPropertyDefinition CreateRtfPropertyDefinition(IRtfPropertyDefinitionData data)
        {
            return Ensure(data, () => new RtfPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ISetPropertyDefinition CreateSetPropertyDefinition(ISetPropertyDefinitionData data)
        {
            return Ensure(data, () => new SetPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ISetPropertyDefinitionItem CreateSetPropertyDefinitionItem(ISetPropertyDefinitionItemData data)
        {
            return Ensure(data, () => new SetPropertyDefinitionItem(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IStringPropertyDefinition CreateStringPropertyDefinition(IStringPropertyDefinitionData data)
        {
            return Ensure(data, () => new StringPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ITablePropertyDefinition CreateTablePropertyDefinition(ITablePropertyDefinitionData data)
        {
            return Ensure(data, () => new TablePropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ITablePropertyDefinitionColumn CreateTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData data)
        {
            return Ensure(data, () => new TablePropertyDefinitionColumn(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        public ITablePropertyRow CreateTablePropertyRow(ITablePropertyRowData data)
        {
            return Ensure(data, () => new TablePropertyRow(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        public ITablePropertyValue CreateTablePropertyValue(ITablePropertyValueData data)
        {
            return Ensure(data, () => new TablePropertyValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ITablePropertyValueColumn CreateTablePropertyValueColumn(ITablePropertyValue ownerValue, ITablePropertyDefinitionColumn column)
        {
            return new TablePropertyValueColumn(ownerValue, column, _subscriptionsManager, _propertiesModelRegistry);
        }

        public ITablePropertyValueColumnStored CreateTablePropertyValueColumnStored(ITablePropertyValueColumnData data)
        {
            return Ensure(data, () => new TablePropertyValueColumnStored(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        public ILinkScopeBehavior CreateLinkScopeBehavior(ILinkScope linkScope)
        {
            return new LinkScopeBehavior(linkScope, _propertiesModelRegistry);
        }

        public IPropertyValueOwnersScopeBehavior CreatePropertyValueOwnersScopeBehavior(IPropertyOwnerScope scope)
        {
            return new PropertyValueOwnersScopeBehavior(scope, _propertiesModelRegistry);
        }

        public IComparingConditionDefinition CreateComparingConditionDefinition(IComparingConditionDefinitionData data)
        {
            return Ensure(data, () => new ComparingConditionDefinition(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        public IComparingConditionDefinitionEnd CreateComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData data)
        {
            return Ensure(data, () => new ComparingConditionDefinitionEnd(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        public IComparingConditionForElement CreateComparingConditionForElement(IComparingConditionForPropertyOwnerData data)
        {
            return Ensure(data, () => new ComparingConditionForElement(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IComparingConditionForPropValue CreateComparingConditionForPropValue(IComparingConditionForPropValueData data)
        {
            return Ensure(data, () => new ComparingConditionForPropValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ICompatibilityConditionForElement CreateCompatibilityConditionForElement(ICompatibilityConditionForPropertyOwnerData data)
        {
            return Ensure(data, () => new CompatibilityConditionForElement(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ICompatibilityConditionForPropValue CreateCompatibilityConditionForPropValue(ICompatibilityConditionForPropValueData data)
        {
            return Ensure(data, () => new CompatibilityConditionForPropValue(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IComplexCondition CreateComplexCondition(IComplexConditionData data)
        {
            return Ensure(data, () => new ComplexCondition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IPropertySource CreatePropertySource(IPropertySourceData data)
        {
            return Ensure(data, () => new PropertySource(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public ISimpleCondition CreateSimpleCondition(ISimpleConditionData data)
        {
            return Ensure(data, () => new SimpleCondition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IStoredCondition CreateStoredCondition(IStoredConditionData data)
        {
            return Ensure(data, () => new StoredCondition(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        public IDepartment CreateDepartment(IDepartmentData data)
        {
            return Ensure(data, () => new Department(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager, _rtfTools));
        }

        public IPosition CreatePosition(IPositionData data)
        {
            return Ensure(data, () => new Position(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager, _rtfTools));
        }

        public IRole CreateRole(IRoleData data)
        {
            return Ensure(data, () => new Role(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager, _rtfTools));
        }

        public IUser CreateUser(IUserData data)
        {
            return Ensure(data, () => new User(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager, _databaseTools, _rtfTools));
        }

        public IUserOptions CreateUserOptions(IUserOptionsData data)
        {
            return Ensure(data, () => new UserOptions(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager));
        }

        public IBinaryPropertyDefinition CreateBinaryPropertyDefinition(IBinaryPropertyDefinitionData data)
        {
            return Ensure(data, () => new BinaryPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        public IBooleanPropertyDefinition CreateBooleanPropertyDefinition(IBooleanPropertyDefinitionData data)
        {
            return Ensure(data, () => new BooleanPropertyDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        // Abstract kind (Create's switch sends every definition here): built as its concrete kind.
        public IPropertyDefinition CreatePropertyDefinition(IPropertyDefinitionData data)
        {
            return data switch
            {
                null => null,
                IEnumBoolPropertyDefinitionData d => CreateEnumBoolPropertyDefinition(d),
                IEnumDoublePropertyDefinitionData d => CreateEnumDoublePropertyDefinition(d),
                IEnumIntPropertyDefinitionData d => CreateEnumIntPropertyDefinition(d),
                IEnumStringPropertyDefinitionData d => CreateEnumStringPropertyDefinition(d),
                IEnumPropertyDefinitionData d => CreateEnumPropertyDefinition(d),
                ISetPropertyDefinitionData d => CreateSetPropertyDefinition(d),
                IRtfPropertyDefinitionData d => CreateRtfPropertyDefinition(d),
                IStringPropertyDefinitionData d => CreateStringPropertyDefinition(d),
                IBinaryPropertyDefinitionData d => CreateBinaryPropertyDefinition(d),
                IBooleanPropertyDefinitionData d => CreateBooleanPropertyDefinition(d),
                IColorPropertyDefinitionData d => CreateColorPropertyDefinition(d),
                IDateTimePropertyDefinitionData d => CreateDateTimePropertyDefinition(d),
                IDoublePropertyDefinitionData d => CreateDoublePropertyDefinition(d),
                IGuidPropertyDefinitionData d => CreateGuidPropertyDefinition(d),
                IImagePropertyDefinitionData d => CreateImagePropertyDefinition(d),
                IIntegerPropertyDefinitionData d => CreateIntegerPropertyDefinition(d),
                IOpticPropertyDefinitionData d => CreateOpticPropertyDefinition(d),
                ITablePropertyDefinitionData d => CreateTablePropertyDefinition(d),
                _ => throw new NotSupportedException(data.GetType().FullName)
            };
        }

        public IEnumWithDescriptionItem CreateEnumWithDescriptionItem(IEnumWithDescriptionItemData data)
        {
            return (IEnumWithDescriptionItem)Create(data);
        }

        public ISimpleRowPropertyDefinitionItem CreateSimpleRowPropertyDefinitionItem(ISimpleRowPropertyDefinitionItemData data)
        {
            return (ISimpleRowPropertyDefinitionItem)Create(data);
        }
    }
}
