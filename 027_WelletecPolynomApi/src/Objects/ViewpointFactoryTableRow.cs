using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using static Welletec.Polynom.Api.Metadata.Meta.Meta;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

// ReSharper disable RedundantNameQualifier

namespace Welletec.Polynom.Api.Objects
{
   	/// <summary>
   	/// This is a proxy for a single table row. Cached fields are filled lazily by RequestData or
   	/// pushed in through SetValue, and every operation is forwarded through ProxyClient under the
   	/// IViewpointFactoryTableRow interface.
   	/// </summary>
   	internal class ViewpointFactoryTableRow : ApiObject, IViewpointFactoryTableRow
   	{
   		#region Cached

      private IImagePropertyValue _tileImage;
      /// <summary> TileImage (IPropertyOwner) </summary>
      public IImagePropertyValue TileImage
      {
      	// TileImage is looked up by combining this row's meta with an interface relation.
      	// RequestData receives the backing field by ref, so the cached value and the server lookup
      	// share one slot, which SetValue also fills.
      	get { return RequestData<IImagePropertyValue>(Meta.Meta.ViewpointFactoryTableRow, Meta.Meta.IntfPropertyOwner.TileImage, ref _tileImage); }
      }

      private IViewpointFactoryTable _viewpointFactoryTable;
      /// <summary> ViewpointFactoryTable </summary>
      public IViewpointFactoryTable ViewpointFactoryTable
      {
      	// The parent table is read through a relation declared on the row's own meta, with no
      	// separate interface relation passed.
      	get { return RequestData<IViewpointFactoryTable>(Meta.Meta.ViewpointFactoryTableRow.ViewpointFactoryTable, ref _viewpointFactoryTable); }
      }


				/// <summary>
				/// These managed collections are created on first access by EnsureManagedCollection
				/// and then held in the field, so later reads reuse the same collection instance.
				/// </summary>
				private Welletec.Polynom.Api.Collections.ManagedApiCollection _realizedContracts;
				/// <summary> Реализованные контракты (IPropertyOwner) </summary> // PropRealizedContracts
      	public IApiReadOnlyCollection<IContract> RealizedContracts
				{ get { return EnsureManagedCollection<IContract>(Meta.Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts); } }

				private Welletec.Polynom.Api.Collections.ManagedApiCollection _allContracts;
				/// <summary> Пересчитанные реализованные контракты (IPropertyOwner) </summary> // PropAllContracts
      	public IApiReadOnlyCollection<IContract> AllContracts
				{ get { return EnsureManagedCollection<IContract>(Meta.Meta.IntfPropertyOwner.AllContracts, ref _allContracts); } }

				private Welletec.Polynom.Api.Collections.ManagedApiCollection _inheritedConcepts;
				/// <summary> Унаследованные концепты (IPropertyOwner) </summary> // PropInheritedConcepts
      	public IApiReadOnlyCollection<IConcept> InheritedConcepts
				{ get { return EnsureManagedCollection<IConcept>(Meta.Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts); } }

				private Welletec.Polynom.Api.Collections.ManagedApiCollection _autoAppointedConcepts;
				/// <summary> Автоматически назначенные концепты (IPropertyOwner) </summary> // PropAutoAppointedConcepts
      	public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts
				{ get { return EnsureManagedCollection<IConcept>(Meta.Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts); } }

				private Welletec.Polynom.Api.Collections.ManagedApiCollection _properties;
				/// <summary> Свойства (IPropertyOwner) </summary> // PropProperties
      	public IApiReadOnlyCollection<IProperty> Properties
				{ get { return EnsureManagedCollection<IProperty>(Meta.Meta.IntfPropertyOwner.Properties, ref _properties); } }

				private Welletec.Polynom.Api.Collections.ManagedApiCollection _scopes;
				/// <summary> Скоупы (IPropertyOwner) </summary> // PropScopes
      	public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes
				{ get { return EnsureManagedCollection<IPropertyOwnerScope>(Meta.Meta.IntfPropertyOwner.Scopes, ref _scopes); } }

			private Guid _id;
			/// <summary> Id (IAbleToHaveId) </summary>
			public Guid Id
			{
				// Id has no setter. It is filled only through RequestData or through SetValue when
				// the server pushes values.
				get { return RequestData<Guid>(Meta.Meta.ViewpointFactoryTableRow, Meta.Meta.IntfAbleToHaveId.Id, ref _id); }
			}

