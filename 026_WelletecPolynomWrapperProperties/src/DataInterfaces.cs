// Interfaces of the generated *Data classes that no file of the part declares: the members the class exposes.
using System;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Properties
{
    public partial interface IEnumWithDescriptionPropertyValueData : IRowPropertyValueData
    {

    }

    public partial interface IRowPropertyDefinitionItemData : ICoreObject
    {
        void Delete();
        Guid Id { get; set; }
    }

    public partial interface IDefinitionData : ICoreObject, Welletec.Polynom.Wrapper.Common.IPersistentPublisherData, Welletec.Polynom.Wrapper.Common.IStringAttributeOwnerData
    {
        void Delete();
        string Description { get; set; }
        Guid Id { get; set; }
        string AbsoluteCode { get; set; }
        ICoreObjectWrapperCollection<IPersistentSubscriberData> PersistentSubscribers { get; }
        IPersistentSubscriptionData EnsureRolePersistentSubscribers(IPersistentSubscriberData obj);
        IPersistentSubscriptionData GetRolePersistentSubscribers(IPersistentSubscriberData obj);
        bool RemoveRolePersistentSubscribers(IPersistentSubscriberData obj);
        ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData { get; }
        ICoreObjectWrapperCollection<IStringAttributeData> StringAttributes { get; }
    }

    public partial interface ILinkDefCatalogData : IDefinitionCatalogData
    {

    }

    public partial interface IFavoritesGroupData : IBaseGroupData, Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemData, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData
    {
        ICoreObjectWrapperCollection<IAbleToBeFavoriteData> Favorite { get; }
        IFavoritesStructureItemFavorite EnsureRoleFavorite(IAbleToBeFavoriteData obj);
        IFavoritesStructureItemFavorite GetRoleFavorite(IAbleToBeFavoriteData obj);
        bool RemoveRoleFavorite(IAbleToBeFavoriteData obj);
        ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite { get; }
        IStoredConditionData ScopeStoredCondition { get; set; }
    }

    public partial interface IFavoritesCatalogData : IBaseCatalogData, Welletec.Polynom.Wrapper.Security.IFavoritesCatalogFromSecurityData, IOwnerScopeData, IFavoritesStructureItemData
    {
        Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData> Favorite { get; }
        Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite EnsureRoleFavorite(Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData obj);
        Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite GetRoleFavorite(Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData obj);
        bool RemoveRoleFavorite(Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData obj);
        Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite { get; }
        IStoredConditionData ScopeStoredCondition { get; set; }
        Welletec.Polynom.Wrapper.Security.IUserOptionsData UserOptions { get; set; }
    }

    public partial interface ISimpleRowPropertyDefinitionData : IRowPropertyDefinitionData
    {

    }

    public partial interface IPropDefCatalogData : IDefinitionCatalogData
    {

    }

    public partial interface IMultiCatalogData : IBaseCatalogData, Welletec.Polynom.Wrapper.Properties.ICatalogWithSecurityData, Welletec.Polynom.Wrapper.Properties.IConceptAppointerData, Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData, Welletec.Polynom.Wrapper.Properties.IReferenceEntryData, Welletec.Polynom.Wrapper.Properties.IStructureItemWithSecurityData, Welletec.Polynom.Wrapper.Properties.IStructureItemWithTableSettingsData
    {
        string ClassId { get; set; }
        bool ReverseHierarchy { get; set; }
        ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData { get; }
        ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData { get; }
        ICoreObjectWrapperCollection<IConceptData> Concept { get; }
        IAppointedConceptData EnsureRoleConcept(IConceptData obj);
        IAppointedConceptData GetRoleConcept(IConceptData obj);
        bool RemoveRoleConcept(IConceptData obj);
        ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept { get; }
        IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj);
        IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj);
        bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj);
        ICoreObjectWrapperCollection<IReferenceData> EntryReference { get; }
        IReferenceEntryItemData EnsureRoleEntryReference(IReferenceData obj);
        IReferenceEntryItemData GetRoleEntryReference(IReferenceData obj);
        bool RemoveRoleEntryReference(IReferenceData obj);
        ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier { get; }
        IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj);
        IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj);
        bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj);
        ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData { get; }
        ICoreObjectWrapperCollection<IReferenceEntryItemData> ReferenceEntryItemData { get; }
        ICatalogSecurityStorableData Security { get; set; }
        IInheritableTableSettingsData TableSettings { get; set; }
        ICoreObjectWrapperCollection<IUserData> User { get; }
        IUserTableSettingsData EnsureRoleUser(IUserData obj);
        IUserTableSettingsData GetRoleUser(IUserData obj);
        bool RemoveRoleUser(IUserData obj);
        ICoreObjectWrapperCollection<IUserTableSettingsData> UserTableSettingsData { get; }
    }

    public partial interface IFormulaCatalogData : IBaseCatalogData
    {

    }

    public partial interface IEnumWithDescriptionPropertyDefinitionData : IRowPropertyDefinitionData
    {

    }

    public partial interface IDocumentGroupData : IMultiGroupData, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData, Welletec.Polynom.Wrapper.Properties.IStructureItemData
    {
        IStoredConditionData ScopeStoredCondition { get; set; }
    }

    public partial interface IRowPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface IPropDefGroupData : IDefinitionGroupData
    {

    }

    public partial interface IOpticPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface IIntegerPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface IImagePropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface IGuidPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface ICompatibilityConditionForPropValueData : ICompatibilityConditionData
    {

    }

    public partial interface ITablePropertyDefinitionData : IPropertyDefinitionData, Welletec.Polynom.Wrapper.Properties.IContractData, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData
    {
        ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySources { get; }
        ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData { get; }
        ICoreObjectWrapperCollection<IPropertyValueOwnerData> ContractRealizer { get; }
        IContractRealizationData EnsureRoleContractRealizer(IPropertyValueOwnerData obj);
        IContractRealizationData GetRoleContractRealizer(IPropertyValueOwnerData obj);
        bool RemoveRoleContractRealizer(IPropertyValueOwnerData obj);
        ICoreObjectWrapperCollection<ISimpleConditionData> InSearchCondition { get; }
        ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds { get; }
        ILinkDefinitionEndScopeData EnsureRoleLinkDefinitionEnds(ILinkDefinitionEndData obj);
        ILinkDefinitionEndScopeData GetRoleLinkDefinitionEnds(ILinkDefinitionEndData obj);
        bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEndData obj);
        ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData { get; }
        ICoreObjectWrapperCollection<IPropertySourceData> PropertySources { get; }
        IStoredConditionData ScopeStoredCondition { get; set; }
    }

    public partial interface IStringPropertyDefinitionData : ITextBasedPropertyDefinitionData
    {

    }

    public partial interface IGroupConceptRightStorableData : ICoreObject, IAbleToHaveConflictData
    {
        void Delete();
        System.Guid BigHash { get; set; }
        int Hash { get; set; }
        bool Read { get; set; }
        bool ReadWrite { get; set; }
        IStructureConceptSecurityData Security { get; set; }
        IRoleData Subject { get; set; }
    }

    public partial interface IDefinitionCatalogData : IBaseCatalogData
    {

    }

    public partial interface ICatalogRightStorableData : ICoreObject, Welletec.Polynom.Wrapper.Properties.IStructureRightData
    {
        void Delete();
        System.Guid BigHash { get; set; }
        bool CreatingDeleting { get; set; }
        int Hash { get; set; }
        bool Read { get; set; }
        bool ReadWrite { get; set; }
        IStructureSecurityData Security { get; set; }
        IRoleData Subject { get; set; }
    }

    public partial interface ITextBasedPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface ISimpleRowPropertyValueData : IRowPropertyValueData
    {

    }

    public partial interface IRtfPropertyDefinitionData : ITextBasedPropertyDefinitionData
    {

    }

    public partial interface ILinkDefGroupData : IDefinitionGroupData
    {

    }

    public partial interface IGroupRightStorableData : ICoreObject, Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, Welletec.Polynom.Wrapper.Properties.IStructureRightData
    {
        void Delete();
        System.Guid BigHash { get; set; }
        bool CreatingDeleting { get; set; }
        int Hash { get; set; }
        bool Read { get; set; }
        bool ReadWrite { get; set; }
        IStructureSecurityData Security { get; set; }
        Welletec.Polynom.Wrapper.Security.IRoleData Subject { get; set; }
    }

    public partial interface IComparingConditionForPropertyOwnerData : IComparingConditionData
    {

    }

    public partial interface IAllStandardReferencesData : ICoreObject, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData, Welletec.Polynom.Wrapper.Properties.IStructureItemData
    {
        string Name { get; set; }
        IStoredConditionData ScopeStoredCondition { get; set; }
        Guid Id { get; set; }
    }

    public partial interface IRowPropertyValueData : IPropValueData
    {

    }

    public partial interface IBooleanPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    public partial interface IBinaryPropertyDefinitionData : IPropertyDefinitionData
    {

    }

    // Model interfaces (mixins) the *Data classes list and no class of the part holds; their roles are in the *DataProxy classes.
    public partial interface IStructureItemData : ICoreObject
    {
    }

    public partial interface IPropertyOwnerData : ICoreObject
    {
    }

    public partial interface IStructureItemWithSecurityData : ICoreObject
    {
    }

    public partial interface ISinglePropertyValueOwnerData : ICoreObject
    {
    }

    public partial interface IClassificationItemData : ICoreObject
    {
    }

    public partial interface ITableSettingsBaseData : ICoreObject
    {
    }

    public partial interface IComparingConditionForPropValueData : IComparingConditionData, Welletec.Polynom.Wrapper.Properties.ICustomPropertyValueOwnerData, Welletec.Polynom.Wrapper.Properties.ISinglePropertyValueOwnerData
    {
    }
}
