using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Interfaces;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView
{
    /// <summary>
    /// Tree whose children come from an iterator, with hidden objects removed, and whose
    /// identifiers resolve through CoreObjectInfoResolver.
    /// </summary>
    public abstract class CoreTree : Tree
    {
        private ObjectInfoResolver _objectInfoResolver;

        public abstract ITreeIterator Iterator { get; }

        public abstract CoreVirtualTreeFilter CoreFilter { get; }

        protected CoreTree(IModelRegistry modelRegistry, ISubscriptionsManager subscriptionsManager, IIdentificable root, IObjectIdGenerator objectIdGenerator, string className) : base(subscriptionsManager, root, modelRegistry, objectIdGenerator, className)
        {
            ModelRegistry = modelRegistry;
        }

        public IModelRegistry ModelRegistry { get; }

        /// <summary>
        /// Resolver is created lazily on first use and then reused.
        /// </summary>
        public override ObjectInfoResolver ObjectInfoResolver => _objectInfoResolver ?? (_objectInfoResolver = new CoreObjectInfoResolver(ModelRegistry));

        public override VirtualTreeFilter Filter => CoreFilter;

        /// <summary>
        /// Поиск TreeElement, который отображает определённый объект.
        /// Дочерние элементы могут отображать родительский объект, например, 1 диаметральный размер может, 
        /// отображаться в _размеры диаметральные и размеры_, аннотациях _2d_ и _3d_.
        /// </summary>
        public List<TreeElement> GetChildTreeElementsWithThatInnerObject(TreeElement elementToSearchFrom, IIdentificable objectToBeSearched)
        {
            var result = new List<TreeElement>();
            // Each path lists objects from the searched object up through its parents to the start
            // element's object, excluding that object itself.
            var foundedPaths = new List<List<IIdentificable>>();
            // Сначала найдём все пути из искомого объекта до текущей папки
            FindAllPaths(elementToSearchFrom, objectToBeSearched, new List<IIdentificable>(), foundedPaths);
            // затем пройдёмся по этим путям, находя TreeElement'ы
            foreach (var path in foundedPaths)
            {
                var foundedTreeElementsPath = new List<TreeElement>() { elementToSearchFrom };
                GetTreeElementsPathFromObjectsPath(path, foundedTreeElementsPath);

                // A path that breaks at a filtered-out node stops short, so only paths ending
                // exactly at the searched object count.
                var foundedTreeElementToChild = foundedTreeElementsPath.Last();
                if (foundedTreeElementToChild != null && Equals(foundedTreeElementToChild.NodeObject, objectToBeSearched))
                {
                    result.Add(foundedTreeElementToChild);
                }
            }

            return result;
        }

        /// <summary>
        /// Consumes the object path from its end, i.e. from the child of the start element
        /// downward, appending matching tree elements; the path list is emptied as it goes.
        /// </summary>
        private void GetTreeElementsPathFromObjectsPath(List<IIdentificable> path, List<TreeElement> treeElementPath)
        {
            TreeElement nextTreeElement = null;
            // Objects with no child element under the last found element are skipped and the next
            // object is tried beneath the same element.
            while(nextTreeElement == null)
            {
                if(path.Count == 0)
                    return;
                var nextObject = path.Last();
                path.RemoveAt(path.Count - 1);

                var lastFounded = treeElementPath.LastOrDefault();
                if(lastFounded == null)
                    // если такого объекта нет, значит этот объект отфильтрован
                    return;
                nextTreeElement = lastFounded.GetChild(nextObject);
            }
            treeElementPath.Add(nextTreeElement);
            GetTreeElementsPathFromObjectsPath(path, treeElementPath);
        }

        /// <summary>
        /// Recursive depth-first walk up the parent graph; an object reachable through several
        /// parents yields one path per route. A cycle in parent links would recurse without end.
        /// </summary>
        private void FindAllPaths(TreeElement treeElement, IIdentificable obj, List<IIdentificable> currentPath, List<List<IIdentificable>> foundedPaths)
        {
            var currentObject = treeElement.InnerObject;
            // если искомый объект совпадает с текущим, то путь успешно найден, сохраним его
            if (Equals(obj, currentObject))
            {
                foundedPaths.Add(currentPath.ToList());
            }

            // добавим в путь текущий объект
            currentPath.Add(obj);
            // получим родителей искомого объекта
            var foundedParents = new List<IIdentificable>();
            Iterator.GetParents(obj, foundedParents);
            foreach (var parent in foundedParents)
            {
                // повторим поиск для каждого родителя с тем же путём
                FindAllPaths(treeElement, parent, currentPath, foundedPaths);
            }
            // после окончания поиска извлекаем последний добавленный элемент, чтобы вернуться на шаг назад
            currentPath.RemoveAt(currentPath.Count - 1);
        }

        /// <summary>
        /// Sealed so every subclass applies the hide filter and prefetch in this order.
        /// </summary>
        public sealed override void GetChildren(TreeElement element, IIdentificable innerObject, List<IIdentificable> result)
        {
            Iterator.GetChildren(element, innerObject, result);
            //Фильтрация объектов, не являющихся дочерними
            result.RemoveAll(o => Iterator.NeedToHide(o));

            PrefetchChildren(innerObject, result);
        }
    }
}
