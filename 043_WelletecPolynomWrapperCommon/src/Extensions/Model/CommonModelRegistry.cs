/*
 * Provides model-level operations on top of the core object manager: string attributes found by
 * two hashes plus a name, wrappers for catalogs, catalog nodes and locatable objects, numerators
 * with their sequences, and classifier reflections. Lookups by string value all begin with
 * GetHash, which hashes the length-prefixed UTF-8 form of the value. They then try the composite
 * index before falling back to a query. Objects handed to callers are built by ModelObjectsFactory
 * from data records held by the object manager. Meta information and classifier reflections are
 * created on first request and then reused by the same registry instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public class CommonModelRegistry : ModelRegistry, ICommonModelRegistry
    {
        /// <summary>
        /// Null until FullMetaInformation is first read; after that the same instance is returned.
        /// </summary>
        private IFullMetaInformation _fullMetaInformation;
        /// <summary>
        /// Null until the first CreateRunTimeClassifierReflection call, which allocates it.
        /// </summary>
        private Dictionary<IIdentificable, IRunTimeClassifierReflection> _classifierReflectionsCache;

        /// <summary>
        /// The same factory goes to the base registry and is also kept as ModelObjectsFactory, so
        /// both build objects from one source.
        /// </summary>
        public CommonModelRegistry(ICommonModelFactory factory, IMembersFactory membersFactory,
            ICoreObjectManager objectManager, IObjectIdGenerator objectIdGenerator)
            : base(factory, objectManager)
        {
            ObjectIdGenerator = objectIdGenerator;
            ModelObjectsFactory = factory;
            MembersFactory = membersFactory;
        }

        public ICommonModelFactory ModelObjectsFactory { get; }

        public IMembersFactory MembersFactory { get; }

        public IObjectIdGenerator ObjectIdGenerator { get; }

        public IStringAttribute GetStringAttribute(IStringAttributeData data)
        {
            return ModelObjectsFactory.CreateStringAttribute(data);
        }

        /// <summary>
        /// Вычислить id и hash для строки.
        /// </summary>
        public Tuple<Guid, int> GetHash(string value)
        {
            // The input is the BinaryWriter form, so the length prefix is hashed too: for "ab" the
            // bytes are 02 61 62.
            var valueAsBytes = GetStringAttributeValueBytes(value);

            var hash = Fnv1A.ComputeHash32(valueAsBytes);
            var bigHash = FastMd5.CalculateToGuid(valueAsBytes);

            return new Tuple<Guid, int>(bigHash, hash);
        }

        /// <summary>
        /// Always creates a new data record, even if an equal name/value pair already exists; use
        /// GetStringAttribute(name, value) to reuse one. No storage type is passed here, unlike
        /// CreateNumerator, which asks for Persistent.
        /// </summary>
        public IStringAttribute CreateStringAttribute(string attributeName, string value)
        {
            var (bigHash, hash) = GetHash(value);

            var attributeData = _objectManager.Create<StringAttributeData>();
            attributeData.AttributeName = attributeName;
            attributeData.BigHash = bigHash;
            attributeData.Hash = hash;
            attributeData.Value = value;

            return GetStringAttribute(attributeData);
        }

        public IStringAttribute GetStringAttribute(string attributeName, string value)
        {
            var (bigHash, hash) = GetHash(value);

            // The index covers BigHash, Hash and AttributeName in that order, and the key array
            // below must follow the same order.
            IRunTimeIndex index = StringAttributeData.RunTimeClass().GetIndex(
                StringAttributeData.AttributeBigHash,
                StringAttributeData.AttributeHash,
                StringAttributeData.AttributeAttributeName);

            var objectIds = _objectManager.FindByIndex(index, new object[] { bigHash, hash, attributeName });
            // Equal hashes do not prove equal strings, so each hit is loaded and its Value
            // compared exactly. Ids whose object loads as null are skipped.
            foreach (var attributeId in objectIds)
            {
                var stringAttribute = (StringAttributeData)_objectManager.GetObject(attributeId);
                if (stringAttribute is not null && stringAttribute.Value == value)
                {
                    return GetStringAttribute(stringAttribute);
                }
            }
            
            // When the index gives no exact match, the same three equalities run as a query, again
            // checking Value. If this also finds nothing, attributeData is null and null is passed
            // to the factory.
            var attributeData = _objectManager.Select(typeof(StringAttributeData))
                .Where(typeof(StringAttributeData), nameof(StringAttributeData.BigHash), ComparisonMethod.Equal, bigHash)
                .Where(typeof(StringAttributeData), nameof(StringAttributeData.Hash), ComparisonMethod.Equal, hash)
                .Where(typeof(StringAttributeData), nameof(StringAttributeData.AttributeName), ComparisonMethod.Equal, attributeName)
                .Execute<StringAttributeData>()
                .FirstOrDefault(t => t.Value == value);

            return GetStringAttribute(attributeData);
        }
        
        public IEnumerable<IStringAttribute> GetStringAttributes(string attributeNameMask, string value)
        {
            var (bigHash, hash) = GetHash(value);

            // Only the BigHash and Hash prefix of this index is used below, so every attribute
            // name stored with these hashes comes back and names are filtered in memory.
            IRunTimeIndex index = StringAttributeData.RunTimeClass().GetIndex(
                StringAttributeData.AttributeBigHash,
                StringAttributeData.AttributeHash,
                StringAttributeData.AttributeAttributeName);
            
            // The name filter is a prefix test with StartsWith: mask "Doc" keeps "DocTitle" and
            // "Doc.Number" but not "MyDoc", and an empty mask keeps every name. ToList yields a
            // List so the fallback can append to it.
            var stringAttributes = _objectManager.FindRangeByIndex(index,
                    new IRunTimeClassifierMember[]
                    {
                        StringAttributeData.AttributeBigHash,
                        StringAttributeData.AttributeHash
                    },
                    new object[] { bigHash, hash })
                .Select(attributeId => 
                    (StringAttributeData)_objectManager.GetObject(attributeId))
                .Where(stringAttribute => stringAttribute is not null
                    && stringAttribute.Value == value
                    && stringAttribute.AttributeName.StartsWith(attributeNameMask))
                .Select(stringAttribute => GetStringAttribute(stringAttribute))
                .ToList();
            
            // The query fallback runs only when the index pass found nothing, so results from both
            // paths are never mixed.
            if (stringAttributes.Count > 0)
                return stringAttributes;
            
            // Like with mask + "%" is the query form of the StartsWith prefix test. Rows from this
            // query are added without comparing Value, so here the two hashes and the name prefix
            // decide the match.
            var attributeData = _objectManager.Select(typeof(StringAttributeData))
                .Where(typeof(StringAttributeData), nameof(StringAttributeData.BigHash), ComparisonMethod.Equal, bigHash)
                .Where(typeof(StringAttributeData), nameof(StringAttributeData.Hash), ComparisonMethod.Equal, hash)
                .Where(typeof(StringAttributeData), nameof(StringAttributeData.AttributeName), ComparisonMethod.Like, attributeNameMask + "%")
                .Execute<StringAttributeData>();
            
            stringAttributes.AddRange(attributeData.Select<StringAttributeData, IStringAttribute>(GetStringAttribute));
            return stringAttributes;
        }

        /// <summary>
        /// The cast expects the factory to return an ILocateableApiObject for this data; any other
        /// type throws InvalidCastException.
        /// </summary>
        public ILocateableApiObject GetLocateableObject(ILocationableObjectData data)
        {
            return (ILocateableApiObject)ModelObjectsFactory.Create(data);
        }

        public IBaseCatalog GetCatalog(Guid id)
        {
            // The id is searched only among the implementors of the catalog data proxy's runtime
            // interface, using the base registry's GetAbleToHaveIdObject.
            return (IBaseCatalog)GetAbleToHaveIdObject(id, IBaseCatalogDataProxy.RunTimeInterface().Implementors);
        }

        public IBaseCatalog GetCatalog(IBaseCatalogData data)
        {
            return (IBaseCatalog)ModelObjectsFactory.Create(data);
        }

        public IBaseGroup GetCatalogNode(Guid id)
        {
            // Same lookup as GetCatalog(Guid), but limited to implementors of the group data proxy
            // interface.
            return (IBaseGroup)GetAbleToHaveIdObject(id, IBaseGroupDataProxy.RunTimeInterface().Implementors);
        }

        public IBaseGroup GetCatalogNode(IBaseGroupData data)
        {
            return (IBaseGroup)ModelObjectsFactory.Create(data);
        }

        public IFullMetaInformation FullMetaInformation
        {
            get
            {
                // Built with this registry and its id generator on first access, then reused.
                return _fullMetaInformation ??
                       (_fullMetaInformation = new FullMetaInformation(ObjectIdGenerator, this));
            }
        }

        public IRunTimeClassifierReflection CreateRunTimeClassifierReflection(IRunTimeClassifier runTimeClassifier)
        {
            // A classifier seen before returns its cached reflection, so repeated calls give back
            // the same instance.
            _classifierReflectionsCache ??= new Dictionary<IIdentificable, IRunTimeClassifierReflection>();
            if (!_classifierReflectionsCache.TryGetValue(runTimeClassifier, out IRunTimeClassifierReflection value))
            {
                value = new RunTimeClassifierReflection(runTimeClassifier, ObjectIdGenerator);
                _classifierReflectionsCache.Add(runTimeClassifier, value);
            }

            return value;
        }

        public INumerator CreateNumerator(INumeratorOwner numeratorOwner, string defaultNumberTemplate,
            Guid id)
        {
            // Initial member values are keyed by member name. The numerator stores the owner's
            // Data record, not the owner wrapper.
            var data = new Dictionary<string, object>
            {
                {
                    nameof(NumeratorData.NumeratorOwner),
                    numeratorOwner.Data
                },
                {
                    nameof(NumeratorData.NumberTemplate),
                    defaultNumberTemplate
                },
                {
                    nameof(NumeratorData.Id),
                    id
                }
            };

            NumeratorData numerator = _objectManager.Create<NumeratorData>(CoreObjectStorageType.Persistent, data);

            // The sequence is created under the numerator's own id, so GetSequence(id) and
            // DeleteSequence(id) reach it with the same Guid.
            CreateSequence(id);

            return ModelObjectsFactory.CreateNumerator(numerator);
        }
        /// <summary>
        /// Returns the BinaryWriter encoding of a string: a 7-bit-encoded byte-length prefix
        /// followed by the UTF-8 bytes. ToArray copies the bytes before the using blocks dispose
        /// the writer and the stream.
        /// </summary>
        private static byte[] GetStringAttributeValueBytes(string value)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
            {
                writer.Write(value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Each call gets the sequences manager from the object manager's object space; nothing is
        /// cached here.
        /// </summary>
        public ISequence CreateSequence(Guid objectId)
        {
            ISequencesManager sequencesManager = _objectManager.ObjectSpace().SequencesManager();

            return sequencesManager.Create(objectId);
        }

        public void DeleteSequence(Guid objectId)
        {
            ISequencesManager sequencesManager = _objectManager.ObjectSpace().SequencesManager();

            ISequence sequence = sequencesManager.Get(objectId);

            // A missing sequence is not an error: when Get returns null, nothing is deleted.
            if (sequence != null)
                sequencesManager.Delete(sequence);
        }

        public ISequence GetSequence(Guid id)
        {
            ISequencesManager sequencesManager = _objectManager.ObjectSpace().SequencesManager();

            // Can be null when no sequence exists for the id, the case DeleteSequence checks for.
            ISequence sequence = sequencesManager.Get(id);

            return sequence;
        }
        public void Dispose()
        {
            // Only the members factory is disposed; the other injected services are not disposed
            // here.
            MembersFactory?.Dispose();
        }
    }
}
