/*
 * Serves as the client-side base for property definitions in a directory, turning property reads,
 * writes and method calls into requests through ProxyClient keyed by metadata members of
 * Meta.Meta.PropertyDefinition. Most getters hand a private cache field by reference to
 * RequestData, and setters hand it to SendData. SetValue and GetValue map a metadata index onto
 * those same fields, so values pushed in by index and values read by property share one store.
 * Subclasses supply the type-specific parts: serializing and deserializing value data, the default
 * value, and whether values are deduplicated by hash. AssignPropertyValueWide queues value
 * assignments into a shared wide operation instead of sending them one by one.
 */
namespace Welletec.Polynom.Api.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Meta = Welletec.Polynom.Api.Metadata.Meta;
    
    #region Interface IPropertyDefinition
    
    /// <summary>
    /// Определение свойства объектов в справочнике
    /// </summary>
    internal abstract class PropertyDefinition: ApiObject, IPropertyDefinition, IAbleToHaveChangeableName, IAbleToHaveId
    {
        //ВНИМАНИЕ! Этот код сгенерирован автоматически! Не редактируйте его вручную. Щелкните правой кнопкой в файле модели на диаграмме и выберите свойство "Generate code..."
        
        #region Fields
        
        /// <summary>
        /// Кэш значения свойства Statistic
        /// </summary>
        private IReadOnlyList<IStatisticItem> _statistic;

        /// <summary>
        /// Кэш значения свойства Name
        /// </summary>
        private string _name;

        /// <summary>
        /// Кэш значения свойства Code
        /// </summary>
        private string _code;

        /// <summary>
        /// Кэш значения свойства Description
        /// </summary>
        private RtfString _description;

        /// <summary>
        /// Кэш значения свойства ContractsWhereThisPropertyDefinitionIsUsed
        /// </summary>
        private Welletec.Polynom.Api.Collections.ManagedApiCollection _contractsWhereThisPropertyDefinitionIsUsed;

        /// <summary>
        /// Кэш значения свойства Type
        /// </summary>
        private PropertyType _type;

        /// <summary>
        /// Кэш значения свойства OwnerGroup
        /// </summary>
        private IPropDefGroup _ownerGroup;

        /// <summary>
        /// Кэш значения свойства AbsoluteCode
        /// </summary>
        private string _absoluteCode;

        /// <summary>
        /// Кэш значения свойства OwnerBaseGroup
        /// </summary>
        private IBaseGroup _ownerBaseGroup;

        /// <summary>
        /// Кэш значения свойства Id
        /// </summary>
        private Guid _id;
        #endregion
        /// <summary>
        /// экземпляр класса PropertyDefinition с заданной метой и id объекта
        /// </summary>
        protected PropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId): base(apiObjectMeta, objectId)
        {
            // The description wrapper is built here, before any access, because the Description
            // getter, SetValue and GetValue all reach into _description.InnerValue. Without this
            // line each of them would dereference a null field.
            _description = new RtfString(this, Meta.Meta.PropertyDefinition, Meta.Meta.IntfAbleToHaveDescription.Description);
        }
        #region IPropertyDefinition properties
        
        /// <summary>
        /// Статистика использования свойств.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IStatisticItem> Statistic
        {
            get
            {
                // No cache field is passed, so every read of Statistic asks ProxyClient for the
                // collection again.
                return ProxyClient.GetReadOnlyCollection<IStatisticItem, IPropertyDefinition>(this, Meta.Meta.PropertyDefinition.Statistic);
            }
        }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public IPropertyValueData DefaultPropertyValue
        {
            get
            {
                // The default value comes from the abstract GetDefaultPropertyValueData, so each
                // concrete definition type decides what it is.
                return GetDefaultPropertyValueData();
            }
        }

        /// <summary>
        /// Флаг, указывающий, есть ли значения у определения свойства
        /// </summary>
        public bool HasValues
        {
            get
            {
                // This is not cached: each read asks the server whether any values exist for this
                // definition.
                return ProxyClient.CheckPropertyDefinitionHasValues(this);
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get
            {
                // Name is addressed by the interface member IntfAbleToHaveChangeableName.Name
                // qualified by the PropertyDefinition meta. SetValue matches that same pair, so
                // index-based updates land in _name.
                return RequestData<string>(Meta.Meta.PropertyDefinition, Meta.Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            }
            set
            {
                SendData(Meta.Meta.PropertyDefinition, Meta.Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
            }
        }

        /// <summary>
        /// Краткое имя (для экспорта в XML)
        /// </summary>
        public string Code
        {
            get
            {
                // Code follows the same interface-qualified pattern as Name, with its cache in
                // _code.
                return RequestData<string>(Meta.Meta.PropertyDefinition, Meta.Meta.IntfCodeableApiObject.Code, ref _code);
            }
            set
            {
                SendData(Meta.Meta.PropertyDefinition, Meta.Meta.IntfCodeableApiObject.Code, ref _code, value);
            }
        }
        
        /// <summary>
        /// Описание
        /// </summary>
        public IRtfString Description 
        {
            get
            {
                // The return value is discarded. The call is made for its effect of filling
                // _description.InnerValue by reference, and then the same RtfString instance is
                // returned on every read.
                RequestData<string>(Meta.Meta.PropertyDefinition, Meta.Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        // The description's text as IPropertyDefinition gives it: the rich text's value.
        string IPropertyDefinition.Description
        {
            // The string form of the explicit interface reads through the RtfString rather than
            // the raw field, so it goes through the request above. For example, reading
            // IPropertyDefinition.Description calls Description, which refreshes InnerValue, then
            // returns Value.
            get => Description.Value;
            set => Description.Value = value;
        }

        /// <summary>
        /// Контракты в которых используется определение свойства (не уникальное определение)
        /// </summary>
        public Welletec.Polynom.Api.IApiReadOnlyCollection<IContract> ContractsWhereThisPropertyDefinitionIsUsed
        {
            get
            {
                // The managed collection is kept in _contractsWhereThisPropertyDefinitionIsUsed by
                // reference, so EnsureManagedCollection works against one field per instance.
                return EnsureManagedCollection<IContract>(Meta.Meta.PropertyDefinition.ContractsWhereThisPropertyDefinitionIsUsed, ref _contractsWhereThisPropertyDefinitionIsUsed);
            }
        }

        /// <summary>
        /// Тип свойства.
        /// </summary>
        public PropertyType Type
        {
            get
            {
                // Type has no setter. Conversions go through CanChangeType and ChangeType, which
                // do not write to _type.
                return RequestData<PropertyType>(Meta.Meta.PropertyDefinition.Type, ref _type);
            }
        }

        /// <summary>
        /// Владеющая группа свойств
        /// </summary>
        public IPropDefGroup OwnerGroup
        {
            get
            {
                return RequestData<IPropDefGroup>(Meta.Meta.PropertyDefinition.OwnerGroup, ref _ownerGroup);
            }
            set
            {
                // Unlike Name, OwnerGroup is a member of PropertyDefinition itself, so it uses the
                // two-argument overload without an interface meta.
                SendData(Meta.Meta.PropertyDefinition.OwnerGroup, ref _ownerGroup, value);
            }
        }

        /// <summary>
        /// Полный код, включающий полный код группы, которой принадлежит объект
        /// </summary>
        public string AbsoluteCode
        {
            get
            {
                return RequestData<string>(Meta.Meta.PropertyDefinition, Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode);
            }
        }

        /// <summary>
        /// Базовая группа, вхожу в которую объект
        /// </summary>
        public IBaseGroup OwnerBaseGroup
        {
            get
            {
                return RequestData<IBaseGroup>(Meta.Meta.PropertyDefinition, Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup);
            }
            set
            {
                SendData(Meta.Meta.PropertyDefinition, Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup, value);
            }
        }

        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return RequestData<Guid>(Meta.Meta.PropertyDefinition, Meta.Meta.IntfAbleToHaveId.Id, ref _id);
            }
        }
        #endregion
        #region IPropertyDefinition methods
        /// <summary>
        /// Получить метаданные определения свойства
        /// </summary>
        public IPropertyDefinitionMetadata GetMetadata()
        {
            // The server returns the metadata as a string, which
            // PropertyDefinitionMetadata.FromXml parses.
            var rev = ProxyClient.Execute<string, IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.GetMetadata);
            var res = PropertyDefinitionMetadata.FromXml(rev);
            // The parsed tree gets its upward links here. Each compare operation is pointed at
            // res, and each compare option is pointed at its operation, so code holding an option
            // can reach its operation and the definition metadata.
            foreach (var op in res.InnerCompareOperationsMetadata)
            {
                op.PropertyDefinitionMetadata = res;
                foreach (var opt in op.InnerCompareOptionsMetadata)
                {
                    opt.CompareOperationMetadata = op;
                }
            }                                
            return res;
        }

        /// <summary>
        /// Проверяет можно ли преобразовать тип свойства.
        /// </summary>
        public bool CanChangeType(PropertyType newType)
        {
            // PropertyType travels as a ushort, so the enum value is cast before it is sent.
            return ProxyClient.Execute<bool, IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.CanChangeTypeByNewType,
                (ushort)newType);
        }

        /// <summary>
        /// Преобразует свойство из одного типа в другой
        /// </summary>
        public Welletec.Polynom.Api.IPropertyDefinition ChangeType(PropertyType newType)
        {
            // The server hands back a definition object as the result. This instance's cached
            // _type is left as it was.
            return ProxyClient.Execute<IPropertyDefinition, IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.ChangeTypeByNewType,
                (ushort)newType);
        }

        /// <summary>
        /// Присвоить значение свойства
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyValueOwner owner, IContract contract, IPropertyValueData data)
        {
            // The value data is first converted with PropertyValue.GetApiPropValueDataSerialize
            // into the transport form before it is sent with the owner and contract.
            return ProxyClient.Execute<IPropertyValue, IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.AssignPropertyValueByOwnerAndContractAndData,
                owner,
                contract,
                PropertyValue.GetApiPropValueDataSerialize(data));
        }

        /// <summary>
        /// Удалить объект
        /// </summary>
        public void Delete()
        {
            // Deletion goes through DeleteThis, which ApiObject provides.
            DeleteThis();
        }

        /// <summary>
        /// Переместить определение свойства в указанную группу.
        /// </summary>
        public void MoveTo(Welletec.Polynom.Api.IPropDefGroup destinationPropDefGroup)
        {
            // MoveTo sends the move request without a result. CanMoveTo below asks the same
            // question as a check.
            ProxyClient.Execute<IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.MoveToByDestinationPropDefGroup,
                destinationPropDefGroup);
        }

        /// <summary>
        /// Возможность перемещения в указанную группу.
        /// </summary>
        public bool CanMoveTo(Welletec.Polynom.Api.IPropDefGroup destinationPropDefGroup)
        {
            return ProxyClient.Execute<bool, IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.CanMoveToByDestinationPropDefGroup,
                destinationPropDefGroup);
        }

        /// <summary>
        /// Валидация значения свойства по уникальности
        /// </summary>
        public bool IsValueValidByUniqueness(IPropertyOwner propertyOwner, IContract contract, IPropertyValueData valueData)
        {
            // The value is serialized the same way as in AssignPropertyValue, so both calls send
            // the data in one form.
            return ProxyClient.Execute<bool, IPropertyDefinition>(
                this,
                Meta.Meta.PropertyDefinition.IsValueValidByUniquenessByPropertyOwnerAndContractAndValueData,
                propertyOwner,
                contract,
                PropertyValue.GetApiPropValueDataSerialize(valueData));
        }
        #endregion
    
        #region IModelObject members
    
        /// <summary>
        /// The base class gets the index first. Only if it declines are this class's members tried,
        /// in order, and the first match stores the value and returns true. False tells the caller
        /// the index belongs to neither. The casts throw InvalidCastException if the value has the
        /// wrong type.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.PropertyDefinition, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.Meta.IntfCodeableApiObject.Code.Match(Meta.Meta.PropertyDefinition, index))
            {
                _code = (string)value;
                return true;
            }
            if (Meta.Meta.IntfAbleToHaveDescription.Description.Match(Meta.Meta.PropertyDefinition, index))
            {
                // Writing into the RtfString's InnerValue instead of replacing the object keeps
                // the instance returned by Description in step with index-based updates.
                _description.InnerValue = (string)value;
                return true;
            }
            if (Meta.Meta.PropertyDefinition.Type.Match(index))
            {
                // The type arrives as an object and is cast to PropertyType before it is stored in
                // _type.
                _type = (PropertyType)value;
                return true;
            }
            if (Meta.Meta.PropertyDefinition.OwnerGroup.Match(index))
            {
                _ownerGroup = (IPropDefGroup)value;
                return true;
            }
            if (Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.Meta.PropertyDefinition, index))
            {
                _absoluteCode = (string)value;
                return true;
            }
            if (Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Meta.PropertyDefinition, index))
            {
                _ownerBaseGroup = (IBaseGroup)value;
                return true;
            }
            if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.PropertyDefinition, index))
            {
                _id = (Guid)value;
                return true;
            }
            return false;
        }
    
        /// <summary>
        /// This mirrors SetValue: base first, then the members this class reads back. The members
        /// handled here are name, code, description and the two owner groups, and any other index
        /// returns false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.PropertyDefinition, index))
            {
                value = _name;
                return true;
            }
            if (Meta.Meta.IntfCodeableApiObject.Code.Match(Meta.Meta.PropertyDefinition, index))
            {
                value = _code;
                return true;
            }
            if (Meta.Meta.IntfAbleToHaveDescription.Description.Match(Meta.Meta.PropertyDefinition, index))
            {
                value =  _description.InnerValue;
                return true;
            }
            // Owner references are passed through GetStrongApiEntity instead of returning the
            // cached interface directly.
            if (Meta.Meta.PropertyDefinition.OwnerGroup.Match(index))
            {
                value = GetStrongApiEntity(_ownerGroup);
                return true;
            }
            if (Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Meta.PropertyDefinition, index))
            {
                value = GetStrongApiEntity(_ownerBaseGroup);
                return true;
            }
            return false;
        }
    
        #endregion
        /// <summary>
        /// Subclasses turn their own value data into the transport type.
        /// PropertyValue.GetApiPropValueDataSerialize supplies the serialized data passed to
        /// AssignPropertyValue and IsValueValidByUniqueness.
        /// </summary>
        public abstract DataContract.Objects.ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue);

        public abstract IPropertyValueData GetDefaultPropertyValueData();

        /// <summary>
        /// Deserialization unwraps the transport object and hands only its ValueData to the
        /// subclass hook.
        /// </summary>
        public IPropertyValueData ToApiPropValueDataDeserialize(DataContract.Objects.ApiPropValueData propertyValue)
        {
            // A null ApiPropValueData reaches the internal hook as null because of the
            // null-conditional access, so subclasses must accept null.
            return ToApiPropValueDataDeserializeInternal(propertyValue?.ValueData);
        }

        public abstract IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue);

        /// <summary>
        /// The default is false. A subclass that returns true opts its values into the hash check
        /// in AssignPropertyValueWide.
        /// </summary>
        public virtual bool UseValueHash()
        {
            return false;
        }

        /// <summary>
        /// This queues an assignment into a wide operation. Hash checks use the definition
        /// argument's UseValueHash and Identifier, while the queued entry is registered under this
        /// instance.
        /// </summary>
        protected void AssignPropertyValueWide(IWideOperation wideOperation, PropertyDefinition definition, IPropertyValueOwner owner, IContract contract, DataContract.Objects.ApiPropValueData data)
        {
            // With no wide operation, nothing is queued and the call returns silently.
            if (wideOperation == null)
                return;
            // The interface is cast to the concrete WideOperation to reach Extern, ExternLocker
            // and AddOperationData. Any other implementation throws InvalidCastException here.
            var concreteOperation = (WideOperation)wideOperation;
            // Hash handling is skipped for null data or for definitions that do not opt in, and
            // such data is queued unchanged.
            if (data != null && definition.UseValueHash())
            {
                // The lock on ExternLocker guards the shared hash dictionary and its sets against
                // concurrent assignments into the same operation.
                lock (concreteOperation.ExternLocker)
                {
                    var externHashes = concreteOperation.Extern;

                    // There is one hash set per definition, keyed by Identifier and created the
                    // first time that definition is seen in this operation.
                    if (!externHashes.TryGetValue(definition.Identifier, out var hash))
                    {
                        hash = new HashSet<Common.Values.ValueHash>();
                        externHashes.Add(definition.Identifier, hash);
                    }
                    // If a hash was already queued in this operation, or CheckPropValueExists
                    // reports it, the data is rebuilt with the same type and hash but a null value
                    // part. For example, with two assignments of hash H and the server lacking H,
                    // the first keeps its value and the second is sent with null.
                    if (hash.Contains(data.Hash))
                        data = new DataContract.Objects.ApiPropValueData(data.PropertyType, data.Hash, null);
                    else if (ProxyClient.CheckPropValueExists(definition, data))
                        data = new DataContract.Objects.ApiPropValueData(data.PropertyType, data.Hash, null);
                    // The hash is recorded in every case. Adding a hash already present leaves the
                    // HashSet unchanged.
                    hash.Add(data.Hash);
                }
            }
            // The assignment is wrapped with CreateSyncOverAsyncOperation, using parameters built
            // from owner, contract and the possibly reduced data, and is added to the operation
            // under this definition.
            concreteOperation.AddOperationData(
                this,
                ProxyClient.CreateSyncOverAsyncOperation(this, Meta.Meta.PropertyDefinition.AssignPropertyValueByOwnerAndContractAndDataWideOperation, ProxyClient.GetAssignPropertyValueParameters(owner, contract, data))
                );
        }
    }
    #endregion
}
