/*
 * Exposes one element factory table row to client code. Property getters read backing fields, and
 * methods pass each operation to ProxyClient, keyed by a metadata descriptor. Scalar and reference
 * properties go through RequestData with their field passed by ref. Collections go through
 * EnsureManagedCollection. The GetValue and SetValue overrides let the base class read and write
 * the same scalar fields by byte index. Members declared on shared interfaces are identified by
 * pairing the interface descriptor with Meta.ElementFactoryTableRow, while the row's own members
 * use their descriptor alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    #region Класс Строка фабрики элементов

    /// <summary>
    /// Implements property-owner, linkable, deletable, codeable and locateable behaviour by
    /// forwarding to the ApiObject base helpers and ProxyClient. The only logic it keeps locally is
    /// the mapping between metadata indices and the backing fields below.
    /// </summary>
    internal class ElementFactoryTableRow : ApiObject, IElementFactoryTableRow, IPropertyOwner, IPropertyValueOwner, IApiObject, IApiEntity, INotifyPropertyChanged, IAbleToHaveId, IDeleteableApiObject, IAbsoluteCodeableApiObject, ILinkable, ILocateableApiObject
    {
        #region Поля

        /// <summary>
        /// Scalar and reference backing fields. SetValue assigns them by metadata index, and the
        /// matching getters pass them by ref to RequestData, so each field has both a read path and
        /// a write path.
        /// </summary>
        private IImagePropertyValue _tileImage;
        private IElementFactoryTable _elementFactoryTable;
        private IViewpoint2dFactoryTable _viewpoint2dFactoryTable;
        private IViewpoint3dFactoryTable _viewpoint3dFactoryTable;
        /// <summary>
        /// Collection backing fields. Each one is handed by ref to EnsureManagedCollection and
        /// never appears in SetValue or GetValue, so the index-based paths cannot change it.
        /// </summary>
        private ManagedApiCollection _realizedContracts;
        private ManagedApiCollection _allContracts;
        private ManagedApiCollection _inheritedConcepts;
        private ManagedApiCollection _autoAppointedConcepts;
        private ManagedApiCollection _properties;
        private ManagedApiCollection _scopes;
        /// <summary>
        /// Backs Guid, the one property with a setter. It is also the only field GetValue can
        /// report back to the base class.
        /// </summary>
        private Guid _guid;
        private string _absoluteCode;
        private ManagedApiCollection _coreProperties;
        /// <summary>
        /// Backs Id. Id is a separate value from _guid, read through the IAbleToHaveId descriptor
        /// and read-only here.
        /// </summary>
        private Guid _id;
        private IElement _linkedElement;
        private IGroup _ownerGroup;
        private ManagedApiCollection _links;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Hands the type descriptor and numeric object id to ApiObject. Every proxy call below
        /// passes this instance, so both values identify the row for all later requests.
        /// </summary>
        public ElementFactoryTableRow(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId){}

        #endregion

        #region Свойства

        #region Tile image

        /// <inheritdoc />
        public IImagePropertyValue TileImage
        {
            get
            {
                // Uses the two-descriptor form of RequestData because TileImage is declared on the
                // property-owner interface. The row's class descriptor tells the interface member
                // which concrete type it is read for.
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow,
                    Meta.Meta.IntfPropertyOwner.TileImage,
                    ref _tileImage);
            }
        }

        #endregion Tile image

        #region Element factory table

        /// <inheritdoc />
        public IElementFactoryTable ElementFactoryTable
        {
            get
            {
                // Uses the single-descriptor form because ElementFactoryTable is a member of the
                // row's own metadata. The same applies to the two viewpoint table getters below.
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow.ElementFactoryTable,
                    ref _elementFactoryTable);
            }
        }

        #endregion Element factory table

        #region Viewpoint 2d factory table

        /// <inheritdoc />
        public IViewpoint2dFactoryTable Viewpoint2dFactoryTable
        {
            get
            {
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow.Viewpoint2dFactoryTable,
                    ref _viewpoint2dFactoryTable);
            }
        }

        #endregion Viewpoint 2d factory table

        #region Viewpoint 3d factory table

        /// <inheritdoc />
        public IViewpoint3dFactoryTable Viewpoint3dFactoryTable
        {
            get
            {
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow.Viewpoint3dFactoryTable,
                    ref _viewpoint3dFactoryTable);
            }
        }

        #endregion Viewpoint 3d factory table

        #region Realized contracts

        /// <inheritdoc />
        public IApiReadOnlyCollection<IContract> RealizedContracts
        {
            get
            {
                // Collection properties share one pattern: the interface descriptor names the
                // collection and the ref field holds the collection instance that is returned.
                // RealizedContracts and AllContracts use separate descriptors and separate fields,
                // so they are independent collections.
                return EnsureManagedCollection<IContract>(
                    Meta.Meta.IntfPropertyOwner.RealizedContracts,
                    ref _realizedContracts);
            }
        }

        #endregion Realized contracts

        #region All contracts

        /// <inheritdoc />
        public IApiReadOnlyCollection<IContract> AllContracts
        {
            get
            {
                return EnsureManagedCollection<IContract>(
                    Meta.Meta.IntfPropertyOwner.AllContracts,
                    ref _allContracts);
            }
        }

        #endregion All contracts

        #region Inherited concepts

        /// <inheritdoc />
        public IApiReadOnlyCollection<IConcept> InheritedConcepts
        {
            get
            {
                return EnsureManagedCollection<IConcept>(
                    Meta.Meta.IntfPropertyOwner.InheritedConcepts,
                    ref _inheritedConcepts);
            }
        }

        #endregion Inherited concepts

        #region Auto appointed concepts

        /// <inheritdoc />
        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts
        {
            get
            {
                return EnsureManagedCollection<IConcept>(
                    Meta.Meta.IntfPropertyOwner.AutoAppointedConcepts,
                    ref _autoAppointedConcepts);
            }
        }

        #endregion Auto appointed concepts

        #region Properties

        /// <inheritdoc />
        public IApiReadOnlyCollection<IProperty> Properties
        {
            get
            {
                return EnsureManagedCollection<IProperty>(
                    Meta.Meta.IntfPropertyOwner.Properties,
                    ref _properties);
            }
        }

        #endregion Properties

        #region Scopes

        /// <inheritdoc />
        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes
        {
            get
            {
                return EnsureManagedCollection<IPropertyOwnerScope>(
                    Meta.Meta.IntfPropertyOwner.Scopes,
                    ref _scopes);
            }
        }

        #endregion Scopes

        #region Guid

        /// <inheritdoc />
        public Guid Guid
        {
            get
            {
                // Reads through the row's own Guid descriptor. SetValue and GetValue test that
                // same descriptor, so it is the key that links this getter and setter to the
                // index-based paths.
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow.Guid,
                    ref _guid);
            }

            set
            {
                // Passes the descriptor, the field by ref and the new value to SendData. This is
                // the only property write in the class.
                SendData(
                    Meta.Meta.ElementFactoryTableRow.Guid,
                    ref _guid,
                    value);
            }
        }

        #endregion Guid

        #region AbsoluteCode

        /// <inheritdoc />
        public string AbsoluteCode
        {
            get
            {
                // AbsoluteCode is declared on the codeable interface, so it needs the class
                // descriptor as well. SetValue matches it the same way before assigning
                // _absoluteCode.
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow,
                    Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode,
                    ref _absoluteCode);
            }
        }

        #endregion AbsoluteCode

        #region Core properties

        /// <inheritdoc />
        public IApiReadOnlyCollection<IProperty> CoreProperties
        {
            get
            {
                // CoreProperties uses the row's own descriptor, unlike Properties, which uses the
                // property-owner interface descriptor. The two are separate collections with
                // separate fields.
                return EnsureManagedCollection<IProperty>(
                    Meta.Meta.ElementFactoryTableRow.CoreProperties,
                    ref _coreProperties);
            }
        }

        #endregion Core properties

        #region Id

        /// <inheritdoc />
        public Guid Id
        {
            get
            {
                // Id, LinkedElement and OwnerGroup are all read-only here. SetValue is the only
                // code that assigns their fields.
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow,
                    Meta.Meta.IntfAbleToHaveId.Id,
                    ref _id);
            }
        }

        #endregion Id

        #region LinkedElement

        /// <inheritdoc />
        public IElement LinkedElement
        {
            get
            {
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow,
                    Meta.Meta.IntfLinkable.LinkedElement,
                    ref _linkedElement);
            }
        }

        #endregion LinkedElement

        #region OwnerGroup

        /// <inheritdoc />
        public IGroup OwnerGroup
        {
            get
            {
                return RequestData(
                    Meta.Meta.ElementFactoryTableRow,
                    Meta.Meta.IntfLinkable.OwnerGroup,
                    ref _ownerGroup);
            }
        }

        #endregion OwnerGroup

        #region Links

        /// <inheritdoc />
        public IApiReadOnlyCollection<ILink> Links
        {
            get
            {
                return EnsureManagedCollection<ILink>(
                    Meta.Meta.IntfLinkable.Links,
                    ref _links);
            }
        }

        #endregion Links

        #endregion Свойства

        #region Методы

        #region GetProtection

        /// <inheritdoc />
		public Protection GetProtection()
		{
			// Methods that take no arguments send Array.Empty<object>(), which avoids allocating a
			// new array on each call. The generic arguments give the result type and the owner
			// interface type.
			return ProxyClient.Execute<Protection, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetProtection, Array.Empty<object>());
		}

        #endregion GetProtection

        #region GetProperties

        /// <inheritdoc />
		public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
		{
			// The options enum is cast to int before being boxed into the argument array. The
			// other methods that take an options enum do the same.
			return ProxyClient.ExecuteCollection<IProperty, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, new object[]{contextGroup, (int)options});
		}

        #endregion GetProperties

        #region GetPropertiesOnlyFromContextGroup

        /// <inheritdoc />
		public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
		{
			return ProxyClient.ExecuteCollection<IProperty, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, new object[]{contextGroup, (int)options});
		}

        #endregion GetPropertiesOnlyFromContextGroup

        #region CreateOwnProperty

        /// <inheritdoc />
		public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
		{
			// Void operations use the single-type Execute overload, which has no result to read
			// back.
			ProxyClient.Execute<IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, new object[]{propertyDefinition});
		}

        #endregion CreateOwnProperty

        #region CreateOwnProperties

        /// <inheritdoc />
		public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
		{
			// ExecuteWithCollection is used because the argument is a sequence of definitions, not
			// a single object. The enumerable is passed as the only element of the argument array.
			ProxyClient.ExecuteWithCollection<IElementFactoryTableRow, IPropertyDefinition>(this, Meta.Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, new object[]{propertyDefinitions});
		}

        #endregion CreateOwnProperties

        #region DeleteOwnProperty

        /// <inheritdoc />
		public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
		{
			return ProxyClient.Execute<bool, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, new object[]{propertyDefinition});
		}

        #endregion DeleteOwnProperty

        #region AssignPropertyValue

        /// <inheritdoc />
		public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
		{
			// The only method that does not call ProxyClient. It passes this row to the definition
			// as the owner, so a null definition throws NullReferenceException here before
			// anything else happens.
			return definition.AssignPropertyValue(this, contract, data);
		}

        #endregion AssignPropertyValue

        #region Evaluate

        /// <inheritdoc />
		public void Evaluate()
		{
			ProxyClient.Execute<IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.Evaluate, Array.Empty<object>());
		}

        #endregion Evaluate

        #region IsValueValidByUniqueness

        /// <inheritdoc />
		public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
		{
			// Unlike the other methods, this one does not pass valueData as is. It first converts
			// it with PropertyValue.GetApiPropValueDataSerialize, while definition and contract go
			// into the array unchanged.
			return ProxyClient.Execute<bool, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, new object[]{definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData)});
		}

        #endregion IsValueValidByUniqueness

        #region RealizeContract

        /// <inheritdoc />
		public IContractRealization RealizeContract(IContract contract)
		{
			return ProxyClient.Execute<IContractRealization, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.RealizeContractByContract, new object[]{contract});
		}

        #endregion RealizeContract

        #region DerealizeContract

        /// <inheritdoc />
		public bool DerealizeContract(IContract contract)
		{
			return ProxyClient.Execute<bool, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.DerealizeContractByContract, new object[]{contract});
		}

        #endregion DerealizeContract

        #region Delete

        /// <inheritdoc />
        public void Delete()
        {
            // Deletion goes through the base DeleteThis helper and not through a descriptor on
            // this class.
            DeleteThis();
        }

        #endregion Delete

        #region CreateViewpoint2dFactoryTable

        /// <inheritdoc />
		public IViewpoint2dFactoryTable CreateViewpoint2dFactoryTable()
		{
			// Creating a viewpoint table uses a row-specific descriptor and returns the new table.
			// This method does not assign _viewpoint2dFactoryTable; that field changes only
			// through RequestData or SetValue.
			return ProxyClient.Execute<IViewpoint2dFactoryTable, IElementFactoryTableRow>(this, Meta.Meta.ElementFactoryTableRow.CreateViewpoint2dFactoryTable, Array.Empty<object>());
		}

        #endregion CreateViewpoint2dFactoryTable

        #region CreateViewpoint3dFactoryTable

        /// <inheritdoc />
		public IViewpoint3dFactoryTable CreateViewpoint3dFactoryTable()
		{
			return ProxyClient.Execute<IViewpoint3dFactoryTable, IElementFactoryTableRow>(this, Meta.Meta.ElementFactoryTableRow.CreateViewpoint3dFactoryTable, Array.Empty<object>());
		}

        #endregion CreateViewpoint3dFactoryTable

        #region AddDynamicProperty

        /// <inheritdoc />
		public void AddDynamicProperty(IContractPropertySource contractPropertySource)
		{
			ProxyClient.Execute<IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, new object[]{contractPropertySource});
		}

        #endregion AddDynamicProperty

        #region CanRealizeContract

        /// <inheritdoc />
		public bool CanRealizeContract(IContract contract)
		{
			return ProxyClient.Execute<bool, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.CanRealizeContractByContract, new object[]{contract});
		}

        #endregion CanRealizeContract

        #region CanDerealizeContract

        /// <inheritdoc />
		public bool CanDerealizeContract(IContract contract)
		{
			return ProxyClient.Execute<bool, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.CanDerealizeContractByContract, new object[]{contract});
		}

        #endregion CanDerealizeContract

        #region Realizes

        /// <inheritdoc />
		public bool Realizes(IContract contract)
		{
			return ProxyClient.Execute<bool, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.RealizesByContract, new object[]{contract});
		}

        #endregion Realizes

        #region GetPropertiesВ

        /// <inheritdoc />
		public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
		{
			// This overload and the one that takes contextGroup use different descriptors. Which
			// one runs depends only on whether a context group is supplied.
			return ProxyClient.ExecuteCollection<IProperty, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertiesByOptions, new object[]{(int)options});
		}

        #endregion GetPropertiesВ

        #region GetPropertyValue

        /// <inheritdoc />
		public IPropertyValue GetPropertyValue(string propDefCode)
		{
			return ProxyClient.Execute<IPropertyValue, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, new object[]{propDefCode});
		}

        #endregion GetPropertyValue

        #region GetProperty

        /// <inheritdoc />
		public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
		{
			// contract defaults to null and ignoreEvents to false. The defaults are placed in the
			// argument array like any other value, so the receiving side gets all three positions.
			return ProxyClient.Execute<IProperty, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, new object[]{propDefCode, contract, ignoreEvents});
		}

        #endregion GetProperty

        #region GetProperty2

        /// <inheritdoc />
		public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
		{
			// This overload selects the property by qualifier instead of by code and contract. It
			// uses its own descriptor, so it does not share behaviour with the code-based overload
			// above.
			return ProxyClient.Execute<IProperty, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, new object[]{propertyQualifier, ignoreEvents});
		}

        #endregion GetProperty2

        #region GetContractRealization

        /// <inheritdoc />
		public IContractRealization GetContractRealization(IContract contract)
		{
			return ProxyClient.Execute<IContractRealization, IElementFactoryTableRow>(this, Meta.Meta.IntfPropertyOwner.GetContractRealizationByContract, new object[]{contract});
		}

        #endregion GetContractRealization

        #region GetDefaultLocation

        /// <inheritdoc />
		public string GetDefaultLocation()
		{
			return ProxyClient.Execute<string, IElementFactoryTableRow>(this, Meta.Meta.IntfLocateableApiObject.GetDefaultLocation, Array.Empty<object>());
		}

        #endregion GetDefaultLocation

        #region GetLinkInstance

        /// <inheritdoc />
		public ILinkInstance GetLinkInstance(ILink link)
		{
			return ProxyClient.Execute<ILinkInstance, IElementFactoryTableRow>(this, Meta.Meta.IntfLinkable.GetLinkInstanceByLink, new object[]{link});
		}

        #endregion GetLinkInstance

        #region GetLink

        /// <inheritdoc />
		public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd)
		{
			return ProxyClient.Execute<ILink, IElementFactoryTableRow>(this, Meta.Meta.IntfLinkable.GetLinkByLinkDefinitionEnd, new object[]{linkDefinitionEnd});
		}

        #endregion GetLink

        #region CreateLinkableEndsTree

        /// <inheritdoc />
		public ILinkableEndsTree CreateLinkableEndsTree(LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None, ISet<LinkEndMultiplicity> showMultiplicities = null)
		{
			// showMultiplicities may be null and is sent as is alongside the int-cast options, so
			// the receiving side has to tell null apart from an empty set.
			return ProxyClient.Execute<ILinkableEndsTree, IElementFactoryTableRow>(this, Meta.Meta.IntfLinkable.CreateLinkableEndsTreeByOptionsAndShowMultiplicities, new object[]{(int)options, showMultiplicities});
		}

        #endregion CreateLinkableEndsTree

        #region CreateLinksTree

        /// <inheritdoc />
		public IElementLinksTree CreateLinksTree(ElementLinksTreeOptions options = ElementLinksTreeOptions.None)
		{
			// Returns a new tree object for each call; nothing is stored in a field.
			return ProxyClient.Execute<IElementLinksTree, IElementFactoryTableRow>(this, Meta.Meta.IntfLinkable.CreateLinksTreeByOptions, new object[]{(int)options});
		}

        #endregion CreateLinksTree

        #endregion Методы

        #region GetValue & SetValue

        ///<inheritdoc />
        protected override bool SetValue(byte index, object value)
        {
            // Вызываем базовый обработчик - в нем возможно установлено значение нужного свойства.
            if (base.SetValue(index, value)) return true;

            #region TileImage

            // Interface-declared members are matched with the class descriptor plus the index, and
            // the row's own members with the index alone. For example, an index that the base
            // SetValue does not claim and that matches TileImage for ElementFactoryTableRow lands
            // here. The checks run in order and the first match returns true.
            if (Meta.Meta.IntfPropertyOwner.TileImage.Match(Meta.Meta.ElementFactoryTableRow, index))
            {
                _tileImage = (IImagePropertyValue) value;
                return true;
            }

            #endregion TileImage

            #region ElementFactoryTable

            // Each reference assignment is a direct cast. A value of the wrong type throws
            // InvalidCastException, and null is stored as null.
            if (Meta.Meta.ElementFactoryTableRow.ElementFactoryTable.Match(index))
            {
                _elementFactoryTable = (IElementFactoryTable) value;
                return true;
            }

            #endregion ElementFactoryTable

            #region Viewpoint2dFactoryTable

            if (Meta.Meta.ElementFactoryTableRow.Viewpoint2dFactoryTable.Match(index))
            {
                _viewpoint2dFactoryTable = (IViewpoint2dFactoryTable) value;
                return true;
            }

            #endregion Viewpoint2dFactoryTable

            #region Viewpoint3dFactoryTable

            if (Meta.Meta.ElementFactoryTableRow.Viewpoint3dFactoryTable.Match(index))
            {
                _viewpoint3dFactoryTable = (IViewpoint3dFactoryTable) value;
                return true;
            }

            #endregion Viewpoint3dFactoryTable

            #region Guid

            // The same Guid descriptor is matched in GetValue, so a value written here can be read
            // back by index.
            if (Meta.Meta.ElementFactoryTableRow.Guid.Match(index))
            {
                // Unboxing into Guid throws NullReferenceException for null and
                // InvalidCastException for a boxed value of another type, so this index must carry
                // a real Guid.
                _guid = (Guid) value;
                return true;
            }

            #endregion Guid

            #region AbsoluteCode

            // AbsoluteCode is set only through this index path. The public property has no setter.
            if (Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.Meta.ElementFactoryTableRow, index))
            {
                _absoluteCode = (string) value;
                return true;
            }

            #endregion AbsoluteCode

            #region Id

            if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.ElementFactoryTableRow, index))
            {
                // Id is also a Guid, but it is matched through the IAbleToHaveId descriptor, so an
                // index for Guid never reaches this branch unless both descriptors match it.
                _id = (Guid) value;
                return true;
            }

            #endregion Id

            #region LinkedElement

            if (Meta.Meta.IntfLinkable.LinkedElement.Match(Meta.Meta.ElementFactoryTableRow, index))
            {
                _linkedElement = (IElement) value;
                return true;
            }

            #endregion LinkedElement

            #region OwnerGroup

            if (Meta.Meta.IntfLinkable.OwnerGroup.Match(Meta.Meta.ElementFactoryTableRow, index))
            {
                _ownerGroup = (IGroup) value;
                return true;
            }

            #endregion OwnerGroup

            // False means neither the base nor this class recognises the index; the caller gets no
            // indication of which field was expected.
            return false;
        }

        ///<inheritdoc />
        protected override bool GetValue(byte index, out object value)
        {
            // The base class is asked first, so an index it handles never reaches the Guid check
            // below.
            if (base.GetValue(index, out value)) return true;

            #region Guid

            if (Meta.Meta.ElementFactoryTableRow.Guid.Match(index))
            {
                // _guid is boxed into value. Only Guid is readable by index here, even though
                // SetValue can write nine fields.
                value = _guid;
                return true;
            }

            #endregion Guid

            // The out parameter still holds whatever the base GetValue assigned when it returned
            // false.
            return false;
        }

        #endregion GetValue & SetValue
    }

    #endregion Класс Строка фабрики элементов
}
