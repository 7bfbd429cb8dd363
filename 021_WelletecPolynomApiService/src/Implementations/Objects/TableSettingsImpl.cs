/*
 * Exposes a wrapped table-settings object to the API by sending byte-indexed operation and
 * collection requests to the matching wrapped call. Each override asks the base class first. It
 * tries this class's own metadata members only when the base reports the index as unhandled, and
 * returns false when nothing matches, so a derived override can carry on the chain. Operation
 * parameters arrive as API objects and are unwrapped to their model objects before the call. Model
 * results are turned back into API object data before they are returned.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    /// <summary>
    /// Abstract: a derived type supplies the concrete metadata through the constructor, while the
    /// wrapped settings object is passed to the base and also kept here.
    /// </summary>
    internal abstract class TableSettingsImpl : ModelObjectImpl, ITableSettingsImpl
    {
        /// <summary>
        /// Every instance asks the base for an internally generated id, and the same wrapped object
        /// is stored typed as ITableSettings for the table-specific calls below.
        /// </summary>
        internal TableSettingsImpl(ObjectManager objectManager, Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, ITableSettings fullMdmTableSettings)
            : base(objectManager, apiObjectMeta, fullMdmTableSettings, internallyGeneratedId: true)
        {
            TableSettings = fullMdmTableSettings;
        }

        public ITableSettings TableSettings { get; }

        /// <summary>
        /// The first metadata member whose Match accepts index handles the request, and the branch
        /// returns whatever ReturnResult or ReturnVoid reports on operationImpl.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.TableSettings.CreateTableColumnDefinitionByPropertyQualifier.Match(index))
            {
                // Parameter 0 may be null: validation runs only on a non-null qualifier, and the
                // null-conditional then passes null on to the wrapped call instead of failing
                // here.
                var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null)
                {
                    propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                }
                // The created column definition is a model object, so it is converted with
                // GetApiObjectData before it goes back to the caller.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TableSettings.CreateTableColumnDefinition(propertyQualifierImpl?.PropertyQualifier)));
            }

            if (Meta.TableSettings.DeleteTableColumnDefinitionByTableColumnDefinition.Match(index))
            {
                var tableColumnDefinitionImpl = operationImpl.GetParamImpl<TableColumnDefinitionImpl>(0);
                tableColumnDefinitionImpl.EnsureValidOrNull("tableColumnDefinitionImpl");
                // The ?. passes null through when parameter 0 is absent, so
                // DeleteTableColumnDefinition receives null rather than an exception being raised
                // here.
                var tableColumnDefinition = tableColumnDefinitionImpl?.TableColumnDefinition;
                // The wrapped settings has two DeleteTableColumnDefinition overloads. The static
                // type of the argument (a column definition here, a property qualifier in the next
                // branch) picks which one runs.
                TableSettings.DeleteTableColumnDefinition(tableColumnDefinition);
                return operationImpl.ReturnVoid();
            }

            if (Meta.TableSettings.DeleteTableColumnDefinitionByPropertyQualifier.Match(index))
            {
                var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null)
                {
                    propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                }
                TableSettings.DeleteTableColumnDefinition(propertyQualifierImpl?.PropertyQualifier);
                return operationImpl.ReturnVoid();
            }

            if (Meta.TableSettings.CanDeleteTableColumnDefinitionByTableColumnDefinition.Match(index))
            {
                var tableColumnDefinitionImpl = operationImpl.GetParamImpl<TableColumnDefinitionImpl>(0);
                tableColumnDefinitionImpl.EnsureValidOrNull("tableColumnDefinitionImpl");
                var tableColumnDefinition = tableColumnDefinitionImpl?.TableColumnDefinition;
                // The check result is passed back directly, without conversion through
                // GetApiObjectData.
                return operationImpl.ReturnResult(TableSettings.CanDeleteTableColumnDefinition(tableColumnDefinition));
            }

            if (Meta.TableSettings.CanDeleteTableColumnDefinitionByPropertyQualifier.Match(index))
            {
                var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null)
                {
                    propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                }
                return operationImpl.ReturnResult(TableSettings.CanDeleteTableColumnDefinition(propertyQualifierImpl?.PropertyQualifier));
            }

            if (Meta.TableSettings.GetColumnPositionByTableColumnDefinition.Match(index))
            {
                var tableColumnDefinitionImpl = operationImpl.GetParamImpl<TableColumnDefinitionImpl>(0);
                tableColumnDefinitionImpl.EnsureValidOrNull("tableColumnDefinitionImpl");
                var tableColumnDefinition = tableColumnDefinitionImpl?.TableColumnDefinition;
                return operationImpl.ReturnResult(TableSettings.GetColumnPosition(tableColumnDefinition));
            }

            if (Meta.TableSettings.SetColumnPositionByTableColumnDefinitionAndNewPosition.Match(index))
            {
                var tableColumnDefinitionImpl = operationImpl.GetParamImpl<TableColumnDefinitionImpl>(0);
                tableColumnDefinitionImpl.EnsureValidOrNull("tableColumnDefinitionImpl");
                var tableColumnDefinition = tableColumnDefinitionImpl?.TableColumnDefinition;
                // The new position is read from parameter 1 and passed on unchanged: a caller
                // asking for position 2 sends 2 straight to SetColumnPosition, and no range check
                // happens here.
                var newPosition = operationImpl.GetParam<int>(1);
                TableSettings.SetColumnPosition(tableColumnDefinition, newPosition);
                return operationImpl.ReturnVoid();
            }

            if (Meta.TableSettings.GetColumnPositionByPropertyQualifier.Match(index))
            {
                var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null)
                {
                    propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                }
                return operationImpl.ReturnResult(TableSettings.GetColumnPosition(propertyQualifierImpl?.PropertyQualifier));
            }

            if (Meta.TableSettings.SetColumnPositionByPropertyQualifierAndNewPosition.Match(index))
            {
                var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null)
                {
                    propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                }
                var newPosition = operationImpl.GetParam<int>(1);
                TableSettings.SetColumnPosition(propertyQualifierImpl?.PropertyQualifier, newPosition);
                return operationImpl.ReturnVoid();
            }

            // False tells the caller, or a derived override that called this one, that the index
            // belongs to none of these operations.
            return false;
        }

        /// <summary>
        /// When the index names TableColumnDefinitions, a new CollectionImpl is built over the
        /// wrapped definitions with the given collectionId, and the result is whatever IsAlive
        /// reports.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.TableSettings.TableColumnDefinitions.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TableSettings.TableColumnDefinitions, collectionId).IsAlive();
            }

            return false;
        }

        /// <summary>
        /// No table-settings property is read here: any index the base does not handle returns
        /// false, with value as the base left it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// No property is writable at this level, so only indexes the base accepts report true.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds no events of its own; every property change is handled by the base only.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
    }
}
