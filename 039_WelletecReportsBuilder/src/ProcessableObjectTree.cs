/*
 * Keeps a tree of ProcessableObject instances whose links are stored by id rather than by
 * reference. _ForwardLinks maps each parent id to its ordered child ids, _BackwardLinks maps each
 * child id to its single parent id, and _Objects holds every registered object by id in insertion
 * order. Subtree is the per-parent view that edits these maps (Add, Insert, Move, Remove), and the
 * Find overloads turn stored ids back into objects through _Objects. A filter can be null, a Guid,
 * a sequence of Guids, a sequence of class names, or a string that is read as a Guid when it
 * parses and as a class name otherwise. Copy builds an independent tree with its own metadata
 * sets, objects and link maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Enumeration follows _Objects insertion order, not tree order; Traverse walks depth-first
    /// from Root instead.
    /// </summary>
    public class ProcessableObjectTree : IEnumerable<ProcessableObject>
    {
        /// <summary>
        /// Child id to parent id, so each child has at most one parent; Subtree only adds an entry
        /// when none exists.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _BackwardLinks;
        /// <summary>
        /// Parent id to ordered child ids; this order is what Find(obj, true), Subtree indexing,
        /// IndexOf and Move work on.
        /// </summary>
        private readonly Dictionary<Guid, OrderedHashSet<Guid>> _ForwardLinks;
        private readonly ObjectsDictionary _Objects;

        /// <summary>
        /// Leaves Root null so that Create can call SetRoot, which throws if a root is already
        /// assigned.
        /// </summary>
        private ProcessableObjectTree()
        {
            _Objects = new ObjectsDictionary();
            _ForwardLinks = new Dictionary<Guid, OrderedHashSet<Guid>>();
            _BackwardLinks = new Dictionary<Guid, Guid>();
            Metadata = new ProcessableObjectTreeMetadata();
        }

        private ProcessableObjectTree(ProcessableObjectTree source)
        {
            // Копирование метаданных.
            var metadata = new ProcessableObjectTreeMetadata();
            Metadata = metadata;
            var classes = metadata.Classes;
            // Each class gets a new HashSet, so changing the copy's metadata does not change the
            // source's sets.
            foreach (var item in source.Metadata.Classes)
            {
                var hashSet = new HashSet<string>(item.Value.Count);
                classes.Add(item.Key, hashSet);
                foreach (var neededClass in item.Value)
                {
                    hashSet.Add(neededClass);
                }
            }

            var classesFilters = metadata.ClassesFilters;
            foreach (var item in source.Metadata.ClassesFilters)
            {
                var hashSet = new HashSet<string>(item.Value.Count);
                classesFilters.Add(item.Key, hashSet);
                foreach (var filter in item.Value)
                {
                    hashSet.Add(filter);
                }
            }

            // Копирование объектов дерева.
            _Objects = new ObjectsDictionary(source._Objects.Count);
            foreach (var sourceObject in source._Objects)
            {
                // Each object is built against this tree so that its Tree reference passes the
                // ownership check in SetRoot. The root is then found in the new table by the
                // source root's id, so the copied objects must keep their source ids.
                var myObject = new ProcessableObject(sourceObject, this);
                _Objects.Add(myObject);
            }

            // Установка корня.
            SetRoot(_Objects[source.Root.Id]);

            // Копирование обратных связей.
            _BackwardLinks = new Dictionary<Guid, Guid>(source._BackwardLinks.Count);
            // The link maps hold only Guids, so copying the ids is enough; they resolve against
            // the new _Objects by those same ids.
            foreach (var item in source._BackwardLinks)
            {
                _BackwardLinks.Add(item.Key, item.Value);
            }

            // Копирование прямых связей.
            _ForwardLinks = new Dictionary<Guid, OrderedHashSet<Guid>>(source._ForwardLinks.Count);
            foreach (var item in source._ForwardLinks)
            {
                // A new OrderedHashSet per parent, filled in source order, keeps sibling order and
                // lets the copy be reordered without affecting the source.
                var childs = new OrderedHashSet<Guid>();
                _ForwardLinks.Add(item.Key, childs);
                foreach (var childId in item.Value)
                {
                    childs.Add(childId);
                }
            }
        }

        /// <summary>
        /// The new tree holds one object, the root of the given class; SetRoot also registers it in
        /// _Objects.
        /// </summary>
        public static ProcessableObjectTree Create(string rootClass)
        {
            var tree = new ProcessableObjectTree();
            var obj = new ProcessableObject(rootClass, tree);

            tree.SetRoot(obj);

            return tree;
        }

        /// <summary>
        /// Создаёт копию дерева.
        /// </summary>
        /// <returns>Копия дерева.</returns>
        public ProcessableObjectTree Copy()
        {
            return new ProcessableObjectTree(this);
        }

        /// <summary>
        /// Visits in pre-order, each parent before its Children, starting at Root; the recursion
        /// depth equals the depth of the tree.
        /// </summary>
        internal void Traverse(Action<ProcessableObject> action)
        {
            void Traverse(ProcessableObject obj)
            {
                action.Invoke(obj);

                foreach (var child in obj.Children)
                {
                    Traverse(child);
                }
            }

            Traverse(Root);
        }

        /// <summary>
        /// Can succeed only once per tree, and only for an object whose Tree is this instance; it
        /// registers the root in _Objects if it is not already there.
        /// </summary>
        private void SetRoot(ProcessableObject obj)
        {
            if (Root != null)
            {
                throw new InvalidOperationException("Объект Root уже назначен.");
            }

            if (!ReferenceEquals(obj.Tree, this))
            {
                throw new InvalidOperationException("Объект не принадлежит данному дереву.");
            }

            Root = obj;
            if (!_Objects.Contains(obj.Id))
            {
                _Objects.Add(obj);
            }
        }

        public ProcessableObjectTreeMetadata Metadata { get; }

        public ProcessableObject Root { get; private set; }

        public IEnumerator<ProcessableObject> GetEnumerator()
        {
            return _Objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The case order decides how a filter is read. A string is an IEnumerable&lt;char&gt;, so
        /// it skips both sequence cases and reaches the string case. A filter of any other type
        /// returns an empty list. A null filter returns every object.
        /// </summary>
        public List<ProcessableObject> Find(object filter)
        {
            var result = new List<ProcessableObject>();
            switch (filter)
            {
                case null:
                    result.Capacity = _Objects.Count;
                    result.AddRange(_Objects);
                    break;
                // An unknown id returns an empty list, because the ObjectsDictionary indexer
                // returns null instead of throwing.
                case Guid id:
                    {
                        var obj = _Objects[id];
                        if (obj == null)
                        {
                            break;
                        }

                        result.Add(obj);
                    }
                    break;
                case IEnumerable<Guid> ids:
                    // Capacity is preset only when the sequence is a collection. Ids with no
                    // object are dropped, and a repeated id produces repeated entries.
                    result.Capacity = (ids as ICollection<Guid>)?.Count ?? 0;
                    result.AddRange(ids.Select(id => _Objects[id]).Where(obj => obj != null));
                    break;

                // Each class name runs its own full scan, so an object matching two names appears
                // twice. Unlike the string case, there is no IsWithin(Root) check here.
                case IEnumerable<string> enumerable:
                    foreach (var item in enumerable)
                    {
                        result.AddRange(ParallelFindObjects(obj => obj.IsInstanceOf(item)));
                    }
                    break;

                case string s:
                    {
                        // A string that parses as a Guid is only ever treated as an id, never as a
                        // class name.
                        if (Guid.TryParse(s, out var guid))
                        {
                            var obj = _Objects[guid];
                            if (obj != null)
                            {
                                result.Add(obj);
                            }
                        }
                        else
                        {
                            result.AddRange(FindInstancesOf(s));
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Forward returns obj's children in stored order. Backward returns a list with at most one
        /// item, the parent. An object with no entry in the map yields an empty list.
        /// </summary>
        public List<ProcessableObject> Find(ProcessableObject obj, bool forward)
        {
            if (obj == null)
            {
                return new List<ProcessableObject>();
            }

            if (forward)
            {
                if (!_ForwardLinks.TryGetValue(obj.Id, out var ids))
                {
                    return new List<ProcessableObject>();
                }

                // The OrderedHashSet is matched by the IEnumerable<Guid> case of Find(object), so
                // the children are resolved in order and unregistered ids are skipped.
                return Find(ids);
            }

            if (!_BackwardLinks.TryGetValue(obj.Id, out var id))
            {
                return new List<ProcessableObject>();
            }

            // id is a Guid, so the call goes to the single-id case and returns the parent or an
            // empty list.
            return Find(id);
        }

        /// <summary>
        /// Находит подходящие по фильтру объекты, привязанные напрямую к указанному объекту.
        /// </summary>
        /// <param name="obj">Объект, для которого выполняется поиск.</param>
        /// <param name="forward">
        /// <see langword="true"/> означает, что <paramref name="obj"/> является родителем, <see langword="false"/> &mdash; дочерним.
        /// </param>
        /// <returns>Коллекция результатов.</returns>
        public List<ProcessableObject> Find(ProcessableObject obj, object filter, bool forward)
        {
            if (obj == null)
            {
                return new List<ProcessableObject>();
            }

            // The filter is applied only to direct neighbours in the chosen direction, never to
            // deeper descendants or ancestors.
            var references = Find(obj, forward);
            if (filter == null)
            {
                return references;
            }

            var result = new List<ProcessableObject>();
            switch (filter)
            {
                case Guid id:
                    {
                        var found = references.FirstOrDefault(item => item.Id == id);
                        if (found != null)
                        {
                            result.Add(found);
                        }
                    }
                    break;

                case IEnumerable<Guid> ids:
                    result.Capacity = (ids as ICollection<Guid>)?.Count ?? 0;
                    // The result keeps the order of references, not the order of the given ids.
                    result.AddRange(references.Where(item => ids.Contains(item.Id)));
                    break;

                case IEnumerable<string> enumerable:
                    foreach (var item in enumerable)
                    {
                        // As in Find(object), an object matching several names is added once per
                        // matching name.
                        result.AddRange(references.Where(i => i.IsInstanceOf(item)));
                    }
                    break;

                case string s:
                    {
                        if (Guid.TryParse(s, out var subObjId))
                        {
                            var found = references.FirstOrDefault(i => i.Id == subObjId);
                            if (found != null)
                            {
                                result.Add(found);
                            }
                        }
                        else
                        {
                            result.AddRange(references.Where(i => i.IsInstanceOf(s)));
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Find objects which is instances of class
        /// </summary>
        /// <param name="name">class name</param>
        /// <returns>founded objects</returns>
        /// <remarks>obj must be within <see cref="Root"/></remarks>
        public List<ProcessableObject> FindInstancesOf(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return new List<ProcessableObject>();
            }

            // IsWithin(Root, i) drops the root itself and any object whose Parent chain does not
            // lead to Root, so registered but unattached objects are excluded.
            return ParallelFindObjects(i => i.IsInstanceOf(name) && IsWithin(Root, i)).ToList();
        }

        /// <summary>
        /// Find objects which is instances of class
        /// </summary>
        /// <param name="obj">parent obj</param>
        /// <param name="name">class name</param>
        /// <param name="forward">
        /// <see langword="true"/> означает, что <paramref name="obj"/> является родителем, <see langword="false"/> &mdash; дочерним.
        /// </param>
        /// <returns>founded objects</returns>
        public List<ProcessableObject> FindInstancesOf(ProcessableObject obj, string name, bool forward)
        {
            var result = new List<ProcessableObject>(0);
            if (obj == null || String.IsNullOrEmpty(name))
            {
                return result;
            }

            // Only direct neighbours are checked, one by one, so the result keeps the stored child
            // order.
            var references = Find(obj, forward);
            for (int i = 0, iCount = references.Count; i < iCount; i++)
            {
                var reference = references[i];
                if (reference.IsInstanceOf(name))
                {
                    result.Add(reference);
                }
            }
            return result;
        }

        private IEnumerable<ProcessableObject> ParallelFindObjects(Func<ProcessableObject, bool> predicate)
        {
            // Runs on at most four workers; AsOrdered keeps the results in _Objects order despite
            // the parallel scan.
            return _Objects.AsParallel().AsOrdered().WithDegreeOfParallelism(Math.Min(System.Environment.ProcessorCount, 4)).Where(predicate);
        }

        internal static bool IsWithin(ProcessableObject parent, ProcessableObject child)
        {
            // Walks up the Parent chain from child. For example, with root R, child A and
            // grandchild B, IsWithin(R, B) first finds B.Parent is A, not R, and then recurses to
            // IsWithin(R, A), where A.Parent is R. A null argument or a parentless child gives
            // false, and an object is never within itself.
            return child?.Parent != null && parent != null && (ReferenceEquals(parent, child.Parent) || IsWithin(parent, child.Parent));
        }

        /// <summary>
        /// Pairs a dictionary for id lookup with an OrderedHashSet for insertion order; Add, Remove
        /// and Clear update both so they always hold the same objects.
        /// </summary>
        internal class ObjectsDictionary : IEnumerable<ProcessableObject>
        {
            private readonly Dictionary<Guid, ProcessableObject> _Dictionary;
            private readonly OrderedHashSet<ProcessableObject> _List;

            public ObjectsDictionary()
                : this(0)
            { }
            public ObjectsDictionary(int capacity)
            {
                _Dictionary = new Dictionary<Guid, ProcessableObject>(capacity);
                _List = new OrderedHashSet<ProcessableObject>(capacity);
            }

            public int Count => _List.Count;

            public IEnumerable<Guid> Ids => _Dictionary.Keys;

            public ProcessableObject this[int index] => _List[index];

            /// <summary>
            /// A missing id yields null rather than an exception; the Find methods rely on this to
            /// skip unknown ids.
            /// </summary>
            public ProcessableObject this[Guid id] => _Dictionary.TryGetValue(id, out var result) ? result : null;

            public void Add(ProcessableObject obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException(nameof(obj));
                }

                // An object whose id is already present is ignored, even if it is a different
                // instance, so the first object registered under an id wins.
                if (!_Dictionary.ContainsKey(obj.Id))
                {
                    _Dictionary.Add(obj.Id, obj);
                    _List.Add(obj);
                }
            }

            public bool Contains(Guid id)
            {
                return _Dictionary.ContainsKey(id);
            }

            public void Clear()
            {
                _Dictionary.Clear();
                _List.Clear();
            }

            public bool Remove(Guid id)
            {
                // The object is looked up first so that the same instance can be removed from the
                // ordered set.
                var obj = this[id];
                if (obj != null)
                {
                    _Dictionary.Remove(id);
                    _List.Remove(obj);
                    return true;
                }

                return false;
            }

            public IEnumerator<ProcessableObject> GetEnumerator()
            {
                return _List.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
        /// <summary>
        /// A view over the direct children of Root. It stores only Root and its Tree and reads and
        /// writes that tree's link maps directly, so changes show up in every view of the same
        /// parent.
        /// </summary>
        internal class Subtree : IEnumerable<ProcessableObject>
        {
            public Subtree(ProcessableObject root)
            {
                Root = root ?? throw new ArgumentNullException(nameof(root));
                Tree = root.Tree;
            }

            /// <summary>
            /// A parent that has never had children has no forward entry and counts as 0.
            /// </summary>
            public int Count => Tree._ForwardLinks.TryGetValue(Root.Id, out var ids) ? ids.Count : 0;

            public ProcessableObjectTree Tree { get; }

            public ProcessableObject Root { get; }

            /// <summary>
            /// Each access rebuilds the child list through Find, so indexing costs time linear in
            /// the number of children.
            /// </summary>
            public ProcessableObject this[int index] => Tree.Find(Root, true)[index];

            public void Add(ProcessableObject obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException(nameof(obj));
                }

                // An object that is already a child of Root is left where it is, so Add never
                // duplicates or reorders it.
                if (ReferenceEquals(obj.Parent, Root))
                {
                    return;
                }

                if (!ReferenceEquals(Root.Tree, obj.Tree))
                {
                    throw new ArgumentException("Связывание объектов из разных документов не допускается.");
                }

                // An object with a different Parent must be detached first; only parentless
                // objects can be linked.
                if (obj.Parent != null)
                {
                    throw new ArgumentException("Связывание объектов с несколькими родителями не допускается.");
                }

                // The child list is created on first use.
                if (!Tree._ForwardLinks.ContainsKey(Root.Id))
                {
                    Tree._ForwardLinks.Add(Root.Id, new OrderedHashSet<Guid>());
                }

                Tree._ForwardLinks[Root.Id].Add(obj.Id);

                // An existing backward link is kept as it is rather than overwritten.
                if (!Tree._BackwardLinks.ContainsKey(obj.Id))
                {
                    Tree._BackwardLinks.Add(obj.Id, Root.Id);
                }

                // Linking also registers the object in the tree's object table, so Find can
                // resolve its id.
                if (!Tree._Objects.Contains(obj.Id))
                {
                    Tree._Objects.Add(obj);
                }
            }

            public bool Contains(ProcessableObject item)
            {
                if (item == null)
                {
                    return false;
                }

                return Contains(item.Id);
            }

            public bool Contains(Guid id)
            {
                // Guid.Empty is never reported as a child.
                if (id == Guid.Empty)
                {
                    return false;
                }

                return Tree._ForwardLinks.TryGetValue(Root.Id, out var ids) && ids.Contains(id);
            }

            public List<ProcessableObject> Find(object filter)
            {
                return Tree.Find(Root, filter, true);
            }

            public List<ProcessableObject> FindInstancesOf(string name)
            {
                return Tree.FindInstancesOf(Root, name, true);
            }

            public int IndexOf(ProcessableObject item)
            {
                return Tree.Find(Root, true).IndexOf(item);
            }

            /// <summary>
            /// Applies the same checks as Add, but places the id at index in the child order
            /// instead of at the end.
            /// </summary>
            public void Insert(int index, ProcessableObject obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException(nameof(obj));
                }

                if (ReferenceEquals(obj.Parent, Root))
                {
                    return;
                }

                if (!ReferenceEquals(Root.Tree, obj.Tree))
                {
                    throw new ArgumentException("Связывание объектов из разных документов не допускается.");
                }

                if (obj.Parent != null)
                {
                    throw new ArgumentException("Связывание объектов с несколькими родителями не допускается.");
                }

                if (!Tree._ForwardLinks.ContainsKey(Root.Id))
                {
                    Tree._ForwardLinks.Add(Root.Id, new OrderedHashSet<Guid>());
                }

                Tree._ForwardLinks[Root.Id].Insert(index, obj.Id);

                if (!Tree._BackwardLinks.ContainsKey(obj.Id))
                {
                    Tree._BackwardLinks.Add(obj.Id, Root.Id);
                }

                if (!Tree._Objects.Contains(obj.Id))
                {
                    Tree._Objects.Add(obj);
                }
            }

            /// <summary>
            /// Moves source so that it sits just before destination, or to the end when destination
            /// is null. With children [A,B,C,D], Move(A, C) has sourceIndex 0 and destinationIndex
            /// 2, so index becomes 1. Removing A gives [B,C,D], and inserting at 1 gives [B,A,C,D].
            /// Move(D, B) has index 1, so removing D gives [A,B,C], and inserting gives [A,D,B,C].
            /// </summary>
            public void Move(ProcessableObject source, ProcessableObject destination)
            {
                if (source == null)
                {
                    throw new ArgumentNullException(nameof(source));
                }

                if (ReferenceEquals(source, destination))
                {
                    return;
                }

                int sourceIndex = IndexOf(source);
                // With no destination the target is the last position, which feeds the append
                // branch below.
                int destinationIndex = destination != null ? IndexOf(destination) : this.Count - 1;

                if (sourceIndex < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(source), "Перемещаемый элемент не найден в коллекции.");
                }
                if (destinationIndex < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(destination), "Элемент, в позицию которого производится перемещение, не найден в коллекции.");
                }

                // If source is already directly before destination, the order is unchanged and
                // nothing is done.
                if (destination != null && (sourceIndex == destinationIndex - 1))
                {
                    return;
                }

                int index = destinationIndex;
                // Removing an earlier source shifts the destination one place left, so the
                // insertion index is decreased to match.
                if (sourceIndex < destinationIndex && destination != null)
                {
                    index--;
                }

                var ids = Tree._ForwardLinks[Root.Id];
                ids.Remove(source.Id);
                if (destination != null)
                {
                    ids.Insert(index, source.Id);
                }
                else
                {
                    ids.Add(source.Id);
                }
            }

            /// <summary>
            /// Removes only obj's own forward and backward links and its entry in the object table.
            /// </summary>
            public bool Remove(ProcessableObject obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (this.IndexOf(obj) == -1)
                {
                    return false;
                }

                Tree._ForwardLinks[Root.Id].Remove(obj.Id);
                Tree._BackwardLinks.Remove(obj.Id);
                Tree._Objects.Remove(obj.Id);
                return true;
            }

            /// <summary>
            /// Returns an enumerator over a list built at call time, so editing the subtree during
            /// enumeration does not affect the current loop.
            /// </summary>
            public IEnumerator<ProcessableObject> GetEnumerator()
            {
                return Tree.Find(Root, true).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return Tree.Find(Root, true).GetEnumerator();
            }
        }
    }

    /// <summary>
    /// Holds two maps from a class name to a set of strings for the tree. Copy duplicates both maps
    /// set by set, so a copied tree never shares them.
    /// </summary>
    public class ProcessableObjectTreeMetadata
    {
        internal ProcessableObjectTreeMetadata()
        {
            Classes = new NamedListsDictionary<string>();
            ClassesFilters = new NamedListsDictionary<string>();
        }

        /// <summary>
        /// Коллекция типов документов, связанных с корнем дерева, и их имён.
        /// </summary>
        public IDictionary<string, HashSet<string>> Classes { get; }

        /// <summary>
        /// Коллекция типов документов, связанных с корнем дерева, и фильтров для найденных объектов.
        /// </summary>
        public IDictionary<string, HashSet<string>> ClassesFilters { get; }
    }
}
