/*
 * The base for class and interface metadata. It keeps one classifier's attribute, collection and
 * operation metas in lists and registers each member under an explicit index. Registering an
 * attribute also sets its bit in the default and maximal masks, and ObjectsMask gathers the role
 * attributes lazily. Two static counters shared by all classifiers track how far class indexes
 * have grown up and interface indexes have grown down, and CheckAttributesIndexes throws when the
 * two meet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public abstract class ClassifierMeta
    {
        /// <summary>
        /// Static and shared by every interface: the lowest attribute index given to any interface
        /// so far, starting at 63.
        /// </summary>
        protected static int InterfaceAttributesCount = AttributesBound;

        /// <summary>
        /// Static and shared by every class: the largest own-attribute count of any class so far.
        /// It must stay below InterfaceAttributesCount.
        /// </summary>
        protected static int ClassAttributesCount;

        /// <summary>
        /// 63 is the highest bit position of the 64-bit masks built from attribute indexes.
        /// </summary>
        protected const byte AttributesBound = 63;

        private readonly List<AttributeMeta> _attributeMetas = new();

        private readonly List<CollectionMeta> _collectionMetas = new();

        private readonly List<OperationMeta> _operationMetas = new();

        public HashSet<string> AttributeNames { get; } = new();

        protected ClassifierMeta()
        {
            DefaultAttributesMask = 0;
        }

        public IList<AttributeMeta> AttributeMetas => _attributeMetas;

        public IList<CollectionMeta> CollectionMetas => _collectionMetas;

        public IList<OperationMeta> OperationMetas => _operationMetas;

        public ulong DefaultAttributesMask { get; private set; }

        public ulong MaximalAttributesMask { get; private set; }

        private ulong? _objectsMask = null;
        public ulong ObjectsMask
        {
            get
            {
                if (_objectsMask.HasValue)
                {
                    return _objectsMask.Value;
                }

                // Computed on the first read and then cached, by ORing the masks of role
                // attributes. For example, roles at indexes 1 and 3 give 2 | 8 = 10. Roles
                // registered after the first read are not included.
                _objectsMask = _attributeMetas.Where(t => t.Types.HasFlag(MemberTypes.Role)).Aggregate((ulong)0, (current, attr) => current | attr.Mask);
                return _objectsMask.Value;
            }
        }

        protected static void CheckAttributesIndexes()
        {
            // Example: once interfaces have used index 58, a class reaching 58 own attributes
            // makes this throw.
            if (ClassAttributesCount >= InterfaceAttributesCount)
            {
                throw new InvalidOperationException(
                    "Class properties' indexes can cross with interface properties' indexes!");
            }
        }

        protected bool HasAttributeIndex(int index)
        {
            return _attributeMetas.Any(t => t.Index == index);
        }

        protected AttributeMeta GetAttribute(string name)
        {
            return _attributeMetas.FirstOrDefault(t => t.Name == name);
        }
        
        protected AttributeMeta RegisterAttributeMeta(int index, string name, MemberTypes memberTypes)
        {
            var attr = GetAttribute(name);
            // A repeated name returns the existing meta unchanged, even when the index or types
            // differ.
            if (attr != null)
            {
                return attr;
            }
            
            // Throws when another attribute already holds this index.
            if (_attributeMetas.Any(t => t.Index == index || string.IsNullOrEmpty(name) || index < 0 || index > AttributesBound))
            {
                throw new InvalidOperationException($"{GetType().Name}.{name} : wrong attribute metadata!");
            }

            var attributeMeta = new AttributeMeta(this, index, name, memberTypes);
            _attributeMetas.Add(attributeMeta);

            // Because && binds tighter than ||, this reads as (Attribute and not Derived) or
            // Default. For example, a plain Attribute at index 2 adds 4.
            if (memberTypes.HasFlag(MemberTypes.Attribute) && !memberTypes.HasFlag(MemberTypes.Derived) ||
                memberTypes.HasFlag(MemberTypes.Default))
            {
                DefaultAttributesMask |= attributeMeta.Mask;
            }

            // Derived attributes count here as well, so the maximal mask always contains the
            // default mask.
            if (memberTypes.HasFlag(MemberTypes.Attribute) || memberTypes.HasFlag(MemberTypes.Default))
            {
                MaximalAttributesMask |= attributeMeta.Mask;
            }

            AttributeNames.Add(name);

            return attributeMeta;
        }

        protected CollectionMeta RegisterCollectionMeta(int index, string name)
        {
            // Collections and operations follow the same rules: a known name returns its meta, and
            // an index already in use throws.
            var attr = _collectionMetas.FirstOrDefault(t => t.Name == name);
            if (attr != null)
            {
                return attr;
            }

            if (_collectionMetas.Any(t => t.Index == index || string.IsNullOrEmpty(name)))
            {
                throw new InvalidOperationException($"{GetType().Name}.{name} : wrong collection metadata!");
            }

            var collectionMeta = new CollectionMeta(this, index, name);
            _collectionMetas.Add(collectionMeta);
            return collectionMeta;
        }

        protected OperationMeta RegisterOperationMeta(int index, string name, OperationOptions options)
        {
            var attr = _operationMetas.FirstOrDefault(t => t.Name == name);
            if (attr != null)
            {
                return attr;
            }

            if (_operationMetas.Any(t => t.Index == index || string.IsNullOrEmpty(name)))
            {
                throw new InvalidOperationException($"{GetType().Name}.{name} : wrong operation metadata!");
            }

            var operationMeta = new OperationMeta(this, index, name, options);
            _operationMetas.Add(operationMeta);
            return operationMeta;
        }

        public void ApplyClassifier()
        {
            // Points every member's Classifier back at this object; the ordering only affects the
            // visiting order.
            foreach (var attribute in _attributeMetas.OrderBy(t => t.Index))
            {
                attribute.Classifier = this;
            }

            foreach (var collection in _collectionMetas.OrderBy(t => t.Index))
            {
                collection.Classifier = this;
            }

            foreach (var operation in _operationMetas.OrderBy(t => t.Index))
            {
                operation.Classifier = this;
            }
        }
    }
}
