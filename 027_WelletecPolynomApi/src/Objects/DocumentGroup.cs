/*
 * Represents a document group as a client-side proxy whose operations are each forwarded through
 * ProxyClient, passing the group itself, a descriptor taken from Meta and the call's arguments.
 * Enum arguments are cast to int or byte before being sent. The parent group and parent catalog
 * live in fields that RequestData reads and fills, and that the SetValue override can also write
 * by byte index. The child collections are kept in fields set up by EnsureManagedCollection. The
 * scope methods either ask the remote side directly or build a DynamicPropertyOwnerScope that
 * combines this group with another scope.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Группа документов.
    /// </summary>
    internal class DocumentGroup : MultiGroup, IDocumentGroup
    {
        private IReadOnlyList<IStatisticItem> _statistic;
        /// <summary>
        /// Shared by ParentGroup through RequestData and by SetValue, so a value pushed in by index
        /// and a value requested through the property end up in the same slot.
        /// </summary>
        private IDocumentGroup _parentGroup;

        /// <summary>
        /// Holds the parent catalog in the same way as _parentGroup, written by RequestData or by
        /// SetValue.
        /// </summary>
        private IDocumentCatalog _parentCatalog;

        /// <summary>
        /// Passed by reference to EnsureManagedCollection, which works with this slot on each
        /// access to DocumentGroups.
        /// </summary>
        private ManagedApiCollection _documentGroups;
        /// <summary>
        /// Backing slot for Documents, handled by EnsureManagedCollection in the same way as
        /// _documentGroups.
        /// </summary>
        private ManagedApiCollection _documents;

        public DocumentGroup(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Статистика.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic
        {
            get { return ProxyClient.GetReadOnlyCollection<IStatisticItem, IDocumentGroup>(this, Meta.DocumentGroup.Statistic); }
        }

        /// <summary>
        /// Родительская группа.
        /// </summary>
        public IDocumentGroup ParentGroup
        {
            get { return RequestData(Meta.DocumentGroup.ParentGroup, ref _parentGroup); }
        }

        /// <summary>
        /// Явно задаваемый родительский каталог.
        /// </summary>
        public IDocumentCatalog ParentCatalog
        {
            get { return RequestData(Meta.DocumentGroup.ParentCatalog, ref _parentCatalog); }
        }

        /// <summary>
        /// Список дочерних групп.
        /// </summary>
        public IApiReadOnlyCollection<IDocumentGroup> DocumentGroups
        {
            // Unlike Documents, this uses the descriptor from the owner interface metadata rather
            // than the DocumentGroup metadata.
            get { return EnsureManagedCollection<IDocumentGroup>(Meta.IntfDocumentGroupOwner.DocumentGroups, ref _documentGroups); }
        }

        /// <summary>
        /// Список дочерних документов.
        /// </summary>
        public IApiReadOnlyCollection<IDocument> Documents
        {
            get { return EnsureManagedCollection<IDocument>(Meta.DocumentGroup.Documents, ref _documents); }
        }

        /// <summary>
        /// Признак, возможно ли добавить документ в группу.
        /// </summary>
        public bool CanAddDocument(IDocument document)
        {
            return ProxyClient.Execute<bool, IDocumentGroup>(this, Meta.DocumentGroup.CanAddDocumentByDocument, document);
        }

        /// <summary>
        /// Убрать документ из группы.
        /// </summary>
        public bool RemoveDocument(IDocument document)
        {
            return ProxyClient.Execute<bool, IDocumentGroup>(this, Meta.DocumentGroup.RemoveDocumentByDocument, document);
        }

        /// <summary>
        /// Копировать группу и все содержимое в указанную группу.
        /// </summary>
        public IDocumentGroup CopyTo(IDocumentGroupOwner groupOwner, string nameOfTheCopy, ClassificationCopyingOptions options = ClassificationCopyingOptions.None)
        {
            // The options flags travel as an int, and the default None is sent as the numeric
            // value of that member; the remote side returns the new group.
            return ProxyClient.Execute<IDocumentGroup, IDocumentGroup>(this, Meta.DocumentGroup.CopyToByGroupOwnerAndNameOfTheCopyAndOptions, groupOwner, nameOfTheCopy, (int)options);
        }

        /// <summary>
        /// Признак, возможно ли переместить группу.
        /// </summary>
        public bool CanMoveTo(IDocumentGroupOwner groupOwner)
        {
            return ProxyClient.Execute<bool, IDocumentGroup>(this, Meta.DocumentGroup.CanMoveToByGroupOwner, groupOwner);
        }

        /// <summary>
        /// Переместить группу.
        /// </summary>
        public void MoveTo(IDocumentGroupOwner groupOwner)
        {
            // Uses the single-type-argument Execute overload because no result is expected back.
            ProxyClient.Execute<IDocumentGroup>(this, Meta.DocumentGroup.MoveToByGroupOwner, groupOwner);
        }

        /// <summary>
        /// Создать документ.
        /// </summary>
        public IDocument CreateDocument(string name,
                                        string description = null,
                                        string designation = null,
                                        DateTime? creationDate = null,
                                        Guid? id = null,
                                        ObjectStorageType storageType = ObjectStorageType.Persistent,
                                        Protection protection = Protection.None)
        {
            // Optional arguments are sent as given, so a null description or creation date reaches
            // the remote call as null. The storageType and protection values are narrowed to byte,
            // with the defaults Persistent and None.
            return ProxyClient.Execute<IDocument, IDocumentGroup>(this, Meta.DocumentGroup.CreateDocumentByNameAndDescriptionAndDesignationAndCreationDateAndIdAndStorageTypeAndProtection, name, description, designation, creationDate, id, (byte)storageType, (byte)protection);
        }

        /// <summary>
        /// Создать документ группу.
        /// </summary>
        public IDocumentGroup CreateDocumentGroup(string name,
                                                  bool? isEntry = null,
                                                  int? iconCode = null,
                                                  Guid? id = null,
                                                  ObjectStorageType storageType = ObjectStorageType.Persistent)
        {
            // The nullable isEntry and iconCode are forwarded unchanged, so null is sent when they
            // are not specified, and storageType is narrowed to byte as in CreateDocument.
            return ProxyClient.Execute<IDocumentGroup, IDocumentGroup>(this, Meta.DocumentGroup.CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType, name, isEntry, iconCode, id, (byte)storageType);
        }

        /// <summary>
        /// Возвращает перечислитель по этой области видимости, фильтрующийся по типу входящих в него объектов.
        /// </summary>
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            // The object type for T is resolved at call time, outside the delegate, and is
            // captured as an int for the later remote request.
            int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
            // The collection request sits inside a factory delegate handed to DirectEnumerable, so
            // it is not issued while GetEnumerable itself runs.
            return new DirectEnumerable<T>(() =>
            {
                return new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IDocumentGroup>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType));
            });
        }

        /// <summary>
        /// Возвращает перечислитель строк области видимости.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            // The ObjectType is kept as an enum here, because
            // CreatePropertyOwnerScopeItemsEnumerator takes it directly instead of as an int.
            ObjectType objectType = ProxyClient.GetApiObjectType(typeof(T));
            return new DirectEnumerable<IPropertyOwnerScopeItem>(() =>
            {
                return new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType));
            });
        }

        /// <summary>
        /// Вычесть из области видимости указанную.
        /// </summary>
        public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
        {
            // Except, Intersect and Union all pass the fixed LinkedWithOptions.Any. Only
            // LinkedWith forwards options chosen by the caller.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Welletec.Polynom.Api.Metadata.Meta.Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
        }

        /// <summary>
        /// Пересечь область видимости с указанной.
        /// </summary>
        public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Welletec.Polynom.Api.Metadata.Meta.Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
        }

        /// <summary>
        /// Объединить область видимости с указанной.
        /// </summary>
        public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Welletec.Polynom.Api.Metadata.Meta.Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
        }

        /// <summary>
        /// Слинковать с указанной.
        /// </summary>
        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
        {
            // Builds the combined scope from this group and the given scope, using the linking
            // descriptor and the caller's options.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Welletec.Polynom.Api.Metadata.Meta.Meta.LinkedWithPropertyOwnerScope, options);
        }

        /// <summary>
        /// Добавить документ.
        /// </summary>
        public IMultiCatalogedItem AddDocument(IDocument document)
        {
            // The remote call returns the IMultiCatalogedItem that ties the document to this
            // group.
            return ProxyClient.Execute<IMultiCatalogedItem, IDocumentGroup>(this, Meta.DocumentGroup.AddDocumentByDocument, document);
        }

        /// <summary>
        /// Добавить документ.
        /// </summary>
        public IMultiCatalogedItem AddDocument(IDocument document, Guid multiCatalogedItemId)
        {
            // Same as the one-argument overload, but also sends a Guid chosen by the caller for
            // the cataloged item being created.
            return ProxyClient.Execute<IMultiCatalogedItem, IDocumentGroup>(this, Meta.DocumentGroup.AddDocumentByDocumentAndMultiCatalogedItemId, document, multiCatalogedItemId);
        }

        /// <summary>
        /// Признак, содержит ли в области видимости указанный объект.
        /// </summary>
        public bool Contains(IPropertyOwner propertyOwner)
        {
            // Membership is decided on the remote side for the whole scope, not checked against
            // the locally held Documents collection.
            return ProxyClient.Execute<bool, IDocumentGroup>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
        }

        /// <summary>
        /// Заполняет коллекцию объектами из области видимости.
        /// </summary>
        public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
        {
            int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
            // Unlike GetEnumerable, the collection is requested as soon as this method is called,
            // with the object type sent as an int.
            return ProxyClient.ExecuteCollection<T, IDocumentGroup>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
        }

        /// <summary>
        /// Returns true when the byte index was handled and false otherwise, so a caller can tell
        /// whether any level in the hierarchy recognised the index.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the first chance, so any index it handles never reaches the
            // parent checks below.
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Each metadata descriptor checks whether the index is its own. The cast throws if a
            // non-null value of another type arrives, while null is stored as is.
            if (Meta.DocumentGroup.ParentGroup.Match(index))
            {
                _parentGroup = (IDocumentGroup)value;
                return true;
            }
            if (Meta.DocumentGroup.ParentCatalog.Match(index))
            {
                _parentCatalog = (IDocumentCatalog)value;
                return true;
            }
            // Indexes unknown to both this class and its base are reported as not set.
            return false;
        }
    }
}
