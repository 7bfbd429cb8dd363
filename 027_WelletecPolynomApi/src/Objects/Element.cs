using System;
using System.Collections.Generic;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    // element
    internal class Element : ApiObject, IElement
    {
        /// <summary>
        /// Local copies of server-side values. Each property passes its field by reference to
        /// RequestData, SendData or EnsureManagedCollection, so those helpers read and fill the
        /// field directly. A field keeps its default until the helper or SetValue writes it, for
        /// example null, false or Guid.Empty.
        /// </summary>
        private string _name;
        private RtfString _description;
        private string _uniqueId;
        private IGroup _ownerGroup;
        private IBaseGroup _ownerBaseGroup;
        private IImagePropertyValue _tileImage;
        private Applicability _applicability;
        private IElement _linkedElement;
        private ManagedApiCollection _realizedContracts;
        private ManagedApiCollection _allContracts;
        private ManagedApiCollection _inheritedConcepts;
        private ManagedApiCollection _autoAppointedConcepts;
        private ManagedApiCollection _properties;
        private ManagedApiCollection _scopes;
        private ManagedApiCollection _parentGroups;
        private ManagedApiCollection _restrictedListItems;
        private ManagedApiCollection _links;
        private ManagedApiCollection _viewpoints;
        private ManagedApiCollection _availableLinkDefinitionEndsForCompatibilitySearch;
        private ManagedApiCollection _allDocuments;
        private ManagedApiCollection _documents;
        private ManagedApiCollection _extraLocations;
        private ISerialNumbers _serialNumbers;
        private bool _isInFavorites;
        private Guid _id;

        /// <summary>
        /// В конструкторе размещены инициализации интерфейсных свой-в
        /// </summary>
        public Element(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
            // The description wrapper is created here once and is never replaced. Its InnerValue
            // is passed by reference in the Description getter and is written by SetValue. Because
            // of that, the wrapper must exist before any of those run.
            _description = new RtfString(this, Meta.Element, Meta.IntfAbleToHaveDescription.Description);
        }

        public string Name
        {
            // Both accessors go through the base helpers with the backing field by reference. The
            // setter sends the value and also updates the local copy.
            get { return RequestData(Meta.Element, Meta.IntfAbleToHaveChangeableName.Name, ref _name); }
            set { SendData(Meta.Element, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }
        }

        public IRtfString Description
        {
            get
            {
                // Refreshes the text inside the existing wrapper and returns that same instance
                // each time. A caller holding an earlier IRtfString therefore sees the current
                // value, and the result is never null.
                RequestData(Meta.Element, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        public string UniqueId
        {
            get { return RequestData(Meta.Element, Meta.IntfAbleToHaveUniqueId.UniqueId, ref _uniqueId); }
            set { SendData(Meta.Element, Meta.IntfAbleToHaveUniqueId.UniqueId, ref _uniqueId, value); }
        }

        public IGroup OwnerGroup
        {
            // OwnerGroup uses the one-argument form because its meta member belongs to
            // Meta.Element directly, not to a shared interface.
            get { return RequestData(Meta.Element.OwnerGroup, ref _ownerGroup); }
            set { SendData(Meta.Element.OwnerGroup, ref _ownerGroup, value); }
        }

        public IBaseGroup OwnerBaseGroup
        {
            get { return RequestData(Meta.Element, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup); }
            set { SendData(Meta.Element, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup, value); }
        }

        public IImagePropertyValue TileImage
        {
            get { return RequestData(Meta.Element, Meta.IntfPropertyOwner.TileImage, ref _tileImage); }
        }

        public Applicability Applicability
        {
            get { return RequestData(Meta.Element, Meta.IntfApplicableApiObject.Applicability, ref _applicability); }
            set { SendData(Meta.Element, Meta.IntfApplicableApiObject.Applicability, ref _applicability, value); }
        }

        public IElement LinkedElement
        {
            get { return RequestData(Meta.Element, Meta.IntfLinkable.LinkedElement, ref _linkedElement); }
        }

        public IApiReadOnlyCollection<IContract> RealizedContracts
        {
            // Each collection property hands its field to EnsureManagedCollection by reference, so
            // the collection it returns can be kept in that field. All of these collections are
            // read-only to callers. Changes are made through the operation methods below.
            get { return EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts); }
        }

        public IApiReadOnlyCollection<IContract> AllContracts
        {
            get { return EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts); }
        }

        public IApiReadOnlyCollection<IConcept> InheritedConcepts
        {
            get { return EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts); }
        }

        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts
        {
            get { return EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts); }
        }

        public IApiReadOnlyCollection<IProperty> Properties
        {
            get { return EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties); }
        }

        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes
        {
            get { return EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes); }
        }

        public IApiReadOnlyCollection<IBaseGroup> ParentGroups
        {
            get { return EnsureManagedCollection<IBaseGroup>(Meta.IntfGroupPropertyOwner.ParentGroups, ref _parentGroups); }
        }

        public IApiReadOnlyCollection<IRestrictedListGroupPropertyOwnerItem> RestrictedListItems
        {
            get
            {
                return EnsureManagedCollection<IRestrictedListGroupPropertyOwnerItem>(Meta.IntfGroupPropertyOwner.RestrictedListItems,
                    ref _restrictedListItems);
            }
        }

        public IApiReadOnlyCollection<ILink> Links
        {
            get { return EnsureManagedCollection<ILink>(Meta.IntfLinkable.Links, ref _links); }
        }

        public IApiReadOnlyCollection<IViewpoint> Viewpoints
        {
            get { return EnsureManagedCollection<IViewpoint>(Meta.Element.Viewpoints, ref _viewpoints); }
        }

        public IApiReadOnlyCollection<ILinkDefinitionEnd> AvailableLinkDefinitionEndsForCompatibilitySearch
        {
            get
            {
                return EnsureManagedCollection<ILinkDefinitionEnd>(Meta.Element.AvailableLinkDefinitionEndsForCompatibilitySearch,
                    ref _availableLinkDefinitionEndsForCompatibilitySearch);
            }
        }

        public IApiReadOnlyCollection<IOwnedDocument> AllDocuments
        {
            get { return EnsureManagedCollection<IOwnedDocument>(Meta.IntfDocumentOwner.AllDocuments, ref _allDocuments); }
        }

        public IApiReadOnlyCollection<IDocument> Documents
        {
            get { return EnsureManagedCollection<IDocument>(Meta.IntfDocumentOwner.Documents, ref _documents); }
        }

        public IApiReadOnlyCollection<IStringAttribute> ExtraLocations
        {
            get { return EnsureManagedCollection<IStringAttribute>(Meta.Element.ExtraLocations, ref _extraLocations); }
        }

        public ISerialNumbers SerialNumbers
        {
            get { return RequestData(Meta.Element, Meta.IntfSerialNumberOwner.SerialNumbers, ref _serialNumbers); }
        }

        public bool IsInFavorites
        {
            get { return RequestData(Meta.Element, Meta.IntfAbleToBeFavorite.IsInFavorites, ref _isInFavorites); }
        }

        public Guid Id
        {
            // Id is read-only. SetValue can fill it, but GetValue never returns it.
            get { return RequestData(Meta.Element, Meta.IntfAbleToHaveId.Id, ref _id); }
        }

        #region Операции

        /// <summary>
        /// Получить оценку прав доступа к данному элементу.
        /// </summary>
        public Protection GetProtection()
        {
            return ProxyClient.Execute<Protection, IElement>(this, Meta.IntfPropertyOwner.GetProtection);
        }

        /// <summary>
        /// Копировать элемент.
        /// </summary>
        /// <param name="destinationGroup">Группа, куда будет проведено копирование.</param>
        /// <param name="nameOfTheCopy">Имя копии.</param>
        /// <param name="options">Опции копирования.</param>
        public IElement CopyTo(IGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None)
        {
            // The copying options are sent as an int, so the server must read the same enum
            // values. With the default None, only the group and the name of the copy decide the
            // result.
            return ProxyClient.Execute<IElement, IElement>(this, Meta.Element.CopyToByDestinationGroupAndNameOfTheCopyAndOptions, destinationGroup, nameOfTheCopy, (int)options);
        }

        /// <summary>
        /// Связать с точкой зрения.
        /// </summary>
        public void LinkViewpoint(IViewpoint viewpoint)
        {
            ProxyClient.Execute<IElement>(this, Meta.Element.LinkViewpointByViewpoint, viewpoint);
        }

        /// <summary>
        /// Связать с точкими зрения.
        /// </summary>
        public void LinkViewpoints(IEnumerable<IViewpoint> viewpoints)
        {
            // The whole sequence goes to the server in a single call through
            // ExecuteWithCollection. LinkViewpoint, by contrast, makes one call per viewpoint.
            ProxyClient.ExecuteWithCollection<IElement, IViewpoint>(this, Meta.Element.LinkViewpointsByViewpoints, viewpoints);
        }

        /// <summary>
        /// Разорвать связь с точкой зрения.
        /// </summary>
        public void UnlinkViewpoint(IViewpoint viewpoint)
        {
            ProxyClient.Execute<IElement>(this, Meta.Element.UnlinkViewpointByViewpoint, viewpoint);
        }

        /// <summary>
        /// Разорвать связь с точкими зрения.
        /// </summary>
        public void UnlinkViewpoints(IEnumerable<IViewpoint> viewpoints)
        {
            ProxyClient.ExecuteWithCollection<IElement, IViewpoint>(this, Meta.Element.UnlinkViewpointsByViewpoints, viewpoints);
        }

        /// <summary>
        /// Возвращает значения для области Базы данных в виде строки 'Группа#Имя#Версия'
        /// </summary>
        public string GetBOSimpleLocation()
        {
            return ProxyClient.Execute<string, IElement>(this, Meta.Element.GetBOSimpleLocation);
        }

        /// <summary>
        /// Создать местонахождение объекта в области базы данных на основе введённого имени местонахождения объекта.
        /// Использовать только с клиент-серверным АПИ.
        /// </summary>
        /// <returns/>
        public IStringAttribute CreateExtraLocation(string extraLocation)
        {
            return ProxyClient.Execute<IStringAttribute, IElement>(this, Meta.Element.CreateExtraLocationByExtraLocation, extraLocation);
        }

        /// <summary>
        /// Переместить в указанную группу (проверку прав доступа выполнять отдельно).
        /// </summary>
        /// <param name="destinationGroup">Группа, в которую перемещают объект.</param>
        public void MoveTo(IGroup destinationGroup)
        {
            // The summary says access rights are not checked by this call. CanMoveTo(IGroup) and
            // GetProtection are separate calls that can be made first.
            ProxyClient.Execute<IElement>(this, Meta.Element.MoveToByDestinationGroup, destinationGroup);
        }

        /// <summary>
        /// Проверить возможность перемещения в указанную группу.
        /// </summary>
        /// <param name="destinationGroup">Группа, в которую может быть перемещен объект.</param>
        /// <returns>
        /// true - объект может быть перемещен в соответствующий папке класс;
        /// false - объект не может быть перемещен в соответствующий папке класс.
        /// </returns>
        public bool CanMoveTo(IGroup destinationGroup)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.Element.CanMoveToByDestinationGroup, destinationGroup);
        }

        /// <summary>
        /// Получить все действительные свойства для элемента.
        /// </summary>
        /// <param name="contextGroup">Контекстная группа.</param>
        /// <param name="options">Опции для определения характеристик входящих в коллекцию свойств.</param>
        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            // This overload needs a context group and uses a different server operation from
            // GetProperties(options). The two overloads are not the same call with a null group.
            return ProxyClient.ExecuteCollection<IProperty, IElement>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);
        }

        /// <summary>
        /// Получить свойства (унаследованные или назначенные) для элемента из контекстной группы.
        /// </summary>
        /// <param name="contextGroup">Контекстная группа.</param>
        /// <param name="options">Опции для определения характеристик входящих в коллекцию свойств. Допускается выбирать только один вариант из значений области Source.</param>
        /// <returns>Свойства (унаследованные или назначенные) для элемента, которые получены из классификации в соответствии с указанными параметрами.</returns>
        /// <remarks>Методу не важна точка зрения.</remarks>
        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            // The summary limits options to a single value from the Source area. That rule is not
            // checked here, and the value is sent as given.
            return ProxyClient.ExecuteCollection<IProperty, IElement>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int)options);
        }

        /// <summary>
        /// Создать собственное свойство.
        /// </summary>
        /// <param name="propertyDefinition">Свойство определения.</param>
        public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
        {
            ProxyClient.Execute<IElement>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        /// <summary>
        /// Создать собственные свойства.
        /// </summary>
        /// <param name="propertyDefinitions">Свойства определения.</param>
        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
        {
            ProxyClient.ExecuteWithCollection<IElement, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);
        }

        /// <summary>
        /// Удалить собственное свойство.
        /// </summary>
        /// <param name="propertyDefinition">Свойство определения.</param>
        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        /// <summary>
        /// Назначить значение свойства.
        /// </summary>
        /// <param name="definition">Определение свойства для элемента.</param>
        /// <param name="contract">Контракт.</param>
        /// <param name="data">Данные о необходимом значении.</param>
        /// <returns>Назначненное значение свойства.</returns>
        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
        {
            // This makes no server call of its own and hands the work to the definition. A null
            // definition throws NullReferenceException before anything is sent.
            return definition.AssignPropertyValue(this, contract, data);
        }

        /// <summary>
        /// Выполнить умную оценку свойств.
        /// Действия для текущей точки зрения.
        /// </summary>
        public void Evaluate()
        {
            ProxyClient.Execute<IElement>(this, Meta.IntfPropertyOwner.Evaluate);
        }

        /// <summary>
        /// Проверяет является ли значение уникальным.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <param name="definition">Определение свойства для элемента.</param>
        /// <param name="contract">Контракт.</param>
        /// <param name="valueData">Выражение.</param>
        /// <returns>Является ли значение уникальным.</returns>
        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
        {
            // The value data is serialized with PropertyValue.GetApiPropValueDataSerialize before
            // sending. Definition and contract go as they are.
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData));
        }

        /// <summary>
        /// Связать с документом.
        /// </summary>
        /// <param name="document">Связанный документ.</param>
        public void LinkDocument(IDocument document)
        {
            ProxyClient.Execute<IElement>(this, Meta.IntfDocumentOwner.LinkDocumentByDocument, document);
        }

        /// <summary>
        /// Разорвать связь с документом.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <param name="document">Разрываемая связь.</param>
        public bool UnlinkDocument(IDocument document)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfDocumentOwner.UnlinkDocumentByDocument, document);
        }

        /// <summary>
        /// Создать иерархическую запись в которую помещен объект и все доступные концы определений связи.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <param name="options">Дополнительные опции.</param>
        /// <param name="showMultiplicities">Виды кратностей.</param>
        public ILinkableEndsTree CreateLinkableEndsTree(LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None, ISet<LinkEndMultiplicity> showMultiplicities = null)
        {
            // The multiplicity set is sent as passed, and null is the default. Options are sent as
            // an int.
            return ProxyClient.Execute<ILinkableEndsTree, IElement>(this, Meta.IntfLinkable.CreateLinkableEndsTreeByOptionsAndShowMultiplicities, (int)options, showMultiplicities);
        }

        /// <summary>
        /// Создать иерархическую запись для объекта со связанными окончаниями элементов.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <param name="options">Дополнительные опции.</param>
        public IElementLinksTree CreateLinksTree(ElementLinksTreeOptions options = ElementLinksTreeOptions.None)
        {
            return ProxyClient.Execute<IElementLinksTree, IElement>(this, Meta.IntfLinkable.CreateLinksTreeByOptions, (int)options);
        }

        /// <summary>
        /// Удалить.
        /// </summary>
        public void Delete()
        {
            // Deletion goes through the base class's DeleteThis rather than through a ProxyClient
            // call of its own.
            DeleteThis();
        }

        /// <summary>
        /// Реализовать СВОЙСТВО без назначения значения СВОЙСТВА.
        /// </summary>
        /// <param name="contract">СВОЙСТВО.</param>
        /// <returns>Реализованное СВОЙСТВО.</returns>
        public IContractRealization RealizeContract(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IElement>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);
        }

        /// <summary>
        /// Проверяет наличие значений СВОЙСТВА в Табдаче СВОЙСТВ.
        /// </summary>
        /// <param name="contract">СВОЙСТВО.</param>
        public bool DerealizeContract(IContract contract)
        {
            // The return value is passed on from the server without change.
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);
        }

        /// <summary>
        /// Добавить свойство-ссылку.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <param name="contractPropertySource">Источник .</param>
        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            ProxyClient.Execute<IElement>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);
        }

        /// <summary>
        /// Возвращает bool значение оценки для объекта на принадлежность к переданному restricted list.
        /// true - объект является частью restricted list; false - объект не является частью restricted list.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <param name="restrictedList">Ограниченный список.</param>
        public bool IsInRestrictedList(IRestrictedList restrictedList)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfGroupPropertyOwner.IsInRestrictedListByRestrictedList, restrictedList);
        }

        /// <summary>
        /// В консольных приложениях не возможно, т.к. обращатется к конфигурационному файлу.
        /// Метод Проверяет является ли ассоциированное приложение BORelatedApplication для расширения файла двойным кликом по окну NavigatorForm.
        /// А так же происходит дополнительная проверка является ли значением ассоциированного приложения NavigatorForm.exe.
        /// Если ВСЕ поля объекта пустые, то возвращает путь к Элементам - '\_ELEMENTS'.
        /// Действия для текущей точки зрения.
        /// </summary>
        /// <returns>Путь к местоположению в виде строки.</returns>
        public string GetDefaultLocation()
        {
            return ProxyClient.Execute<string, IElement>(this, Meta.IntfLocateableApiObject.GetDefaultLocation);
        }

        /// <summary>
        /// Использование устарело. Вместо этого следует использовать метод IElement.SerialNumbers.SetValues(...).
        /// </summary>
        /// <remarks>
        /// При вызове совершенно аналогичного метода коллекции serialNumbers контрольные суммы будут пересчитаны и метод успешно отработает.
        /// SerialNumbers.GetValues(vaultNumber, referenceNumber, catalogNumber, groupNumber) также отработает
        /// успешно сразу после вызова метода SerialNumbers.SetValues(...).
        /// А этот метод (DirectSetSerialNumbers) выдает исключение, если в зашифрованных данных в базе контрольная сумма не соответствует данным.
        /// </remarks>
        [Obsolete("Использование устарело. Вместо этого следует использовать метод IElement.SerialNumbers.SetValues(...).")]
        public void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
        {
            // The four numbers are sent by position in the order vault, reference, catalogue,
            // group. Reordering the arguments would store the values in the wrong fields. The
            // remarks say this path throws when the stored checksum does not match the data, while
            // SerialNumbers.SetValues recalculates the checksums.
            ProxyClient.Execute<IElement>(this, Meta.IntfSerialNumberOwner.DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber, vaultNumber, referenceNumber, catalogNumber, groupNumber);
        }

        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            // This overload has no context group and is what a call with no arguments resolves to.
            return ProxyClient.ExecuteCollection<IProperty, IElement>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, (int)options);
        }

        /// <summary>
        /// Возвращает IApiObject - экземпляр связи для объекта.
        /// Действия для текущей точки зрения.
        /// Возвращает null, если экземпляра связи нет.
        /// </summary>
        public ILinkInstance GetLinkInstance(ILink link)
        {
            return ProxyClient.Execute<ILinkInstance, IElement>(this, Meta.IntfLinkable.GetLinkInstanceByLink, link);
        }

        /// <summary>
        /// Возможно ли реализовать контракт.
        /// Если объект не поддерживает контракт, бросает исключение <see cref="PolynomApiException"/>.
        /// Если объект поддерживает контракт - возвращает true или false в зависимости от наличия реализации.
        /// Действия для текущей точки зрения.
        /// Если возможно реализовать контракт, реализует его в СОБСТВЕННЫХ СВОЙСТВАХ объекта.
        /// </summary>
        public bool CanRealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);
        }

        /// <summary>
        /// Возможна ли дереализация контракта.
        /// Если объект не поддерживает контракт, бросает исключение <see cref="PolynomApiException"/>.
        /// Если объект поддерживает контракт - возвращает true или false в зависимости от наличия реализации.
        /// Действия для текущей точки зрения.
        /// Если возможно реализовать контракт, реализует его в СОБСТВЕННЫХ СВОЙСТВАХ объекта.
        /// </summary>
        public bool CanDerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);
        }

        /// <summary>
        /// Реализован ли контракт.
        /// </summary>
        public bool Realizes(IContract contract)
        {
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);
        }

        /// <summary>
        /// Значение свойства или null, если свойства с таким кодом нет.
        /// </summary>
        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return ProxyClient.Execute<IPropertyValue, IElement>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, propDefCode);
        }

        /// <summary>
        /// Свойство или null, если свойства с таким кодом нет.
        /// </summary>
        /// <param name="propDefCode">Коде свойства.</param>
        /// <param name="contract">Контракт.</param>
        /// <param name="ignoreEvents">Не учитывать ли события. Не используется, теперь события оцениваются в полном объеме.</param>
        /// <remarks>В этой версии использется только propertyDefinitionCode и Contract компоненты из квалификатора</remarks>
        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
        {
            // ignoreEvents is still sent to the server even though the parameter comment says it
            // is not used. Contract defaults to null.
            return ProxyClient.Execute<IProperty, IElement>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, propDefCode, contract, ignoreEvents);
        }

        /// <summary>
        /// Свойство или null, если свойства с таким квалификатором нет.
        /// </summary>
        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
        {
            // The qualifier overload uses its own server operation. ignoreEvents is passed through
            // as in the code-based overload.
            return ProxyClient.Execute<IProperty, IElement>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);
        }

        /// <summary>
        /// Реализация контракта в виде значения свойства или null, если реализации с таким контрактом нет.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IElement>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, contract);
        }

        /// <summary>
        /// Переместить в папку избранное.
        /// </summary>
        public void MoveTo(IFavoritesStructureItem targetStructureItem)
        {
            // This overload moves the element within favorites and is chosen by the static type of
            // the argument. An IGroup argument goes to the catalogue move above.
            ProxyClient.Execute<IElement>(this, Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem, targetStructureItem);
        }

        /// <summary>
        /// Проверить возможность перемещения в указанную группу.
        /// </summary>
        /// <param name="targetStructureItem">Группа, в которую перемещают объект.</param>
        /// <returns>
        /// true - объект может быть перемещен в указанную группу;
        /// false - объект не может быть перемещен в указанную группу.
        /// </returns>
        public bool CanMoveTo(IFavoritesStructureItem targetStructureItem)
        {
            // This is the favorites counterpart of CanMoveTo(IGroup) and uses a separate server
            // operation, so one result says nothing about the other.
            return ProxyClient.Execute<bool, IElement>(this, Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem, targetStructureItem);
        }

        /// <summary>
        /// Вернуть экземпляр связи для объекта по определению связи.
        /// Действия для текущей точки зрения.
        /// </summary>
        public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd)
        {
            return ProxyClient.Execute<ILink, IElement>(this, Meta.IntfLinkable.GetLinkByLinkDefinitionEnd, linkDefinitionEnd);
        }

        public string GetElementFactoryLocation()
        {
            return ProxyClient.Execute<string, IElement>(this, Meta.IntfAbleToHaveElementFactoryLocation.GetElementFactoryLocation);
        }

        #endregion

        /// <summary>
        /// Stores a value received for a field index into the matching backing field. The base
        /// class gets the first chance, so an index it handles never reaches the element's own
        /// fields.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            // Interface members are matched together with Meta.Element, so their index is resolved
            // for this type. OwnerGroup is a member of Meta.Element itself and matches on the
            // index alone, the same form RequestData and SendData use for it. Each cast is
            // unchecked. A value of another type throws InvalidCastException. A null sent for
            // IsInFavorites, Id or Applicability throws NullReferenceException, because those are
            // value types.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Element, index))
                _name = (string)value;
            else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Element, index))
                _description.InnerValue = (string)value;
            else if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Element, index))
                _uniqueId = (string)value;
            else if (Meta.Element.OwnerGroup.Match(index))
                _ownerGroup = (IGroup)value;
            else if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Element, index))
                _ownerBaseGroup = (IBaseGroup)value;
            else if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Element, index))
                _tileImage = (IImagePropertyValue)value;
            else if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Element, index))
                _applicability = (Applicability)value;
            else if (Meta.IntfLinkable.LinkedElement.Match(Meta.Element, index))
                _linkedElement = (IElement)value;
            else if (Meta.IntfSerialNumberOwner.SerialNumbers.Match(Meta.Element, index))
                _serialNumbers = (ISerialNumbers)value;
            else if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.Element, index))
                _isInFavorites = (bool)value;
            else if (Meta.IntfAbleToHaveId.Id.Match(Meta.Element, index))
                _id = (Guid)value;
            else
                return false;
            // True means the index was taken and one field was overwritten. False means neither
            // the base class nor this class recognises the index, and no field was changed.
            return true;
        }

        /// <summary>
        /// Returns the value of a field so it can be sent. The base class is asked first and wins
        /// on any index it claims. Only the fields with a setter here, plus the description, can be
        /// returned. Read-only fields such as TileImage, LinkedElement, SerialNumbers,
        /// IsInFavorites and Id have no branch, so their indexes return false even though SetValue
        /// fills them. Adding a setter to one of those properties needs a matching branch here.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            // Owner groups go out through GetStrongApiEntity instead of as the raw field.
            // Applicability goes out as an int, the same way every option enum in this class is
            // cast to int before a server call. The branches use the same match forms as SetValue,
            // so the two methods stay in line for each index.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Element, index))
                value = _name;
            else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Element, index))
                value = _description.InnerValue;
            else if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Element, index))
                value = _uniqueId;
            else if (Meta.Element.OwnerGroup.Match(index))
                value = GetStrongApiEntity(_ownerGroup);
            else if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Element, index))
                value = GetStrongApiEntity(_ownerBaseGroup);
            else if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Element, index))
                value = (int)_applicability;
            else
                return false;
            // True means the value holds this element's field for the index. False means neither
            // the base class nor this class owns the index, and the value is whatever
            // base.GetValue left in it.
            return true;
        }
    }
}
