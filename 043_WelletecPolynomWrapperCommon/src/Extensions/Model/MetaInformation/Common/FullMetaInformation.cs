/*
 * Acts as a transient, read-only registry that lazily builds and caches three things: metadata per
 * property definition type, the property definition types grouped under each mixed comparison
 * type, and the full set of property definition types. Each lookup first checks its cache and only
 * on a miss runs a switch, stores the result and returns it, so repeated calls on one instance
 * share objects. Enum values with no case throw ArgumentOutOfRangeException before anything is
 * cached. The identity members report a fixed object id, a type id obtained from the generator
 * under the class name, and no write access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public class FullMetaInformation : IFullMetaInformation
    {
        private readonly ICommonModelRegistry _commonModelRegistry;

        public FullMetaInformation(IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry)
        {
            _commonModelRegistry = commonModelRegistry;
            TypeId = objectIdGenerator.EnsureTypeId(nameof(FullMetaInformation));
        }

        private Dictionary<PropertyDefinitionType, IPropertyDefinitionMetadata> _propertyDefinitionMetadatas;
        /// <summary>
        /// Created on first access, so an instance that never calls GetMetadata never allocates
        /// this dictionary.
        /// </summary>
        private Dictionary<PropertyDefinitionType, IPropertyDefinitionMetadata> PropertyDefinitionMetadatas => _propertyDefinitionMetadatas ?? (_propertyDefinitionMetadatas = new Dictionary<PropertyDefinitionType, IPropertyDefinitionMetadata>());
        /// <summary>
        /// Example: the first call for EnumString constructs EnumStringPropertyDefinitionMetadata,
        /// whose constructor defines and binds its operations, and caches it; every later call on
        /// this instance returns that same object.
        /// </summary>
        public IPropertyDefinitionMetadata GetMetadata(PropertyDefinitionType propertyDefinitionType)
        {
            if (!PropertyDefinitionMetadatas.TryGetValue(propertyDefinitionType, out var metadata))
            {
                // Eighteen types each map to their own metadata class, with enum member and class
                // names lining up one to one.
                switch (propertyDefinitionType)
                {
                    case PropertyDefinitionType.Binary:
                        metadata = new BinaryPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Boolean:
                        metadata = new BooleanPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Color:
                        metadata = new ColorPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.DateTime:
                        metadata = new DateTimePropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Enum:
                        metadata = new EnumPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Set:
                        metadata = new SetPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Image:
                        metadata = new ImagePropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Double:
                        metadata = new DoublePropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Integer:
                        metadata = new IntegerPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Optical:
                        metadata = new OpticalPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Rtf:
                        metadata = new RtfPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.String:
                        metadata = new StringPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Guid:
                        metadata = new GuidPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.EnumBool:
                        metadata = new EnumBoolPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.EnumDouble:
                        metadata = new EnumDoublePropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.EnumInt:
                        metadata = new EnumIntPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.EnumString:
                        metadata = new EnumStringPropertyDefinitionMetadata();
                        break;
                    case PropertyDefinitionType.Table:
                        metadata = new TablePropertyDefinitionMetadata();
                        break;
                    // None leaves metadata at the default null from TryGetValue, and that null is
                    // cached, so later calls for None return null straight from the dictionary.
                    case PropertyDefinitionType.None:
                        break;
                    // Thrown before the store below, so nothing is cached and each call with such
                    // a value throws again.
                    default:
                        throw new ArgumentOutOfRangeException(nameof(propertyDefinitionType), propertyDefinitionType, null);
                }
                // Indexer assignment overwrites rather than throwing on an existing key; here the
                // key has just been missed by TryGetValue.
                PropertyDefinitionMetadatas[propertyDefinitionType] = metadata;
            }
            return metadata;
        }

        private Dictionary<PropertyDefinitionMixedComparisonType, ISet<PropertyDefinitionType>> _availablePropertyDefinitionTypesByMixedComparisonTypeDictionary;
        /// <summary>
        /// Same lazy pattern as the metadata cache, keyed by mixed comparison type.
        /// </summary>
        private Dictionary<PropertyDefinitionMixedComparisonType, ISet<PropertyDefinitionType>> AvailablePropertyDefinitionTypesByMixedComparisonTypeDictionary => _availablePropertyDefinitionTypesByMixedComparisonTypeDictionary ?? (_availablePropertyDefinitionTypesByMixedComparisonTypeDictionary = new Dictionary<PropertyDefinitionMixedComparisonType, ISet<PropertyDefinitionType>>());

        /// <summary>
        /// Maps a mixed comparison group to the property definition types that may be compared
        /// across it; in the listed cases every type handled by GetMetadata except None falls in
        /// exactly one group.
        /// </summary>
        public ISet<PropertyDefinitionType> GetAvailableForMixedComparingTypes(PropertyDefinitionMixedComparisonType mixedComparisonType)
        {
            // A hit returns the set built on the first call for this group without running the
            // switch again.
            if (!AvailablePropertyDefinitionTypesByMixedComparisonTypeDictionary.TryGetValue(mixedComparisonType,
                    out var res))
            {
                // Starts empty, so None yields and caches an empty set.
                res = new HashSet<PropertyDefinitionType>();
                switch (mixedComparisonType)
                {
                    case PropertyDefinitionMixedComparisonType.Binary:
                        res.Add(PropertyDefinitionType.Binary);
                        break;
                    // BooleanBased groups Boolean with EnumBool; likewise TextBased gathers five
                    // text-like types and Numeric the four integer and double types.
                    case PropertyDefinitionMixedComparisonType.BooleanBased:
                        res.Add(PropertyDefinitionType.Boolean);
                        res.Add(PropertyDefinitionType.EnumBool);
                        break;
                    case PropertyDefinitionMixedComparisonType.Color:
                        res.Add(PropertyDefinitionType.Color);
                        break;
                    case PropertyDefinitionMixedComparisonType.DateTime:
                        res.Add(PropertyDefinitionType.DateTime);
                        break;
                    case PropertyDefinitionMixedComparisonType.TextBased:
                        res.Add(PropertyDefinitionType.String);
                        res.Add(PropertyDefinitionType.Rtf);
                        res.Add(PropertyDefinitionType.Enum);
                        res.Add(PropertyDefinitionType.Set);
                        res.Add(PropertyDefinitionType.EnumString);
                        break;
                    case PropertyDefinitionMixedComparisonType.Image:
                        res.Add(PropertyDefinitionType.Image);
                        break;
                    case PropertyDefinitionMixedComparisonType.Numeric:
                        res.Add(PropertyDefinitionType.Integer);
                        res.Add(PropertyDefinitionType.EnumInt);
                        res.Add(PropertyDefinitionType.Double);
                        res.Add(PropertyDefinitionType.EnumDouble);
                        break;
                    case PropertyDefinitionMixedComparisonType.Optical:
                        res.Add(PropertyDefinitionType.Optical);
                        break;
                    case PropertyDefinitionMixedComparisonType.Guid:
                        res.Add(PropertyDefinitionType.Guid);
                        break;
                    case PropertyDefinitionMixedComparisonType.Table:
                        res.Add(PropertyDefinitionType.Table);
                        break;
                    case PropertyDefinitionMixedComparisonType.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(mixedComparisonType), mixedComparisonType, null);
                }
                // The cached set itself is stored and returned, so a caller that changes it
                // changes what every later call on this instance returns.
                AvailablePropertyDefinitionTypesByMixedComparisonTypeDictionary[mixedComparisonType] = res;
            }
            return res;
        }

        /// <summary>
        /// Filled once with every declared PropertyDefinitionType, including None and any value
        /// GetMetadata would reject.
        /// </summary>
        private HashSet<PropertyDefinitionType> _allPropertyDefinitionTypes;
        public ISet<PropertyDefinitionType> GetAllPropertyDefinitionTypes()
        {
            if (_allPropertyDefinitionTypes == null)
            {
                var set = new HashSet<PropertyDefinitionType>();
                // Enum.GetValues walks the declared members, so a member added to
                // PropertyDefinitionType appears here automatically, while GetMetadata and the
                // grouping switch throw for it until a case is written.
                foreach (PropertyDefinitionType type in Enum.GetValues(typeof(PropertyDefinitionType)))
                {
                    set.Add(type);
                }
                _allPropertyDefinitionTypes = set;
            }
            // The cached set is passed through ToHashSet before being returned instead of handing
            // out the field directly.
            return _allPropertyDefinitionTypes.ToHashSet();
        }
        
        /// <summary>
        /// Identity members are constants: no write access, object id 1 and Transient storage,
        /// while TypeId is the value obtained in the constructor.
        /// </summary>
        public bool WriteAccess => false;
        public int ObjectId => 1;
        public short TypeId { get; }
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;
    }
}
