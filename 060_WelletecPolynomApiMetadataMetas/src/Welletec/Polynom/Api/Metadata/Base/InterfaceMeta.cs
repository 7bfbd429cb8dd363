/*
 * Assigns member indexes for interfaces by counting down, so they stay clear of class indexes that
 * count up. Per-instance dictionaries remember the index given to each name, so registering the
 * same name again on one interface reuses its index. Attribute indexes restart at 62 in every
 * interface instance. Collection and operation indexes come from static counters shared by all
 * interfaces, starting at 255.
 */
using System.Collections.Generic;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public class InterfaceMeta : ClassifierMeta, IInterfaceMeta
    {
        private readonly Dictionary<string, int> _registeredProperties = new();
        private readonly Dictionary<string, int> _registeredCollections = new();
        private readonly Dictionary<string, int> _registeredOperations = new();

        private int _nextPropertyIndex = AttributesBound;

        /// <summary>
        /// Kept per instance, so two interfaces can both hand out 62, 61 and so on; only the static
        /// minimum is shared.
        /// </summary>
        private int _propertiesCount = AttributesBound;

        /// <summary>
        /// Static: the first collection of any interface gets 255 and the next gets 254, so these
        /// indexes differ across interfaces.
        /// </summary>
        private static int _collectionPropertiesCount = 255;

        private static int _operationCount = 255;

        protected AttributeMeta RegisterAttributeMeta(string name, MemberTypes types = MemberTypes.Attribute)
        {
            //заботится об унификации индексов делая их всегда одинаковыми для проперти с одним имененем
            if (!_registeredProperties.TryGetValue(name, out int index))
            {
                // Counts down below 63, so the first new name gets 62 and the next gets 61; the shared
                // interface minimum is lowered and checked against the class range.
                index = GetNewPropertyIndex();
                _registeredProperties[name] = index;
            }

            return RegisterAttributeMeta(index, name, types);
        }

        protected CollectionMeta RegisterCollectionMeta(string name)
        {
            if (!_registeredCollections.TryGetValue(name, out int index))
            {
                index = GetNewCollectionPropertyIndex();
                _registeredCollections.Add(name, index);
            }
            return RegisterCollectionMeta(index, name);
        }

        protected OperationMeta RegisterOperationMeta(string name, OperationOptions options = OperationOptions.None)
        {
            if (!_registeredOperations.TryGetValue(name, out int index))
            {
                index = GetNewOperationIndex();
                _registeredOperations.Add(name, index);
            }
            return RegisterOperationMeta(index, name, options);
        }

        private int GetNewPropertyIndex()
        {
            _propertiesCount--;
            // Only a new overall minimum is recorded and checked against the class high-water
            // mark.
            if (_propertiesCount < InterfaceAttributesCount)
            {
                InterfaceAttributesCount = _propertiesCount;
                CheckAttributesIndexes();
            }
            return _propertiesCount;
        }

        private static int GetNewCollectionPropertyIndex()
        {
            return _collectionPropertiesCount--;
        }

        private static int GetNewOperationIndex()
        {
            return _operationCount--;
        }
    }
}
