namespace Welletec.Polynom.Api.Objects
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Enumerators;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;

    /// <summary>
    /// Классификатор.
    /// <para>Классификаторы предназначен для классификации цифровой модели объекта или изделия,
    /// объекта планирования (например, по видам, выполняемым функциям, сборочным единицам и так
    /// далее), а также для установления соотношений между различными, классифицированными
    /// разными классификаторами, возможно, объектами проектирования.</para>
    /// </summary>
    internal class Catalog : MultiCatalog, ICatalog
    {
        private int _iconCode;
        private RtfString _description;
        private ManagedApiCollection _groups;
        private ManagedApiCollection _linkDefinitionEnds;

        public Catalog(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
            // Created once here because SetValue and GetValue read and write
            // _description.InnerValue directly; without it those calls would throw
            // NullReferenceException. Every read of Description returns this same wrapper.
            _description = new RtfString(this, Meta.Catalog, Meta.IntfAbleToHaveDescription.Description);
        }

        #region ICatalog, IGroupOwner

        public int IconCode
        {
            get { return RequestData(Meta.Catalog, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode); }

            set { SendData(Meta.Catalog, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode, value); }
        }

        public IRtfString Description
        {
            get
            {
                // Refreshes the wrapper's inner string in place through ref, so callers keep one
                // IRtfString instance whose text follows the latest value.
                RequestData<string>(Meta.Catalog, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);

                return _description;
            }
        }

        /// <summary>
        /// Группы объектов.
        /// </summary>
        public IApiReadOnlyCollection<IGroup> Groups
        {
            // The field is passed by reference so the helper can keep the collection in _groups
            // for this object.
            get { return EnsureManagedCollection<IGroup>(Meta.IntfGroupOwner.Groups, ref _groups); }
        }

       #endregion

        #region ILinkScope

        /// <summary>
        /// Концы определений связей.
        /// </summary>
        public IApiReadOnlyCollection<ILinkDefinitionEnd> LinkDefinitionEnds
        {
            get { return EnsureManagedCollection<ILinkDefinitionEnd>(Meta.IntfLinkScope.LinkDefinitionEnds, ref _linkDefinitionEnds); }
        }

        #endregion

        #region ICatalog: CopyTo, among others

        public ICatalog CopyTo(IReference destinationReference, string nameOfTheCopy, ClassificationCopyingOptions options)
        {
            // The options flags travel as an int; the copy is returned as an ICatalog.
            return ProxyClient.Execute<ICatalog, ICatalog>(
                            this,
                            Meta.Catalog.CopyToByDestinationReferenceAndNameOfTheCopyAndOptions,
                            destinationReference,
                            nameOfTheCopy,
                            (int)options);
        }

        public IGroup CreateGroup(string name, bool? isEntry = null, int? iconCode = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
        {
            // Null isEntry, iconCode and id are forwarded unchanged; storageType is sent as a byte
            // and defaults to Persistent.
            return ProxyClient.Execute<IGroup, ICatalog>(
                                this,
                                Meta.Catalog.CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType,
                                name,
                                isEntry,
                                iconCode,
                                id,
                                (byte)storageType);
        }

        /// <summary>
        /// Возвращает коллекцию объектов.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <returns>Коллекция объектов.</returns>
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));

            // The server call sits inside the lambda, so building the enumerable sends nothing;
            // the request goes out only when DirectEnumerable invokes the factory.
            return new DirectEnumerable<T>(() => new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, ICatalog>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType)));
        }

        /// <summary>
        /// Возвращает коллекцию объектов.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="simplify">Какая информация по элементам необходима: true - имя и код; false - имя, код и тип.</param>
        /// <returns>Коллекция объектов.</returns>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            // Unlike GetEnumerable, the type is passed without an int cast; simplify true asks
            // only for name and code, false adds the type.
            var objectType = ProxyClient.GetApiObjectType(typeof(T));

            return new DirectEnumerable<IPropertyOwnerScopeItem>(
                () => new DirectEnumerator<IPropertyOwnerScopeItem>(
                    ProxyClient,
                    ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));
        }

        /// <summary>
        /// Вычитает область владельцев свойств из текущей области.
        /// </summary>
        /// <param name="scope">Область владельцев свойств.</param>
        /// <returns>Полученная область владельцев свойств.</returns>
        public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
        {
            // The set operations always pass LinkedWithOptions.Any; only LinkedWith forwards the
            // caller's options.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
        }

        /// <summary>
        /// Возвращает пересечение областей владельцев свойств.
        /// </summary>
        /// <param name="scope">Область владельцев свойств.</param>
        /// <returns>Полученная область владельцев свойств.</returns>
        public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
        }

        /// <summary>
        /// Возвращает объединение областей владельцев свойств.
        /// </summary>
        /// <param name="scope">Область владельцев свойств.</param>
        /// <returns>Полученная область владельцев свойств.</returns>
        public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
        }

        /// <summary>
        /// Возвращает область владельцев свойств, объекты которой пересекаются с указанной областью связанными и вложенными связями.
        /// </summary>
        /// <param name="scope">Область владельцев свойств.</param>
        /// <param name="options">Потомки, предки или представители.</param>
        /// <returns>Полученная область владельцев свойств.</returns>
        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
        {
            // Same factory as Except, Intersect and Union, differing only in the operation meta
            // and the caller's options.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);
        }

        /// <summary>
        /// Удаляет объект.
        /// </summary>
        public void Delete()
        {
            DeleteThis();
        }

        /// <summary>
        /// Указывает, содержится ли владелец свойства в коллекции.
        /// </summary>
        /// <param name="propertyOwner">Владелец свойства.</param>
        /// <returns>true, если владелец свойства — элемент коллекции; в противном случае — false.</returns>
        public bool Contains(IPropertyOwner propertyOwner)
        {
            return ProxyClient.Execute<bool, ICatalog>(
                                this,
                                Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner,
                                propertyOwner);
        }

        /// <summary>
        /// Возвращает владельцев свойств области.
        /// </summary>
        /// <typeparam name="T">Тип владельца свойства.</typeparam>
        /// <returns>Владельцы свойств области.</returns>
        public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
        {
            var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));

            // The int type code goes in an explicit object[] as the argument list.
            return ProxyClient.ExecuteCollection<T, ICatalog>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, new object[] { objectType });
        }

        #endregion ICatalog, among others

        #region Value setter-getter

        /// <summary>
        /// Base class fields are checked first, so an index the base handles never reaches the
        /// checks below. False means neither class knows the index; a boxed value of the wrong type
        /// throws InvalidCastException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            else if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.Catalog, index))
            {
                _iconCode = (int)value;
                return true;
            }
            else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Catalog, index))
            {
                _description.InnerValue = (string)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors SetValue over the same two fields, with the base checked first.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            else if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.Catalog, index))
            {
                value = _iconCode;
                return true;
            }
            else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Catalog, index))
            {
                value = _description.InnerValue;
                return true;
            }

            return false;
        }

        #endregion
    }
}