			private string _code;
			/// <summary> Код (ICodeableApiObject) </summary> // PropCode
			public string Code
			{
				get { return RequestData<string>(Meta.Meta.ViewpointFactoryTableRow, Meta.Meta.IntfCodeableApiObject.Code, ref _code); }
				// The write goes through SendData with the same meta pair the getter uses, so the
				// cached _code and the server value refer to one relation.
				set { SendData<string>(Meta.Meta.ViewpointFactoryTableRow, Meta.Meta.IntfCodeableApiObject.Code, ref _code, value); }
			}

			private string _absoluteCode;
			/// <summary> Абсолютный код (IAbsoluteCodeableApiObject) </summary>
			public string AbsoluteCode
			{
				// AbsoluteCode is read-only here even though Code can be set. SetValue may still
				// overwrite the cached value with a pushed one.
				get { return RequestData<string>(Meta.Meta.ViewpointFactoryTableRow, Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode); }
			}



   		#endregion Cached

      #region ViewpointFactoryTableRow struct

      /// <summary> Создает экземпляр объекта ViewpointFactoryTableRow. </summary> /// <param name="apiObjectMeta">Мета-объект.</param> /// <param name="objectId">Идентификатор при формате хранения, отличном от guid.</param>
      public ViewpointFactoryTableRow(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
      {
      }
      #endregion ViewpointFactoryTableRow struct

      #region Methods

      /// <summary>
      /// Получает флаги защиты объекта для текущего пользователя.
      /// </summary>
      /// <returns>Объект типа Protection</returns>
      public Protection GetProtection()
      {
      	// This call is evaluated for the current user, so the returned protection flags can differ
      	// between users.
      	return ProxyClient.Execute<Protection, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetProtection
      	);
      }
      /// <summary>
      /// Получает свойства владельца по контекстной группе и свойствам.
      /// </summary>
      /// <param name="contextGroup">Контекстная группа.</param> /// <param name="options">Опции.</param>
      /// <returns>Свойства владельца</returns>
      public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
      {
      	// The options enum is sent as its int value, so the numeric values of
      	// PropertyCollectionOptions have to match what the server expects.
      	return ProxyClient.ExecuteCollection<IProperty, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions,
      		contextGroup,
      		(int)options);
      }
      /// <summary>
      /// Получает свойства владельца по контекстной группе и свойствам только из контекстной группы.
      /// </summary>
      /// <param name="contextGroup">Контекстная группа.</param> /// <param name="options">Опции.</param>
      /// <returns>Свойства владельца</returns>
      public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
      {
      	return ProxyClient.ExecuteCollection<IProperty, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions,
      		contextGroup,
      		(int)options);
      }
      /// <summary>
      /// Создать собственное свойство.
      /// </summary>
      /// <param name="propertyDefinition">PropertyDefinition.</param>
      public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
      {
      	ProxyClient.Execute<IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition,
      		propertyDefinition);
      }
      /// <summary>
      /// Создает собственные свойства.
      /// </summary>
      /// <param name="propertyDefinitions">Определения свойств.</param>
      public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
      {
      	// The definitions are sent as a single collection call, not one call per item.
      	ProxyClient.ExecuteWithCollection<IViewpointFactoryTableRow, IPropertyDefinition>(this, Meta.Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions,
      		propertyDefinitions);
      }
      /// <summary>
      /// Удаляет собственное свойство.
      /// </summary>
      /// <param name="propertyDefinition">Определение свойства, которое надо удалить.</param>
      /// <returns>True - свойство было удалено</returns>
      public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
      {
      	return ProxyClient.Execute<bool, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition,
      		propertyDefinition);
      }
      /// <summary>
      /// Назначает значение свойству.
      /// </summary>
      /// <param name="definition">IPropertyDefinition.</param>
      /// <param name="contract">IContract.</param>
      /// <param name="data">IPropertyValueData.</param>
      /// <returns>IPropertyValue.</returns>
      public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
      {
      	// Unlike the other operations, this one is delegated to the definition object with this
      	// row passed as the owner. The result is cast to IPropertyValue, so a different return
      	// type throws InvalidCastException.
      	return definition.AssignPropertyValue(this, contract, data);
      }
      /// <summary>
      /// Вычислить значения значений динамических свойств.
      /// </summary>
      public void Evaluate()
      {
      	ProxyClient.Execute<IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.Evaluate
      	);
      }
      /// <summary>
      /// Неуникально ли значение для одного из объектов, реализующих контракт.
      /// </summary>
      /// <param name="definition">Определение значения, которое проверяем на уникальность</param> /// <param name="contract">Контракт значения, которое проверяем на уникальность</param> /// <param name="valueData">Само значение, которое проверяем на уникальность</param>
      /// <returns>True - не уникально</returns>
      public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
      {
      	// The value data is serialized through PropertyValue before it is sent, while definition
      	// and contract are passed as they are. Despite the method name, the documented return
      	// value is true when the value is not unique.
      	return ProxyClient.Execute<bool, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData,
      		definition,
      		contract,
      		PropertyValue.GetApiPropValueDataSerialize(valueData));
      }
      /// <summary>
      /// Реализовать контракт.
      /// </summary>
      /// <param name="contract">Контракт.</param>
      /// <returns>Realization.</returns>
      public IContractRealization RealizeContract(IContract contract)
      {
      	return ProxyClient.Execute<IContractRealization, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.RealizeContractByContract,
      		contract);
      }
      /// <summary>
      /// Дереализовать контракт.
      /// </summary>
      /// <param name="contract">Контракт.</param>
      /// <returns>Удачно дереализовали.</returns>
      public bool DerealizeContract(IContract contract)
      {
      	return ProxyClient.Execute<bool, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.DerealizeContractByContract,
      		contract);
      }
      /// <summary>
      /// Удалить данный объект.
      /// </summary>
      public void Delete()
      {
      	// Deletion is handled by the base class DeleteThis rather than by a direct proxy call.
      	DeleteThis();
      }
      /// <summary>
      /// Добавить динамическое свойство.
      /// </summary>
      /// <param name="contractPropertySource">Источник динамического свойства.</param>
      public void AddDynamicProperty(IContractPropertySource contractPropertySource)
      {
      	ProxyClient.Execute<IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource,
      		contractPropertySource);
      }
      /// <summary>
      /// Можно ли реализовать контракт.
      /// </summary>
      /// <param name="contract">Контракт.</param>
      /// <returns>Может ли объект реализовать данный контракт.</returns>
      public bool CanRealizeContract(IContract contract)
      {
      	return ProxyClient.Execute<bool, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.CanRealizeContractByContract,
      		contract);
      }
      /// <summary>
      /// Можно ли дереализовать контракт.
      /// </summary>
      /// <param name="contract">Контракт.</param>
      /// <returns>Может ли объект дереализовать данный контракт.</returns>
      public bool CanDerealizeContract(IContract contract)
      {
      	return ProxyClient.Execute<bool, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.CanDerealizeContractByContract,
      		contract);
      }
      /// <summary>
      /// Реализует ли объект данный контракт.
      /// </summary>
      /// <param name="contract">Контракт.</param>
      /// <returns>Флаг, реализует ли объект данный контракт.</returns>
      public bool Realizes(IContract contract)
      {
      	return ProxyClient.Execute<bool, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.RealizesByContract,
      		contract);
      }
      /// <summary>
      /// Получает свойства владельца по параметрам.
      /// </summary>/// <param name="options">Опции.</param>
      /// <returns>Свойства владельца</returns>
      public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
      {
      	return ProxyClient.ExecuteCollection<IProperty, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertiesByOptions,
      		(int)options);
      }
      /// <summary>
      /// Получает значение свойства по его коду.
      /// </summary>
      /// <param name="propDefCode">Код определения свойства.</param>
      /// <returns>IPropertyValue.</returns>
      public IPropertyValue GetPropertyValue(string propDefCode)
      {
      	return ProxyClient.Execute<IPropertyValue, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode,
      		propDefCode);
      }
      /// <summary>
      /// 	<para>Получает свойство по его коду в контроде контракта.</para>
      /// </summary>
      /// <param name="propDefCode">Код определения свойства.</param>
      /// <param name="contract">Контракт, необходим для определения контекста поиска свойства.</param>
      /// <param name="ignoreEvents">Не запускать событие вычисления динамического свойства.</param>
      /// <returns>IProperty.</returns>
      public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
      {
      	// When contract is null, it is still forwarded as an argument, so the server decides the
      	// search context. Setting ignoreEvents to true suppresses the dynamic property evaluation
      	// event.
      	return ProxyClient.Execute<IProperty, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents,
      		propDefCode,
      		contract,
      		ignoreEvents);
      }
      /// <summary>
      /// 	<para>Получает свойство по его квалификатору. Возможно определить как код свойства (как в GetProperty) так и его guid.</para>
      /// </summary>
      /// <param name="propertyQualifier">Квалификатор свойства.</param>
      /// <param name="ignoreEvents">Не запускать событие вычисления динамического свойства.</param>
      /// <returns>IProperty.</returns>
      public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
      {
      	// The qualifier may carry either a property code or a guid, and the server resolves which
      	// one it is.
      	return ProxyClient.Execute<IProperty, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents,
      		propertyQualifier,
      		ignoreEvents);
      }
      /// <summary>
      /// Получает реализацию данного контракта.
      /// </summary>
      /// <param name="contract">Контракт.</param>
      /// <returns>Realization.</returns>
      public IContractRealization GetContractRealization(IContract contract)
      {
      	return ProxyClient.Execute<IContractRealization, IViewpointFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetContractRealizationByContract,
      		contract);
      }
      /// <summary> Set value for <see cref="ApiObject"> ApiObject </see> </summary>
      /// <param name="index">Field index (generated from AllRelations)</param>
      /// <param name="value">Field value</param>
      /// <returns> Success setting value </returns>
      /// <remarks> Don`t use manual changes </remarks>
      protected override bool SetValue(byte index, object value)
      {
        // The base class gets the first chance to consume the index. Only indices it rejects fall
        // through to this row's fields, so a field matched here never shadows one the base already
        // handles.
        if (base.SetValue(index, value))
        {
          return true;
        }
      	// Each check matches the incoming byte index against a relation of this row's meta and
      	// stores the value into the same backing field that the matching getter reads. The cast
      	// assumes the server sent the declared type for that relation, so a value of any other
      	// type throws InvalidCastException.
      	if (Meta.Meta.IntfPropertyOwner.TileImage.Match(Meta.Meta.ViewpointFactoryTableRow, index))
      	{
          _tileImage = (IImagePropertyValue)value;
          return true;
      	}
      	// The parent table relation belongs to the row's own meta, so Match takes only the index.
      	// Interface relations such as TileImage, Id, Code and AbsoluteCode are instead resolved
      	// against this row's meta.
      	if (Meta.Meta.ViewpointFactoryTableRow.ViewpointFactoryTable.Match(index))
      	{
          _viewpointFactoryTable = (IViewpointFactoryTable)value;
          return true;
      	}
      	if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.ViewpointFactoryTableRow, index))
      	{
          // Unboxing to Guid requires a boxed Guid, so a null value here throws instead of leaving
          // the field unchanged.
          _id = (System.Guid)value;
          return true;
      	}
      	if (Meta.Meta.IntfCodeableApiObject.Code.Match(Meta.Meta.ViewpointFactoryTableRow, index))
      	{
          _code = (string)value;
          return true;
      	}
      	if (Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.Meta.ViewpointFactoryTableRow, index))
      	{
          _absoluteCode = (string)value;
          return true;
      	}

        // Returning false tells the caller that the index belongs to neither the base class nor
        // this row.
        return false;
      }

      /// <summary> Get cached value for <see cref="ApiObject"> ApiObject </see> </summary>
      /// <param name="index">Field index (generated from AllRelations)</param>
      /// <param name="value">Field cached value</param>
      /// <returns> Success getting cached value </returns>
      /// <remarks> Don`t use manual changes </remarks>
      protected override bool GetValue(byte index, out object value)
      {
        // Base class indices are resolved first; only when the base does not claim the index are
        // this row's own fields checked. GetValue exposes a cached value for Code alone, so the
        // other cached fields are never returned through this path and each must go through its
        // own RequestData call.
        if (base.GetValue(index, out value))
        {
          return true;
        }
      	if (Meta.Meta.IntfCodeableApiObject.Code.Match(Meta.Meta.ViewpointFactoryTableRow, index))
      	{
          value = _code;
          return true;
      	}

        return false;
      }


      #endregion Methods
   	}
}
