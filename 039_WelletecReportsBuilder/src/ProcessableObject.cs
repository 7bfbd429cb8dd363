/*
 * Models the nodes of a report object tree: each node carries a Guid identity, a class, a name,
 * named attributes holding ComplexValue instances and a Children collection. Children are not
 * stored on the node; ProcessableObjectCollection hands every operation to a
 * ProcessableObjectTree.Subtree rooted at the owner, and Parent is looked up from the tree on each
 * access. Class checks compare the node's Class directly, then consult the tree's metadata filters
 * and class groups. The copy constructor rebuilds attributes from the source but does not copy its
 * children.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder
{
    public class ProcessableObject
    {
        /// <summary>
        /// A null class becomes an empty string, while SourceId and BalloonNumber stay null until
        /// set.
        /// </summary>
        public ProcessableObject(string @class, ProcessableObjectTree tree)
        {
            this.Id          = Guid.NewGuid();
            this.Class       = @class ?? string.Empty;
            this.Name        = string.Empty;
            this.Tree        = tree;
            this.Attributes  = new ProcessableObjectAttributeCollection();
            this.Children    = new ProcessableObjectCollection(this);
        }

        public ProcessableObject(ProcessableObject obj, ProcessableObjectTree tree)
        {
            // A copy placed in the same tree as its source gets a new Id, so the two nodes differ
            // by Id; a copy placed in another tree keeps the source's Id.
            this.Id       = (tree == obj.Tree) ? Guid.NewGuid() : obj.Id;
            this.Class    = obj.Class;
            this.Name     = obj.Name;
            this.SourceId = obj.SourceId;
            this.Tree     = tree;

            // Only the new node's own view onto the tree is created here; the source's children
            // are not carried over.
            this.Children = new ProcessableObjectCollection(this);

            // The list is pre-sized to the source's attribute count, and each attribute is rebuilt
            // around the result of Clone() instead of reusing the source's ComplexValue reference.
            this.Attributes = new ProcessableObjectAttributeCollection(obj.Attributes.Count);
            foreach (var source in obj.Attributes)
            {
                var attribute = new ProcessableObjectAttribute(source.Name, source.Value.Clone());
                this.Attributes.Add(attribute);
            }
        }

        public ProcessableObjectTree Tree { get; }

        public Guid Id { get; private set; }
        public String SourceId { get; set; }
        public String Class { get; }
        public String Name { get; set; }
        /// <summary>Balloon (position) number of the object on its drawing.</summary>
        public String BalloonNumber { get; set; }

        public ProcessableObjectAttributeCollection Attributes { get; }
        /// <summary>
        /// Recomputed on every read by asking the tree and taking the first result, so it is null
        /// when Find returns nothing.
        /// </summary>
        public ProcessableObject Parent => Tree.Find(this, false).FirstOrDefault();
        public ProcessableObjectCollection Children { get; }
        

        /// <summary>
        /// Null or empty filters never match. An exact, case-sensitive class match wins first. If
        /// the filter names an entry in ClassesFilters, that entry alone decides and Classes is not
        /// consulted. For example, an object of class "Pump" matches the filter "Pump" before any
        /// metadata is read.
        /// </summary>
        public bool IsInstanceOf(string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return false;

            if (Class.Equals(filter))
                return true;

            if (Tree.Metadata.ClassesFilters.TryGetValue(filter, out var classes))
                return classes.Contains(Class);

            return Tree.Metadata.Classes.TryGetValue(filter, out classes) && classes.Contains(Class);
        }

        /// <summary>
        /// Checks run in argument order and stop at the first match, because Any also stops early
        /// on the extra arguments.
        /// </summary>
        public bool IsInstanceOfAny(string firstClassOrFilter, string secondClassOrFilter, params string[] classesOrFilters)
        {
            if (IsInstanceOf(firstClassOrFilter))
                return true;

            if (IsInstanceOf(secondClassOrFilter))
                return true;

            return classesOrFilters.Any(IsInstanceOf);
        }
    }


    public class ProcessableObjectAttribute
    {
        public ProcessableObjectAttribute(string name)
        {
            this.Name = name ?? string.Empty; 
            this.Value = new StringValue();
        }

        public ProcessableObjectAttribute(string name, ComplexValue value)
        {
            this.Name  = name ?? string.Empty;
            this.Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Name { get; }
        public ComplexValue Value { get; set; }
    }



    public class ProcessableObjectAttributeCollection : System.Collections.ObjectModel.Collection<ProcessableObjectAttribute>
    {
        internal ProcessableObjectAttributeCollection() { }

        internal ProcessableObjectAttributeCollection(int capacity)
            : base(new List<ProcessableObjectAttribute>(capacity))
        { }

        /// <summary>
        /// Names compare ordinal and case-insensitive, so "Length" finds "LENGTH". Because Add does
        /// not reject duplicates, the first match is returned, and null comes back when nothing
        /// matches.
        /// </summary>
        public ProcessableObjectAttribute this[string name]
        {
            get => this.FirstOrDefault(item => string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public bool Contains(string name)
        {
            return this.FirstOrDefault(item => string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0) != null;
        }
    }

    
    public class ProcessableObjectCollection : IEnumerable<ProcessableObject>
    {
        /// <summary>
        /// The owner must be non-null because both the tree and the subtree's root are taken from
        /// it.
        /// </summary>
        internal ProcessableObjectCollection(ProcessableObject owner)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            this.Tree = owner.Tree;
            _Subtree  = new ProcessableObjectTree.Subtree(owner);
        }

        private readonly ProcessableObjectTree.Subtree _Subtree;

        public int Count => _Subtree.Count;
        public ProcessableObject Owner => _Subtree.Root;
        public ProcessableObjectTree Tree { get; }

        public ProcessableObject this[int index] => _Subtree[index];

        /// <summary>
        /// Scans the children linearly and returns null when no child has the Id.
        /// </summary>
        public ProcessableObject this[Guid id] => _Subtree.FirstOrDefault(item => item.Id == id);

        public void Add(ProcessableObject obj) => _Subtree.Add(obj);
        public bool Contains(ProcessableObject obj) => _Subtree.Contains(obj);
        public bool Contains(Guid id) => _Subtree.Contains(id);
        public List<ProcessableObject> Find(Object filter) => _Subtree.Find(filter);
        public List<ProcessableObject> FindInstancesOf(string name) => _Subtree.FindInstancesOf(name);
        public int IndexOf(ProcessableObject item) => _Subtree.IndexOf(item);
        public void Insert(int index, ProcessableObject obj) => _Subtree.Insert(index, obj);
        
        /// <summary>
        /// A null or absent destination appends obj at the end. Otherwise obj takes the
        /// destination's index and lands before it: with children [A, B, C] and destination B,
        /// index is 1.
        /// </summary>
        public void Insert(ProcessableObject obj, ProcessableObject destination)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var index = destination == null ? this.Count : this.IndexOf(destination);
            if (index == -1)
                index = this.Count;

            _Subtree.Insert(index, obj);
        }

        public void Move(ProcessableObject source, ProcessableObject destination)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Moving an object onto itself is a no-op and never reaches the subtree.
            if (source == destination)
                return;

            _Subtree.Move(source, destination);
        }

        public bool Remove(ProcessableObject item)
        {
            // A null item returns false instead of being passed to the subtree.
            if (item == null)
                return false;

            return this._Subtree.Remove(item);
        }

        public IEnumerator<ProcessableObject> GetEnumerator() => _Subtree.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _Subtree.GetEnumerator();
    }
}
