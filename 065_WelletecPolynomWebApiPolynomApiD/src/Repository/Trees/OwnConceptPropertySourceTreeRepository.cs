/*
 * Pages through the concepts appointed to one information source and turns each concept into a
 * small tree. Its property sources become child nodes, and their nested contract property sources
 * become grandchildren. GetOwnConceptPropertySourceTreeEnumerator supplies the enumerator, and
 * TreePaginationHelper.ProcessCustomEnumeratorTree consumes it, calling
 * ProcessOwnConceptPropertySourceItem and then MapNode for each concept. Node ObjectIds are
 * sequence numbers taken from instance counter fields; the real API identifiers go into
 * NodeObject. Nothing in this class resets the counters, so the numbers keep growing across
 * requests served by the same instance.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using AccessControlObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.AccessControlObject;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using WebTree = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;

using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Репозиторий дерева собственных описаний свойств и дочерних свойств.
    /// </summary>
    public class OwnConceptPropertySourceTreeRepository : Repository, IOwnConceptPropertySourceTreeDataService
    {
        /// <summary>
        /// Every concept and property node increments this counter. The second field only copies
        /// its latest value for property nodes.
        /// </summary>
        private int _conceptNumberOwnConceptPropertySource;
        private int _propertyNumberOwnConceptPropertySource;
        private TreePaginationHelper<ConceptTreeNode, ClassificationTreeOptions, IAppointedConcept> _paginationHelper;

        /// <summary>
        /// Инициализирует новый экземпляр класса <c>OwnConceptPropertySourceTreeRepository</c>.
        /// </summary>
        /// <param name="logger">Экземпляр логгера.</param>
        /// <param name="mapper">Экземпляр преобразователя.</param>
        /// <param name="session">Экземпляр программного интерфейса <see cref="ISession"/>.</param>
        public OwnConceptPropertySourceTreeRepository(ILogger<OwnConceptPropertySourceTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<ConceptTreeNode, ClassificationTreeOptions, IAppointedConcept>();
        }

        /// <summary>
        /// Свойство - логгер.
        /// </summary>
        public ILogger<OwnConceptPropertySourceTreeRepository> Logger { get; }

        /// <summary>
        /// Возвращает итератор дерева собственных описаний свойств и дочерних свойств различных источников информации.
        /// </summary>
        /// <param name="conceptAppointer">Родительский объект.</param>
        /// <returns>
        /// Коллекция, в которой содержатся самые последние на данный момент описания свойств данного источника информации, а также описания свойств, наследуемых от любых других его родительских источников.
        /// </returns>
        /// <exception cref="DataNotFoundException">Если не удалось получить источник информации <see cref="IConceptAppointer"/>.</exception>
        public IEnumerator<IAppointedConcept> GetOwnConceptPropertySourceTreeEnumerator(IdentifiableObject conceptAppointer)
        {
            // A null argument is replaced with a new IdentifiableObject instead of being
            // dereferenced. If the lookup yields nothing, the call fails with
            // DataNotFoundException.
            var conceptAppointerEntity = Session.Objects.Get<IConceptAppointer>(this.CreateIdentifier(conceptAppointer ?? new IdentifiableObject()));
            if (conceptAppointerEntity == null)
            {
                throw DataNotFoundException.ConceptAppointer();
            }

            // The pagination helper consumes this enumerator, and
            // ProcessOwnConceptPropertySourceItem reads its Current item.
            return conceptAppointerEntity.AllAppointedConcepts.GetEnumerator();
        }

        /// <summary>
        /// Starting from zero, a concept with two property sources, where the first has one nested
        /// wrapper, gets ObjectId 1. Its property sources get 2 and 4, the nested node gets 3, and
        /// the next concept starts at 5. Only the concept's name is tested against the filter;
        /// child names never set FilterConditionApply.
        /// </summary>
        private ConceptTreeNode MapNode(IAppointedConcept currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            // Concept nodes and property nodes draw their ObjectId from one shared sequence, so a
            // concept and a property never share an ObjectId; both are typed DefinitionsElement.
            _conceptNumberOwnConceptPropertySource++;
            var concept = currentItem.Concept;
            // Every concept node gets the same placeholder parent, ObjectId 1 with type None. The
            // Children list is created up front so property nodes can be added below.
            var mappedItem = new ConceptTreeNode
            {
                Name = concept.GetName(),
                IsSystemObject = concept.StorageType == ObjectStorageType.Permanent,
                Parent = new AccessControlObject { ObjectId = 1, TypeId = WebEnums.IdentifiableObjectType.None },
                Children = new List<WebTree.IConceptTreeNode>(),
                NodeObject = new AccessControlObject { ObjectId = concept.ObjectId, TypeId = (WebEnums.IdentifiableObjectType)(int)concept.ObjectType },
                ObjectId = _conceptNumberOwnConceptPropertySource,
                TypeId = WebEnums.IdentifiableObjectType.None,
            };

            // Each property source becomes a child that starts out as a leaf and keeps the concept
            // node as its parent.
            foreach (var item in concept.AllPropertySources)
            {
                var conceptPropertySource = concept.GetConceptPropertySource(item);
                _propertyNumberOwnConceptPropertySource = ++_conceptNumberOwnConceptPropertySource;
                var mappedSubItem = new ConceptTreeNode
                {
                    Name = conceptPropertySource.DisplayName,
                    Leaf = true,
                    Parent = mappedItem,
                    NodeObject = new AccessControlObject { ObjectId = conceptPropertySource.ObjectId, TypeId = (WebEnums.IdentifiableObjectType)(int)conceptPropertySource.ObjectType },
                    ObjectId = _propertyNumberOwnConceptPropertySource,
                    TypeId = WebEnums.IdentifiableObjectType.None,
                };
                var mappedConceptPropertySource = this.Mapper.Map<IConceptPropertySource, ConceptPropertySource>(conceptPropertySource);
                // For inherited sources that have an owner contract, the mapped owner's name is
                // replaced with the name of the owner contract on the source item.
                if (mappedConceptPropertySource.IsInherited && mappedConceptPropertySource.PropertySource?.OwnerContract is { } ownerContract)
                {
                    ownerContract.Name = item.OwnerContract.GetName();
                }

                mappedSubItem.ConceptPropertySource = mappedConceptPropertySource;
                // Nested wrappers become grandchildren. Leaf switches to false once any of them
                // has been added.
                if (conceptPropertySource.NestedContractPropertySourceWrappers.Count > 0)
                {
                    mappedSubItem.Children = new List<WebTree.IConceptTreeNode>();
                    foreach (var subItem in conceptPropertySource.NestedContractPropertySourceWrappers)
                    {
                        this._propertyNumberOwnConceptPropertySource = ++_conceptNumberOwnConceptPropertySource;
                        var mappedChildJoinedItem = new ConceptTreeNode
                        {
                            Name = subItem.DisplayName,
                            Leaf = true,
                            Parent = mappedSubItem,
                            NodeObject = new AccessControlObject { ObjectId = subItem.ObjectId, TypeId = (WebEnums.IdentifiableObjectType)(int)subItem.ObjectType },
                            ConceptPropertySource = new ConceptPropertySource
                            {
                                PropertySource = this.Mapper.Map<IPropertySource, PropertySource>(subItem.NestedItem?.PropertySource),
                            },
                            ObjectId = _propertyNumberOwnConceptPropertySource,
                            TypeId = WebEnums.IdentifiableObjectType.None,
                        };

                        mappedSubItem.Children.Add(mappedChildJoinedItem);
                    }

                    if (mappedSubItem.Children.Count > 0)
                    {
                        mappedSubItem.Leaf = false;
                    }
                }

                mappedItem.Children.Add(mappedSubItem);
            }

            // A concept without property sources ends up with null Children rather than an empty
            // list, and is marked as a leaf.
            if (mappedItem.Children.Count == 0)
            {
                mappedItem.Children = null;
                mappedItem.Leaf = true;
            }

            if (string.IsNullOrEmpty(filterString))
            {
                return mappedItem;
            }
            else
            {
                if (mappedItem.Name != null && mappedItem.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    mappedItem.FilterConditionApply = true;
                }
            }

            return mappedItem;
        }

        /// <summary>
        /// Same contract as in the other tree repositories: Current must already point at an item,
        /// and endIndex grows by one for each node appended.
        /// </summary>
        private void ProcessOwnConceptPropertySourceItem(IEnumerator<IAppointedConcept> enumerator, List<ConceptTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            var item = enumerator.Current;
            var mappedItem = MapNode(item, filterString, filterOptions);
            mappedNodes.Add(mappedItem);
            endIndex++;
        }

        /// <summary>
        /// Асинхронно возвращает элементы класса <c>ConceptTreeNode</c>, представляющие собой часть дерева собственных описаний свойств и дочерних свойств конкретного источника информации.
        /// </summary>
        /// <param name="conceptAppointer">Родительский объект.</param>
        /// <param name="pageNumber">Номер страницы.</param>
        /// <param name="pageSize">Размер страницы.</param>
        /// <param name="cancellationToken">Объект для возможности прерывания.</param>
        /// <returns>Задача, содержащая элементов класса <c>ConceptTreeNode</c>.</returns>
        public async Task<PaginatedList<ConceptTreeNode>> GetOwnConceptPropertySourceTreeAsync(IdentifiableObject conceptAppointer, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
        {
            // No filter string or options are passed, so this request has no filtering input. The
            // enumerator delegate resolves the source object, and a missing source surfaces as
            // DataNotFoundException from inside the task.
            return await Task.Run(() =>
            {
                return _paginationHelper.ProcessCustomEnumeratorTree(
                    conceptAppointer,
                    pageNumber,
                    pageSize,
                    new TreePaginationHelper<ConceptTreeNode, ClassificationTreeOptions, IAppointedConcept>.GetObjectListEnumerator(GetOwnConceptPropertySourceTreeEnumerator),
                    new TreePaginationHelper<ConceptTreeNode, ClassificationTreeOptions, IAppointedConcept>.ProcessTreeNode(this.ProcessOwnConceptPropertySourceItem));
            }, cancellationToken);
        }

        /// <summary>
        /// The web identifier is converted with ToOld before the call, and the paged result is
        /// converted back to web node interfaces.
        /// </summary>
        async Task<IPaginatedList<WebTree.IConceptTreeNode>> IOwnConceptPropertySourceTreeDataService.GetOwnConceptPropertySourceTreeAsync(IIdentifiableObject conceptAppointer, int pageNumber, int pageSize, CancellationToken cancellationToken)
            => (await GetOwnConceptPropertySourceTreeAsync(conceptAppointer.ToOld(), pageNumber, pageSize, cancellationToken)).ToWeb<ConceptTreeNode, WebTree.IConceptTreeNode>();
    }
}
