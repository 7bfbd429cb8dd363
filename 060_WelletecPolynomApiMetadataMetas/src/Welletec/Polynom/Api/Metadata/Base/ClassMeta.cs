/*
 * Numbers the members of a concrete class: own attributes count up from 1, and own collections and
 * operations count up from 0. RegisterInterface copies an interface's members into the class once.
 * For each attribute it reuses the index of a same-named attribute or takes the highest free slot
 * at or below 63, and records the interface member to class index pair so that GetIndex can
 * translate it later. Each new own attribute raises the static class high-water mark and checks it
 * against the interface low-water mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public class ClassMeta : ClassifierMeta
    {
        /// <summary>
        /// For each registered interface, maps every interface attribute meta to the index this
        /// class gave it.
        /// </summary>
        private readonly Dictionary<IInterfaceMeta, Dictionary<MemberMeta, byte>> _interfaceMappings = new();

        /// <summary>
        /// A cursor for interface attributes that moves down from 63 and wraps. It is kept per
        /// instance, so later interfaces continue below earlier ones.
        /// </summary>
        private byte _nextPropertyAttributeIndex = AttributesBound;

        private int _collectionPropertiesCount;

        private int _operationsCount;

        private int _propertiesCount;

        public byte GetIndex(IInterfaceMeta interfaceMeta, MemberMeta memberMeta)
        {
            if (_interfaceMappings.TryGetValue(interfaceMeta, out var mapping) && mapping.TryGetValue(memberMeta, out var index))
            {
                return index;
            }

            // Returns 0 when the interface was never registered or the member has no mapping; own
            // attributes start at 1.
            return 0;
        }

        /// <summary>
        /// Runs once per interface; a repeated call with the same interface does nothing.
        /// </summary>
        protected void RegisterInterface<T>(T interfaceMeta) where T : IInterfaceMeta
        {
            if (!_interfaceMappings.TryGetValue(interfaceMeta, out _))
            {
                var mapping = new Dictionary<MemberMeta, byte>();
                foreach (var handelerMeta in interfaceMeta.AttributeMetas)
                {
                    byte index;
                    var attribute = GetAttribute(handelerMeta.Name);
                    if (attribute != null)
                    {
                        index = attribute.Index;
                    }
                    else
                    {
                        // Example: a class with no attributes yet maps the interface's first two
                        // new names to 63 and then 62.
                        index = GetNextPropertyAttributeIndex();
                        RegisterAttributeMeta(index, handelerMeta.Name, handelerMeta.Types);
                    }
                    mapping[handelerMeta] = index;
                }

                foreach (var handelerMeta in interfaceMeta.CollectionMetas)
                {
                    // Collections and operations keep the interface's own index instead of drawing
                    // one from this class's counters.
                    RegisterCollectionMeta(handelerMeta.Index, handelerMeta.Name);
                }

                foreach (var handelerMeta in interfaceMeta.OperationMetas)
                {
                    RegisterOperationMeta(handelerMeta.Index, handelerMeta.Name, handelerMeta.Options);
                }

                _interfaceMappings.Add(interfaceMeta, mapping);
            }
        }

        private byte GetNextPropertyAttributeIndex()
        {
            int remainingChecks = AttributesBound;
            do
            {
                // Wraps back to 63 after index 1, so the 63 checks try each index from 1 to 63
                // exactly once.
                if (_nextPropertyAttributeIndex < 1)
                {
                    _nextPropertyAttributeIndex = AttributesBound;
                }

                var indexToCheck = _nextPropertyAttributeIndex--;
                // A usable index must be free in this class and above the current own-attribute
                // count, which grows upward from 1.
                if (!HasAttributeIndex(indexToCheck) && indexToCheck > _propertiesCount)
                {
                    return indexToCheck;
                }
            } while (--remainingChecks > 0);

            throw new InvalidOperationException($"No free property attribute index available in range 1-{AttributesBound}");
        }

        protected AttributeMeta RegisterAttributeMeta(string name, MemberTypes types = MemberTypes.Attribute)
        {
            var index = GetNewPropertyIndex();
            return RegisterAttributeMeta(index, name, types);
        }

        protected CollectionMeta RegisterCollectionMeta(string name)
        {
            var index = GetNewCollectionPropertyIndex();
            return RegisterCollectionMeta(index, name);
        }

        protected OperationMeta RegisterOperationMeta(string name, OperationOptions options = OperationOptions.None)
        {
            var index = GetNewOperationIndex();
            return RegisterOperationMeta(index, name, options);
        }

        private int GetNewPropertyIndex()
        {
            _propertiesCount++;
            // ClassAttributesCount is static and holds the largest own-attribute count of any
            // class; only a new maximum triggers the crossing check.
            if (_propertiesCount > ClassAttributesCount)
            {
                ClassAttributesCount = _propertiesCount;
                CheckAttributesIndexes();
            }
            return _propertiesCount;
        }

        private int GetNewCollectionPropertyIndex()
        {
            return _collectionPropertiesCount++;
        }

        private int GetNewOperationIndex()
        {
            return _operationsCount++;
        }
    }
}
