/*
 * Translates object identifiers between the API side, where a type is an ObjectType enum value,
 * and the core engine side, where it is a short class id, keeping the object id unchanged. The
 * constructor builds a forward table from each ObjectType to a short id, inverts it into a reverse
 * table, and fails if two types share an id. The conversion methods in both directions pass empty
 * identifiers straight through and otherwise look the type up in the matching table.
 * GetFullMdmApiObjectIdentifier sorts arbitrary objects by what they implement and falls back to
 * generator-numbered identifiers cached per object. The injected generator is used twice: for type
 * ids while the tables are built, and later for object ids in that fallback.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Wrapper.Tickets;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Service.Internal
{
    /// <summary>
    /// Both dictionaries are only read after the constructor returns, so lookups need no locking;
    /// the one piece of state that changes afterwards is _otherIds, and every access to it goes
    /// through a lock.
    /// </summary>
    internal class ObjectIdMapper : Welletec.Polynom.Wrapper.FullMdm.Interfaces.IObjectIdMapper
    {
        /// <summary>
        /// The generator is dereferenced inside the dictionary initializer, so passing null fails
        /// here with a NullReferenceException at the first generator-backed entry rather than later
        /// at first use.
        /// </summary>
        public ObjectIdMapper(IObjectIdGenerator objectIdGenerator)
        {
            // Kept for the fallback branch of GetFullMdmApiObjectIdentifier, which draws fresh
            // object ids from it long after construction.
            _objectIdGenerator = objectIdGenerator;
            // Each entry takes its short id from one of two sources: the ShortClassId of a wrapper
            // data class's run-time class, or EnsureTypeId on the generator, keyed by a type name
            // string. Most generator entries use nameof on the enum member, so the name always
            // matches the member; TreeNode is registered as "TreeElement" and RestrictedListRole
            // as "RestrictedListRoleItem", so renaming those enum members leaves those names
            // unchanged. The collection initializer calls Add for each entry, so listing the same
            // ObjectType twice throws ArgumentException during construction. An ObjectType missing
            // from this list makes TryGetShortClassId return false and makes ToCoreIdentifier
            // throw KeyNotFoundException.
            _apiToCoreDictionary = new Dictionary<ObjectType, short>()
            {
                { ObjectType.User, UserData.RunTimeClass().ShortClassId },
                { ObjectType.Role, RoleData.RunTimeClass().ShortClassId },
                { ObjectType.Element, ElementData.RunTimeClass().ShortClassId },
                { ObjectType.MeasureEntity, MeasureEntityData.RunTimeClass().ShortClassId },
                { ObjectType.MeasureUnit, MeasureUnitData.RunTimeClass().ShortClassId },
                { ObjectType.IntegerPropertyDefinition, IntegerPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.DoublePropertyDefinition, DoublePropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.StringPropertyDefinition, StringPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.BooleanPropertyDefinition, BooleanPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.ColorPropertyDefinition, ColorPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.OpticPropertyDefinition, OpticPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.ImagePropertyDefinition, ImagePropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.BinaryPropertyDefinition, BinaryPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.RtfPropertyDefinition, RtfPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.DateTimePropertyDefinition, DateTimePropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.EnumPropertyDefinition, EnumPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.SetPropertyDefinition, SetPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.PropDefGroup, PropDefGroupData.RunTimeClass().ShortClassId },
                { ObjectType.Position, PositionData.RunTimeClass().ShortClassId },
                { ObjectType.Department, DepartmentData.RunTimeClass().ShortClassId },
                { ObjectType.IntegerPropertyValue, IntegerPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.DoublePropertyValue, DoublePropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.StringPropertyValue, StringPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.BooleanPropertyValue, BooleanPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.ColorPropertyValue, ColorPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.OpticPropertyValue, OpticPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.BinaryPropertyValue,BinaryPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.ImagePropertyValue,ImagePropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.RtfPropertyValue, RtfPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.EnumPropertyValue, EnumPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.SetPropertyValue, SetPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.DateTimePropertyValue, DateTimePropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.LinkDefinitionEnd, LinkDefinitionEndData.RunTimeClass().ShortClassId },
                { ObjectType.LinkDefinition, LinkDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.Concept, ConceptData.RunTimeClass().ShortClassId },
                { ObjectType.Group, GroupData.RunTimeClass().ShortClassId },
                { ObjectType.Catalog, CatalogData.RunTimeClass().ShortClassId },
                { ObjectType.TreeNode, objectIdGenerator.EnsureTypeId("TreeElement") },
                { ObjectType.ClassificationTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ClassificationTree)) },
                { ObjectType.PropDefClassificationTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.PropDefClassificationTree) ) },
                { ObjectType.LinkDefClassificationTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.LinkDefClassificationTree)) },
                { ObjectType.ConceptClassificationTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ConceptClassificationTree)) },
                { ObjectType.MeasureClassificationTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.MeasureClassificationTree)) },
                { ObjectType.ScopeTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ScopeTree)) },
                { ObjectType.Reference, ReferenceData.RunTimeClass().ShortClassId },
                { ObjectType.Link, LinkData.RunTimeClass().ShortClassId },
                { ObjectType.LinkDefGroup, LinkDefGroupData.RunTimeClass().ShortClassId },
                { ObjectType.SimpleCondition, SimpleConditionData.RunTimeClass().ShortClassId },
                { ObjectType.ComplexCondition, ComplexConditionData.RunTimeClass().ShortClassId },
                { ObjectType.PropertySource, PropertySourceData.RunTimeClass().ShortClassId },
                { ObjectType.ConceptPropertySource, ConceptPropertySourceData.RunTimeClass().ShortClassId },
                { ObjectType.Transaction, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.Transaction)) },
                { ObjectType.Property, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.Property)) },
                { ObjectType.AppointedConcept, AppointedConceptData.RunTimeClass().ShortClassId },
                { ObjectType.Table, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.Table)) },
                { ObjectType.TableColumn, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TableColumn))},
                { ObjectType.TableRow, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TableRow))},
                { ObjectType.LinkInstance, LinkInstanceData.RunTimeClass().ShortClassId},
                { ObjectType.LinkableEndsTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.LinkableEndsTree))},
                { ObjectType.ScopeClassificationTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ScopeClassificationTree))},
                { ObjectType.PropDefCatalog, PropDefCatalogData.RunTimeClass().ShortClassId },
                { ObjectType.LinkDefCatalog, LinkDefCatalogData.RunTimeClass().ShortClassId },
                { ObjectType.DocumentCatalog, DocumentCatalogData.RunTimeClass().ShortClassId },
                { ObjectType.DocumentGroup, DocumentGroupData.RunTimeClass().ShortClassId },
                { ObjectType.Document, DocumentData.RunTimeClass().ShortClassId },
                { ObjectType.File, FileData.RunTimeClass().ShortClassId },
                { ObjectType.GuidPropertyDefinition, GuidPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.GuidPropertyValue, GuidPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.EnumPropertyDefinitionItem, EnumPropertyDefinitionItemData.RunTimeClass().ShortClassId },
                { ObjectType.StatisticItem, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.StatisticItem))},
                { ObjectType.OverlappedAppointedConcept, OverlappedAppointedConceptData.RunTimeClass().ShortClassId },
                { ObjectType.SecurityManager, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.SecurityManager))},
                { ObjectType.SecurityTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.SecurityTree))},
                { ObjectType.ConceptPropertySourceTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ConceptPropertySourceTree))},
                { ObjectType.Storage, StorageData.RunTimeClass().ShortClassId },
                { ObjectType.ElementLinksTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ElementLinksTree))},
                { ObjectType.ReferenceSecurity, ReferenceSecurityData.RunTimeClass().ShortClassId },
                { ObjectType.ReferenceRight, ReferenceRightData.RunTimeClass().ShortClassId },
                { ObjectType.ViewpointCatalog, ViewpointCatalogData.RunTimeClass().ShortClassId },
                { ObjectType.ViewpointGroup, ViewpointGroupData.RunTimeClass().ShortClassId },
                { ObjectType.Viewpoint, ViewpointData.RunTimeClass().ShortClassId },

                { ObjectType.StructureConceptSecurity, StructureConceptSecurityData.RunTimeClass().ShortClassId },
                { ObjectType.StructureConceptRight, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.StructureConceptRight))},
                { ObjectType.OwnedDocument, OwnedDocumentData.RunTimeClass().ShortClassId },
                { ObjectType.GroupRight, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.GroupRight))},
                { ObjectType.StructureRight, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.StructureRight))},
                { ObjectType.BusinessProcessCommand, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.BusinessProcessCommand))},
                { ObjectType.BusinessProcessDisplayItem, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.BusinessProcessDisplayItem))},

                { ObjectType.TicketStructureItemContextStorage, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TicketStructureItemContextStorage))},

                {ObjectType.Numerator, NumeratorData.RunTimeClass().ShortClassId },

                { ObjectType.AccountableSecurityElementsContainer, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.AccountableSecurityElementsContainer))},
                { ObjectType.ApprovementStage, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ApprovementStage))},
                { ObjectType.NamedPropertyOwnerScope, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.NamedPropertyOwnerScope))},
                { ObjectType.TableCell, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TableCell))},
                { ObjectType.TableCellValue, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TableCellValue))},

                { ObjectType.StringAttribute, StringAttributeData.RunTimeClass().ShortClassId},

                { ObjectType.ContractRealization, ContractRealizationData.RunTimeClass().ShortClassId},
                { ObjectType.PropertyOwnerScopeItem, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.PropertyOwnerScopeItem))},

                { ObjectType.EventLogRoot, EventLogRootData.RunTimeClass().ShortClassId },
                { ObjectType.TransactionRecordsGroup, TransactionRecordsGroupData.RunTimeClass().ShortClassId },
                { ObjectType.EventRecord, EventRecordData.RunTimeClass().ShortClassId },
                { ObjectType.EventLogTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.EventLogTree))},
                { ObjectType.SessionRecordsGroup, SessionRecordsGroupData.RunTimeClass().ShortClassId },
                { ObjectType.License, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.License))},
                { ObjectType.FormulaCatalog, FormulaCatalogData.RunTimeClass().ShortClassId },
                { ObjectType.FormulaGroup, FormulaGroupData.RunTimeClass().ShortClassId },
                { ObjectType.Formula, FormulaData.RunTimeClass().ShortClassId },
                { ObjectType.FormulaTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.FormulaTree))},
                { ObjectType.AppointedFormula, AppointedFormulaData.RunTimeClass().ShortClassId },
                { ObjectType.FormulaParameter, FormulaParameterData.RunTimeClass().ShortClassId },
                { ObjectType.EvaluationPropertyInfo, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.EvaluationPropertyInfo))},

                { ObjectType.EnumBoolPropertyDefinition, EnumBoolPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.EnumBoolItem, EnumBoolItemData.RunTimeClass().ShortClassId },
                { ObjectType.EnumBoolPropertyValue, EnumBoolPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.EnumDoublePropertyDefinition, EnumDoublePropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.EnumDoubleItem, EnumDoubleItemData.RunTimeClass().ShortClassId },
                { ObjectType.EnumDoublePropertyValue, EnumDoublePropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.EnumIntPropertyDefinition, EnumIntPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.EnumIntItem, EnumIntItemData.RunTimeClass().ShortClassId },
                { ObjectType.EnumIntPropertyValue, EnumIntPropertyValueData.RunTimeClass().ShortClassId },
                { ObjectType.EnumStringPropertyDefinition, EnumStringPropertyDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.EnumStringItem, EnumStringItemData.RunTimeClass().ShortClassId },
                { ObjectType.EnumStringPropertyValue, EnumStringPropertyValueData.RunTimeClass().ShortClassId },

                { ObjectType.HierarchicalTableSettings, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.HierarchicalTableSettings))},
                { ObjectType.TableColumnDefinition, TableColumnDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.UserTableSettings, UserTableSettingsData.RunTimeClass().ShortClassId },

                { ObjectType.Permission, PermissionData.RunTimeClass().ShortClassId },
                { ObjectType.PermissionItem, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.PermissionItem))},
                { ObjectType.SerialNumbers, SerialNumbersData.RunTimeClass().ShortClassId },
                { ObjectType.UserOptions, UserOptionsData.RunTimeClass().ShortClassId },
                { ObjectType.DataPatch, DataPatchData.RunTimeClass().ShortClassId },

                {ObjectType.LinkedPropertyInfo, objectIdGenerator.EnsureTypeId("LinkedPropertyInfo")},
                {ObjectType.TablePropertyDefinition,TablePropertyDefinitionData.RunTimeClass().ShortClassId},
                {ObjectType.TablePropertyValue,TablePropertyValueData.RunTimeClass().ShortClassId},
                {ObjectType.TablePropertyDefinitionColumn,TablePropertyDefinitionColumnData.RunTimeClass().ShortClassId},
                {ObjectType.TablePropertyRow,TablePropertyRowData.RunTimeClass().ShortClassId},
                {ObjectType.NestedContractPropertySourceWrapper, NestedContractPropertySourceWrapperData.RunTimeClass().ShortClassId},
                {ObjectType.TablePropertyValueColumn,objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TablePropertyValueColumn))},
                {ObjectType.SetPropertyDefinitionItem, SetPropertyDefinitionItemData.RunTimeClass().ShortClassId},
                {ObjectType.FullTextSearchScope, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.FullTextSearchScope))},
                {ObjectType.CatalogSecurity, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.CatalogSecurity))},
                {ObjectType.GroupSecurity, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.GroupSecurity))},

                {ObjectType.AllStandardReferences, AllStandardReferencesData.RunTimeClass().ShortClassId},
                {ObjectType.IntersectPropertyOwnerScope, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.IntersectPropertyOwnerScope))},
                {ObjectType.ExceptPropertyOwnerScope, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.ExceptPropertyOwnerScope))},
                {ObjectType.UnionPropertyOwnerScope, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.UnionPropertyOwnerScope))},
                {ObjectType.LinkedWithPropertyOwnerScope, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.LinkedWithPropertyOwnerScope))},

                { ObjectType.ElementFactory, ElementFactoryData.RunTimeClass().ShortClassId },
                { ObjectType.MultiCatalogedItem, MultiCatalogedItemData.RunTimeClass().ShortClassId },
                { ObjectType.FavoritesCatalog, FavoritesCatalogData.RunTimeClass().ShortClassId },
                { ObjectType.FavoritesGroup, FavoritesGroupData.RunTimeClass().ShortClassId },
                { ObjectType.FavoritesTree, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.FavoritesTree))},
                { ObjectType.ElementFactoryTableRow, ElementFactoryTableRowData.RunTimeClass().ShortClassId },
                { ObjectType.ElementFactoryTable, ElementFactoryTableData.RunTimeClass().ShortClassId },
                { ObjectType.ViewpointFactoryTable, ViewpointFactoryTableData.RunTimeClass().ShortClassId },
                { ObjectType.ViewpointFactoryTableRow, ViewpointFactoryTableRowData.RunTimeClass().ShortClassId },
                { ObjectType.ViewpointTableDefinition, ViewpointTableDefinitionData.RunTimeClass().ShortClassId },

                { ObjectType.StoredCondition, StoredConditionData.RunTimeClass().ShortClassId },
                { ObjectType.ComparingConditionDefinition, ComparingConditionDefinitionData.RunTimeClass().ShortClassId },
                { ObjectType.ComparingConditionDefinitionEnd, ComparingConditionDefinitionEndData.RunTimeClass().ShortClassId },
                { ObjectType.CompatibilityConditionForPropValue, CompatibilityConditionForPropValueData.RunTimeClass().ShortClassId },
                { ObjectType.CompatibilityConditionForElement, CompatibilityConditionForPropertyOwnerData.RunTimeClass().ShortClassId },
                { ObjectType.ComparingConditionForElement, ComparingConditionForPropertyOwnerData.RunTimeClass().ShortClassId },
                { ObjectType.ComparingConditionForPropValue, ComparingConditionForPropValueData.RunTimeClass().ShortClassId },
                { ObjectType.JoinPointsCount, JoinPointsCountData.RunTimeClass().ShortClassId },

                { ObjectType.TicketsManager, TicketsManagerData.RunTimeClass().ShortClassId },
                { ObjectType.Ticket, TicketData.RunTimeClass().ShortClassId },
                { ObjectType.TicketMessage, TicketMessageData.RunTimeClass().ShortClassId },
                { ObjectType.FullMetaInformation, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.FullMetaInformation)) },
                { ObjectType.RunTimeClassifierReflection, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.RunTimeClassifierReflection)) },

                { ObjectType.RestrictedList, RestrictedListData.RunTimeClass().ShortClassId },
                { ObjectType.RestrictedListRole, objectIdGenerator.EnsureTypeId("RestrictedListRoleItem") },
                { ObjectType.RestrictedListGroupPropertyOwnerItem, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.RestrictedListGroupPropertyOwnerItem)) },
                { ObjectType.AdditionalUserOptions, PropertiesAdditionalUserOptionsData.RunTimeClass().ShortClassId },
                { ObjectType.UserNotificationOptions, Welletec.Polynom.Wrapper.Security.UserNotificationOptionsData.RunTimeClass().ShortClassId },
                { ObjectType.UserOptionsForRestrictedList, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.UserOptionsForRestrictedList)) },

                { ObjectType.NotificationSystem, NotificationSystemData.RunTimeClass().ShortClassId },
                { ObjectType.MailNotificationSystem, MailNotificationSystemData.RunTimeClass().ShortClassId },
                { ObjectType.TicketConceptAppointer, TicketConceptAppointerData.RunTimeClass().ShortClassId },
                { ObjectType.TicketsLog, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TicketsLog)) },
                { ObjectType.TicketsLogRecord, TicketsLogRecordData.RunTimeClass().ShortClassId },
                { ObjectType.TicketsCategory, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TicketsCategory)) },
                { ObjectType.TicketMigrationManager, objectIdGenerator.EnsureTypeId(nameof(ApiObjectIdentifier.ObjectType.TicketMigrationManager)) },

                { ObjectType.SimilarCharactersTable, SimilarCharactersTableData.RunTimeClass().ShortClassId },
                { ObjectType.SimilarCharacters, SimilarCharactersData.RunTimeClass().ShortClassId },

                { ObjectType.RabbitMqConfiguration, RabbitMqConfigurationData.RunTimeClass().ShortClassId },

                { ObjectType.ExternalAuthorization, ExternalAuthorizationData.RunTimeClass().ShortClassId },

                { ObjectType.SslConfiguration, SslConfigurationData.RunTimeClass().ShortClassId },
            };

            // Keyed by int even though the forward table stores shorts; each short widens
            // implicitly on Add and on lookup, so a short and an int with the same value find the
            // same entry.
            _coreToApiDictionary = new Dictionary<int, ObjectType>();
            // Inverts the forward table so ToApiIdentifier and IsMapped can go from a core type id
            // back to its ObjectType in one lookup.
            foreach (var item in _apiToCoreDictionary)
            {
                // Two ObjectType values with the same short id would make the reverse map
                // ambiguous, so construction stops instead. Example: if two entries both yielded
                // 42, the second one to be enumerated would find 42 already present and throw
                // "Duplicates for ShortClassId 42 are" followed by both enum names.
                if (_coreToApiDictionary.TryGetValue(item.Value, out var insertedValue))
                    throw new ArgumentException($"Duplicates for ShortClassId {item.Value} are {insertedValue}, {item.Key}");

                // Safe to call Add only because the check above has just ruled out an existing
                // key; otherwise Add would throw its own ArgumentException without naming the
                // clashing types.
                _coreToApiDictionary.Add(item.Value, item.Key);
            }
        }

        /// <summary>
        /// Non-throwing form of the forward lookup: for an unmapped type it returns false and
        /// leaves shortClassId at 0, the default for short, so callers must test the result before
        /// using the id.
        /// </summary>
        public bool TryGetShortClassId(ObjectType apiObjectType, out short shortClassId)
        {
            // Reads the forward table built in the constructor and does not consult the generator
            // again.
            return _apiToCoreDictionary.TryGetValue(apiObjectType, out shortClassId);
        }


        /// <summary>
        /// Empty stays empty; any other identifier keeps its ObjectId and has its ObjectType
        /// replaced by the mapped short class id.
        /// </summary>
        public CoreObjectIdentifier ToCoreIdentifier(ApiObjectIdentifier apiObjectIdentifier)
        {
            // IsEmpty is tested first so an empty identifier maps to CoreObjectIdentifier.Empty
            // without the table being consulted; a non-empty identifier whose type has no entry
            // makes the indexer throw KeyNotFoundException.
            return apiObjectIdentifier.IsEmpty ? CoreObjectIdentifier.Empty 
                : CoreObjectIdentifier.Create(_apiToCoreDictionary[apiObjectIdentifier.ObjectType], apiObjectIdentifier.ObjectId);
        }

        /// <summary>
        /// Builds a core identifier from the engine object and then maps it back, so an object
        /// whose core type id is not in the reverse table makes this throw KeyNotFoundException;
        /// IsMapped can be checked first.
        /// </summary>
        public ApiObjectIdentifier GetApiIdentifier(IIdentificable identificable)
        {
            // Delegating to ToApiIdentifier keeps the empty handling and the reverse lookup in one
            // place.
            return ToApiIdentifier(CoreObjectIdentifier.Create(identificable));
        }

        /// <summary>
        /// Inverse of ToCoreIdentifier: empty maps to ApiObjectIdentifier.Empty, otherwise the type
        /// id is swapped for its ObjectType and the object id is copied.
        /// </summary>
        public ApiObjectIdentifier ToApiIdentifier(CoreObjectIdentifier coreObjectIdentifier)
        {
            // The indexer throws KeyNotFoundException for a type id with no entry, so reaching
            // this with an unmapped core type is a hard failure rather than a default value.
            return coreObjectIdentifier.IsEmpty ? ApiObjectIdentifier.Empty 
                : new ApiObjectIdentifier(_coreToApiDictionary[coreObjectIdentifier.TypeId], coreObjectIdentifier.ObjectId);
        }

        /// <summary>
        /// In-process API objects carry their identifier; a wrapper object (or an API object over
        /// one) goes through its engine identifier; any other object, such as a collection, gets
        /// an identifier of its API type numbered by the generator, kept while the object lives.
        /// </summary>
        public ApiObjectIdentifier GetFullMdmApiObjectIdentifier(object obj)
        {
            // Case order matters because an object can match several patterns: one that is both an
            // IApiEntity and IIdentificable uses its own stored Identifier, and an async operation
            // uses its Id before the IIdentificable case is tried.
            switch (obj)
            {
                // A null object gets the empty identifier instead of reaching the weak table,
                // whose GetValue cannot take a null key.
                case null:
                    return ApiObjectIdentifier.Empty;
                // API entities already carry an identifier, so none is derived or generated for
                // them.
                case IApiEntity apiEntity:
                    return apiEntity.Identifier;
                // Async operations are answered from their own Id property rather than from any
                // generated number.
                case Implementations.Operations.AsyncOperationImpl operation:
                    return operation.Id;
                // Engine objects go through the core-to-API mapping, so their API identifier
                // follows from their core type and object id.
                case IIdentificable identificable:
                    return GetApiIdentifier(identificable);
                // The property pattern matches only when the holder's Wrapper is non-null and
                // implements IIdentificable; a holder whose wrapper is null or of another kind
                // falls through to the weak-table fallback below.
                case Welletec.Polynom.Wrapper.FullMdm.Interfaces.IWrapperHolder { Wrapper: IIdentificable wrapper }:
                    return GetApiIdentifier(wrapper);
            }

            // The lock covers both the lookup and the creation, so two threads asking about the
            // same object cannot both run the factory and draw two different ids from the
            // generator.
            lock (_otherIds)
            {
                // ConditionalWeakTable compares keys by reference and does not keep them alive, so
                // the same instance always gets back the identifier made on its first request, two
                // equal but distinct objects get different identifiers, and an entry goes away
                // once its object is collected.
                return (ApiObjectIdentifier)_otherIds.GetValue(obj, o =>
                {
                    // The ObjectType is worked out from the object itself through ApiTypes, so the
                    // generated identifier's type reflects what the object is rather than which
                    // branch brought it here.
                    var objectType = Welletec.Polynom.Wrapper.FullMdm.Base.ApiTypes.GetObjectType(o);
                    // The generator's counter is selected by the ObjectType's enum value cast to
                    // int, not by the mapped core short class id, so these object ids are numbered
                    // per API type.
                    return new ApiObjectIdentifier(objectType, _objectIdGenerator.GetNextObjectId((int)objectType));
                });
            }
        }

        /// <summary>
        /// Implements the interface member by delegating to ToApiIdentifier, so it has the same
        /// empty handling and the same KeyNotFoundException for unmapped type ids.
        /// </summary>
        public ApiObjectIdentifier ToFullMdmApiObjectIdentifier(CoreObjectIdentifier coreObjectIdentifier) => ToApiIdentifier(coreObjectIdentifier);

        /// <summary>
        /// Lets callers test a core type id before GetApiIdentifier or ToApiIdentifier, which both
        /// throw on an unmapped one; the short argument widens to the int key.
        /// </summary>
        public bool IsMapped(short typeId) => _coreToApiDictionary.ContainsKey(typeId);

        /// <summary>
        /// Shared between the constructor, where it supplies type ids, and the fallback branch of
        /// GetFullMdmApiObjectIdentifier, where it supplies object ids.
        /// </summary>
        private readonly IObjectIdGenerator _objectIdGenerator;
        /// <summary>
        /// Holds generated identifiers boxed as object, keyed by the object they were made for, and
        /// is also the lock target that serializes the fallback numbering.
        /// </summary>
        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, object> _otherIds = new();
        /// <summary>
        /// Forward map from each ObjectType to its short id, filled once in the constructor; every
        /// key in it also appears as a value in the reverse map.
        /// </summary>
        private readonly Dictionary<ObjectType, short> _apiToCoreDictionary;
        /// <summary>
        /// Reverse map built from the forward one, with one entry per distinct short id because the
        /// constructor rejects duplicates.
        /// </summary>
        private readonly Dictionary<int, ObjectType> _coreToApiDictionary;
    }
}
