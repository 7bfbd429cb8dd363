/*
 * Exposes a wrapped table property definition to the API layer by dispatching numbered operations,
 * member collections and property writes onto it. Each entry point first hands the request to the
 * PropertyDefinitionImpl base and handles it here only when the base returns false, matching the
 * byte index against members of Meta.TablePropertyDefinition or Meta.IntfContract. Parameters
 * arrive as API object data and are resolved through the shared ObjectManager into implementation
 * objects, and their wrapped objects are passed to the underlying definition. Returned objects are
 * converted back to API object data through the same ObjectManager. One underlying object serves
 * both the table-specific members and, through Contract, the contract members.
 */
using System;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Adds table-definition and contract operations on top of the general property definition
    /// handling; one instance wraps one ITablePropertyDefinition for its lifetime.
    /// </summary>
    internal class TablePropertyDefinitionImpl : PropertyDefinitionImpl, ITablePropertyDefinitionImpl
    {
        /// <summary>
        /// Passes the wrapped definition and the Meta.TablePropertyDefinition metadata to the base,
        /// then keeps the same object under its table-specific interface so the members below need
        /// no cast.
        /// </summary>
        internal TablePropertyDefinitionImpl(ObjectManager objectManager, ITablePropertyDefinition fullMdmTablePropertyDefinition)
            : base(objectManager, Meta.TablePropertyDefinition, fullMdmTablePropertyDefinition)
        {
            TablePropertyDefinition = fullMdmTablePropertyDefinition;
        }

        /// <summary>
        /// Set once in the constructor; every table operation and the Columns collection below read
        /// through it.
        /// </summary>
        public ITablePropertyDefinition TablePropertyDefinition { get; }

        /// <summary>
        /// Same instance as TablePropertyDefinition, viewed as IContract; the IntfContract branches
        /// and the two property-source collections call through this view.
        /// </summary>
        public IContract Contract => TablePropertyDefinition;

        /// <summary>
        /// Returns true once some branch, here or in the base, has handled the index and stored its
        /// result, and false when nothing matches. Because the base runs first, an index it
        /// recognizes never reaches the branches below, and the branches here are tested in order,
        /// so the first matching member wins.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }
            else if (Meta.TablePropertyDefinition.AssignTablePropertyValueByOwnerAndContractAndData.Match(index))
            {
                // Parameters are read by position, so their order must follow the metadata member
                // name: owner at 0, contract at 1, data at 2.
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                // A null owner skips the check and is passed on to the wrapped call as null.
                owner?.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull(nameof(contract));
                var dataApiObjectData = operationImpl.GetParam<ApiObjectData>(2);

                // The data parameter arrives as raw API object data and is looked up through
                // ObjectManager as a TablePropertyValueImpl; if the lookup yields null, data stays
                // null and is forwarded as such.
                var dataImpl = ObjectManager.GetObjectImpl<TablePropertyValueImpl>(dataApiObjectData, true);
                var data = dataImpl?.TablePropertyValue;

                // Validation runs only when the resolved value also implements IApiObject; any
                // other value, or null, goes on without this check.
                var fullMdmApiObjectData = data as IApiObject;
                if (!(data is IApiObject))
                {
                }
                else
                {
                    fullMdmApiObjectData.EnsureValidOrNull(nameof(data));
                }
                // The table property value returned by the wrapped definition is converted back to
                // API object data before being stored as the result.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyDefinition.AssignTablePropertyValue(owner?.PropertyValueOwner, contract?.Contract, data)));
            }
            else if (Meta.TablePropertyDefinition.EnsurePropertyValueByContractAndOwner.Match(index))
            {
                // Here the contract comes first and the owner second, the reverse of the assign
                // branch, matching the member name.
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                owner?.EnsureValidOrNull(nameof(owner));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyDefinition.EnsurePropertyValue(contract?.Contract, owner?.PropertyValueOwner)));
            }
            else if (Meta.TablePropertyDefinition.RemovePropertyValueByContractAndOwner.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                owner?.EnsureValidOrNull(nameof(owner));
                // The wrapped call's result is returned directly, with no conversion, unlike the
                // branches that return objects.
                return operationImpl.ReturnResult(TablePropertyDefinition.RemovePropertyValue(contract?.Contract, owner?.PropertyValueOwner));
            }
            else if (Meta.TablePropertyDefinition.CreateTablePropertyValueDataByValueAndColumnsAndRowIds.Match(index))
            {
                // A jagged array of abstract values, handed unchanged to the wrapped definition.
                var value = operationImpl.GetParam<Common.Values.IAbstractValue[][]>(0);
                var columnsApiObjectData = operationImpl.GetParam<ApiObjectData>(1);

                var columnsImpl = ObjectManager.GetObjectImpl<TablePropertyValueColumnImpl>(columnsApiObjectData, true);
                // Only one column object is read from the parameters, so the column array handed
                // on always holds exactly one entry, which is null when the lookup finds nothing.
                var columns = new ITablePropertyValueColumnData[] { columnsImpl?.TablePropertyValueColumn };

                var fullMdmApiObjectData = columns[0] as IApiObject;
                if (!(columns[0] is IApiObject))
                {
                }
                else
                {
                    fullMdmApiObjectData.EnsureValidOrNull(nameof(columns));
                }
                // Row ids are read as parameter 2, after the single column has been checked.
                var rowIds = operationImpl.GetParam<int[]>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyDefinition.CreateTablePropertyValueData(value, columns, rowIds)));
            }
            else if (Meta.TablePropertyDefinition.CreateTablePropertyValueDataByValue.Match(index))
            {
                var value = operationImpl.GetParam<Common.Values.IAbstractValue[][]>(0);
                // Overload with values only; no columns or row ids are passed to the wrapped
                // definition.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyDefinition.CreateTablePropertyValueData(value)));
            }
            else if (Meta.TablePropertyDefinition.CreateTablePropertyValueColumnDataByFormulaAndMeasureUnitAndWidthAndIsFormulaOverriddenByNull.Match(index))
            {
                // Formula and measure unit are resolved as concrete impl types and unwrapped to
                // their wrapped objects; either becomes null when its impl is null.
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(0);
                formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
                var formula = formulaImpl?.Formula;
                var measureUnitImpl = operationImpl.GetParamImpl<MeasureUnitImpl>(1);
                measureUnitImpl.EnsureValidOrNull(nameof(measureUnitImpl));
                var measureUnit = measureUnitImpl?.MeasureUnit;
                // Width and the override flag are plain values read straight from positions 2 and
                // 3 without any lookup.
                var width = operationImpl.GetParam<int>(2);
                var isFormulaOverriddenByNull = operationImpl.GetParam<bool>(3);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyDefinition.CreateTablePropertyValueColumnData(formula, measureUnit, width, isFormulaOverriddenByNull)));
            }
            else if (Meta.IntfContract.CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd.Match(index))
            {
                // From here on the branches serve contract members; they resolve definitions and
                // link ends the same way as above but call through Contract.
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                // The literal "definition" is passed as the parameter name instead of the local
                // variable's name.
                definitionImpl?.EnsureValidOrNull("definition");
                var definition = definitionImpl?.PropertyDefinition;
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(1);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                var linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;
                return operationImpl.ReturnResult(Contract.CanCreatePropertySource(definition, linkDefinitionEnd));
            }
            else if (Meta.IntfContract.CreatePropertySourceByDefinitionAndIdAndStorageType.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl?.EnsureValidOrNull("definition");
                var definition = definitionImpl?.PropertyDefinition;
                var id = operationImpl.GetParam<Guid?>(1);
                // Storage type travels as a byte and is cast to ObjectStorageType before the call;
                // id is nullable and is forwarded as is, null included.
                var storageType = operationImpl.GetParam<byte>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Contract.CreatePropertySource(definition, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Meta.IntfContract.CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl?.EnsureValidOrNull("definition");
                var definition = definitionImpl?.PropertyDefinition;
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(1);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                var linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;
                var id = operationImpl.GetParam<Guid?>(2);
                var storageType = operationImpl.GetParam<byte>(3);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Contract.CreatePropertySource(definition, linkDefinitionEnd, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Meta.IntfContract.CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType.Match(index))
            {
                // Link end and linked concept property source are resolved as concrete impl types
                // at positions 0 and 1, followed by id and storage type as in the previous
                // branches.
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                var linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;
                var linkedConceptPropertySourceImpl = operationImpl.GetParamImpl<ConceptPropertySourceImpl>(1);
                linkedConceptPropertySourceImpl.EnsureValidOrNull(nameof(linkedConceptPropertySourceImpl));
                var linkedConceptPropertySource = linkedConceptPropertySourceImpl?.ConceptPropertySource;
                var id = operationImpl.GetParam<Guid?>(2);
                var storageType = operationImpl.GetParam<byte>(3);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Contract.CreatePropertySource(linkDefinitionEnd, linkedConceptPropertySource, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Meta.TablePropertyDefinition.GetTablePropertyDefinitionColumnByPropertySource.Match(index))
            {
                // Asks the wrapped table definition for its column that corresponds to the given
                // property source and returns it as API object data.
                var propertySourceImpl = operationImpl.GetParamImpl<PropertySourceImpl>(0);
                propertySourceImpl.EnsureValidOrNull(nameof(propertySourceImpl));
                var propertySource = propertySourceImpl?.PropertySource;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyDefinition.GetTablePropertyDefinitionColumn(propertySource)));
            }
            else if (Meta.IntfContract.GetContractRealizationByPropertyOwner.Match(index))
            {
                // The owner is resolved as an IPropertyOwnerImpl and unwrapped to its
                // PropertyOwner; a null owner is forwarded as null.
                var propertyOwnerImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                propertyOwnerImpl?.EnsureValidOrNull("propertyOwner");
                var propertyOwner = propertyOwnerImpl?.PropertyOwner;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Contract.GetContractRealization(propertyOwner)));
            }
            else if (Meta.IntfContract.CanCreatePropertySourceByDefinition.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl?.EnsureValidOrNull("definition");
                var definition = definitionImpl?.PropertyDefinition;
                // A yes or no answer from the contract, returned without conversion like the other
                // CanCreatePropertySource branches.
                return operationImpl.ReturnResult(Contract.CanCreatePropertySource(definition));
            }
            else if (Meta.IntfContract.CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource.Match(index))
            {
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                var linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;
                var linkedConceptPropertySourceImpl = operationImpl.GetParamImpl<ConceptPropertySourceImpl>(1);
                linkedConceptPropertySourceImpl.EnsureValidOrNull(nameof(linkedConceptPropertySourceImpl));
                var linkedConceptPropertySource = linkedConceptPropertySourceImpl?.ConceptPropertySource;
                return operationImpl.ReturnResult(Contract.CanCreatePropertySource(linkDefinitionEnd, linkedConceptPropertySource));
            }
            else if (Meta.IntfContract.DeletePropertySourceByPropertySource.Match(index))
            {
                var propertySourceImpl = operationImpl.GetParamImpl<PropertySourceImpl>(0);
                propertySourceImpl.EnsureValidOrNull(nameof(propertySourceImpl));
                var propertySource = propertySourceImpl?.PropertySource;
                // Deletion result is returned directly from the contract with no conversion.
                return operationImpl.ReturnResult(Contract.DeletePropertySource(propertySource));
            }
            else if (Meta.IntfContract.GetPropertySourceByPropDefCode.Match(index))
            {
                // The code string is forwarded to the contract without lookup or validation.
                var propertyDefinitionCode = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Contract.GetPropertySource(propertyDefinitionCode)));
            }
            else if (Meta.IntfContract.GetContractPropertySourceByPropertySource.Match(index))
            {
                var propertySourceImpl = operationImpl.GetParamImpl<PropertySourceImpl>(0);
                propertySourceImpl.EnsureValidOrNull(nameof(propertySourceImpl));
                var propertySource = propertySourceImpl?.PropertySource;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Contract.GetContractPropertySource(propertySource)));
            }

            // Reached only when neither the base nor any branch here matched the index.
            return false;
        }

        /// <summary>
        /// Builds a CollectionImpl over one of three wrapped collections, tied to this object and
        /// the caller's collectionId, and returns that collection's IsAlive result; base
        /// collections take precedence.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }
            else if (Meta.TablePropertyDefinition.Columns.Match(index))
            {
                // Columns comes from the table interface and the two property-source collections
                // from the contract view; all three share ObjectManager's PropertiesModelRegistry.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyDefinition.Columns, collectionId).IsAlive();
            }
            else if (Meta.IntfContract.AllPropertySources.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Contract.AllPropertySources, collectionId).IsAlive();
            }
            else if (Meta.IntfContract.ContractPropertySources.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Contract.ContractPropertySources, collectionId).IsAlive();
            }
            return false;
        }

        /// <summary>
        /// Adds no readable members of its own, so reads are answered only by the base; out value
        /// is whatever the base assigned.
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
        /// Writes go to the base first; only the changeable Name is handled here.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.TablePropertyDefinition, index))
            {
                // The cast selects the IAbleToHaveChangeableName Name member explicitly on the
                // wrapped definition.
                var previousValue = ((IAbleToHaveChangeableName)TablePropertyDefinition).Name;
                var newValue = (string)value;
                // The setter is called only when the value differs, so writing "A" over "A" leaves
                // the definition untouched, yet the branch still reports true because the write
                // was handled.
                if (previousValue != newValue)
                {
                    ((IAbleToHaveChangeableName)TablePropertyDefinition).Name = newValue;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds nothing to the base handling; change notifications for this object are processed
        /// entirely there.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
    }
}
