/*
 * Implements a table row as a remote proxy object that owns properties and contracts. Scalar
 * values are cached in private fields through RequestData, and collections through
 * EnsureManagedCollection. Most operations are single ProxyClient calls, each identified by a meta
 * member and sent with this row as the target. SetValue and GetValue exchange field values by byte
 * index, and they defer to the base class first.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using static Welletec.Polynom.Api.Objects.PropertyValue;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Members inherited from the property-owner interface are resolved against this type's meta,
    /// while the row's own members (Owner, OwningValue, Position) are looked up directly on
    /// Meta.TablePropertyRow.
    /// </summary>
    internal class TablePropertyRow : ApiObject,
        ITablePropertyRow
    {
        #region Поля

        /// <summary>
        /// Cache for TileImage, filled by RequestData or by SetValue when the matching index
        /// arrives.
        /// </summary>
        IImagePropertyValue _tileImage;

        /// <summary>
        /// The managed collection fields are filled only by reference through
        /// EnsureManagedCollection; SetValue never writes them.
        /// </summary>
        ManagedApiCollection _realizedContracts;

        ManagedApiCollection _allContracts;
        
        ManagedApiCollection _inheritedConcepts;

        ManagedApiCollection _autoAppointedConcepts;

        ManagedApiCollection _properties;

        ManagedApiCollection _scopes;

        /// <summary>
        /// Cache for Owner, the property owner the row belongs to, written by RequestData or by
        /// SetValue.
        /// </summary>
        IPropertyOwner _owner;
        
        /// <summary>
        /// Cache for the table value that contains this row, written by RequestData or by SetValue.
        /// </summary>
        ITablePropertyValue _owningValue;

        /// <summary>
        /// Position is the only field that GetValue can also read back by index.
        /// </summary>
        int _position;

        /// <summary>
        /// Starts as Guid.Empty until RequestData or SetValue assigns it.
        /// </summary>
        Guid _id;

        #endregion

        #region Конструктор

        /// <summary>
        /// Only forwards the meta and object id to the base; every cache field keeps its default
        /// (null, 0 or Guid.Empty) until it is first requested or set.
        /// </summary>
        public TablePropertyRow(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region Свойства и методы доступа

        #region IPropertyOwner

        /// <summary>
        /// Изображение генерации плиток
        /// </summary>
        public IImagePropertyValue TileImage => RequestData(Meta.TablePropertyRow,
            Meta.IntfPropertyOwner.TileImage, ref _tileImage);

        /// <summary>
        /// Все контракты, реализованные непосредственно
        /// </summary>
        public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);

        /// <summary>
        /// Набор всех контрактов, реализованных непосредственно и унаследованных от концептов, включая контракты, реализованные косвенно с участием концептов-наследников.
        /// </summary>
        public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);

        /// <summary>
        /// Концепты, от которых наследуется объект. Это множество строится на основе контрактов из Realized Contracts по правилам наследования контрактов.
        /// </summary>
        public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);

        /// <summary>
        /// Концепты, приписанные блоку автоматически.
        /// </summary>
        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);

        /// <summary>
        /// Свойства объекта
        /// </summary>
        public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);
        #endregion

        /// <summary>
        /// Область действия констант объекта.
        /// </summary>
        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);

        /// <summary>
        /// Владелец строки таблицы
        /// </summary>
        public IPropertyOwner Owner => RequestData(Meta.TablePropertyRow.Owner, ref _owner);

        /// <summary>
        /// Ссылка на значение, которое содержит данную строку
        /// </summary>
        public ITablePropertyValue OwningValue => RequestData(Meta.TablePropertyRow.OwningValue, ref _owningValue);

        /// <summary>
        /// This is the row's only writable value; reads go through RequestData and writes go
        /// through SendData, and both use the same _position cache.
        /// </summary>
        public int Position
        {
            get => RequestData(Meta.TablePropertyRow.Position, ref _position);

            set => SendData(Meta.TablePropertyRow.Position, ref _position, value);
        }

        /// <summary>
        /// Уникальный идентификатор объекта из репозитория.
        /// </summary>
        public Guid Id => RequestData(Meta.TablePropertyRow, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Asks the remote side each time without caching, so repeated calls can return different
        /// results.
        /// </summary>
        public Protection GetProtection() => ProxyClient.Execute<Protection, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetProtection);

        /// <summary>
        /// The enum is cast to int before sending, as in every other options overload here, so
        /// options travel as their numeric value.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
            => ProxyClient.ExecuteCollection<IProperty, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);

        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default) 
            => ProxyClient.ExecuteCollection<IProperty, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int) options);

        /// <summary>
        /// Sends a single definition; CreateOwnProperties below uses ExecuteWithCollection to pass
        /// the whole sequence in one call instead.
        /// </summary>
        public void CreateOwnProperty(IPropertyDefinition propertyDefinition) 
            => ProxyClient.Execute<ITablePropertyRow>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);

        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions) 
            => ProxyClient.ExecuteWithCollection<ITablePropertyRow, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);

        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
            => ProxyClient.Execute<bool, ITablePropertyRow>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);

        /// <summary>
        /// Unlike the other operations this makes no ProxyClient call of its own; it hands the work
        /// to the definition and passes this row as the owner, with data left unserialized.
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data) 
            => definition.AssignPropertyValue(this, contract, data);

        public void Evaluate() => ProxyClient.Execute<ITablePropertyRow>(this, Meta.IntfPropertyOwner.Evaluate);

        public IContractRealization RealizeContract(IContract contract)
            => ProxyClient.Execute<IContractRealization, ITablePropertyRow>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);

        /// <summary>
        /// The value data is first converted by GetApiPropValueDataSerialize from PropertyValue,
        /// and that converted form is what gets sent, not the raw IPropertyValueData.
        /// </summary>
        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
            => ProxyClient.Execute<bool, ITablePropertyRow>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition,
                contract, GetApiPropValueDataSerialize(valueData));

        public bool DerealizeContract(IContract contract)
            => ProxyClient.Execute<bool, ITablePropertyRow>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
            => ProxyClient.Execute<ITablePropertyRow>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);

        public bool Realizes(IContract contract)
            => ProxyClient.Execute<bool, ITablePropertyRow>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);

        public bool CanRealizeContract(IContract contract)
            => ProxyClient.Execute<bool, ITablePropertyRow>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);

        public bool CanDerealizeContract(IContract contract)
            => ProxyClient.Execute<bool, ITablePropertyRow>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);

        public IApiReadOnlyCollection<IProperty> GetProperties(
            PropertyCollectionOptions options = PropertyCollectionOptions.Default)
            => ProxyClient.ExecuteCollection<IProperty, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions,
                (int)options);

        public IPropertyValue GetPropertyValue(string propDefCode)
            => ProxyClient.Execute<IPropertyValue, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode,
                propDefCode);

        /// <summary>
        /// With the defaults, contract is sent as null and ignoreEvents as false; all three
        /// arguments are passed in that order to the meta method.
        /// </summary>
        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
            => ProxyClient.Execute<IProperty, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents,
                propDefCode, contract, ignoreEvents);

        /// <summary>
        /// This overload locates the property by a qualifier object instead of by code and
        /// contract.
        /// </summary>
        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false) =>
            ProxyClient.Execute<IProperty, ITablePropertyRow>(this,
                Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);

        public IContractRealization GetContractRealization(IContract contract)
            => ProxyClient.Execute<IContractRealization, ITablePropertyRow>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract,
                contract);

        /// <summary>
        /// Deletion is handled entirely by the base class's DeleteThis.
        /// </summary>
        public void Delete() => DeleteThis();

        #endregion

        #region Методы

        /// <summary>
        /// The base class gets the first chance at every index, and once it accepts one this class
        /// does not handle it. Each branch stores the value and returns true, and an unmatched
        /// index returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // TileImage is an interface member, so its index is matched in the context of
            // Meta.TablePropertyRow rather than on its own.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.TablePropertyRow, index))
            {
                _tileImage = (IImagePropertyValue)value;

                return true;
            }

            // Own members match on the index alone; the cast throws InvalidCastException if the
            // value is not an IPropertyOwner.
            if (Meta.TablePropertyRow.Owner.Match(index))
            {
                _owner = (IPropertyOwner) value;

                return true;
            }

            if (Meta.TablePropertyRow.OwningValue.Match(index))
            {
                _owningValue = (ITablePropertyValue)value;

                return true;
            }

            // This is an unboxing cast, so a boxed value of any type other than int, for example a
            // long, throws InvalidCastException.
            if (Meta.TablePropertyRow.Position.Match(index))
            {
                _position = (int) value;

                return true;
            }

            // Like TileImage, the Id member comes from the id interface and is matched against
            // this type's meta.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.TablePropertyRow, index))
            {
                _id = (Guid) value;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Position gets an extra branch after the base class, so an index for Owner,
        /// OwningValue, TileImage or Id that the base does not handle returns false here even when
        /// the field holds a value.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Returns the cached field as it is, without calling RequestData, so before any load
            // or set this gives 0.
            if (Meta.TablePropertyRow.Position.Match(index))
            {
                value = _position;

                return true;
            }

            return false;
        }

        #endregion
    }
}
