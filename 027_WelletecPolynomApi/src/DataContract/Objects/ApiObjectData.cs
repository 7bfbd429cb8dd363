using System.Numerics;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;

namespace Welletec.Polynom.Api.DataContract.Objects
{
    /// <summary>
    /// Wire form of an object or an operation call: type, identifier, packed object info
    /// (storage type in the high nibble, state in the low nibble), operation index and options,
    /// attribute values and call parameters.
    /// </summary>
    public sealed class ApiObjectData
    {
        private static readonly ApiObjectAttribute[] NoAttributes = [];

        public ApiObjectData(ObjectType objectType, ApiObjectIdentifier identifier,
            IReadOnlyList<object> parameters = null, byte operationIndex = 0, byte options = 0,
            IReadOnlyList<ApiObjectAttribute> attributes = null, byte objectInfo = 0)
        {
            ObjectType = objectType;
            Identifier = identifier;
            Parameters = parameters;
            OperationIndex = operationIndex;
            Options = options;
            InnerAttributes = attributes;
            ObjectInfo = objectInfo;
        }

        public ApiObjectData(ObjectType objectType, IReadOnlyList<ApiObjectAttribute> attributes)
            : this(objectType, default, null, 0, 0, attributes)
        {
        }

        public ObjectType ObjectType { get; }

        public ApiObjectIdentifier Identifier { get; }

        public int Id => Identifier.ObjectId;

        public IReadOnlyList<object> Parameters { get; }

        public byte OperationIndex { get; }

        public byte Options { get; }

        public byte ObjectInfo { get; }

        public ObjectState State => GetObjectState(ObjectInfo);

        public IReadOnlyList<ApiObjectAttribute> InnerAttributes { get; set; }

        /// <summary>
        /// The mask of the attributes the data holds.
        /// </summary>
        public ulong Mask => Attributes.Where(attribute => !attribute.IsEmpty).Aggregate(0ul, (mask, attribute) => mask | attribute.Mask);

        public IEnumerable<ApiObjectAttribute> Attributes => InnerAttributes ?? NoAttributes;

        public static byte GetObjectInfo(ObjectStorageType storageType, ObjectState state)
        {
            return (byte)(((byte)storageType << 4) | ((byte)state & 0x0F));
        }

        public static ObjectState GetObjectState(object objectInfo)
        {
            return (ObjectState)(Convert.ToByte(objectInfo) & 0x0F);
        }

        public static ObjectStorageType GetObjectStorageType(object objectInfo)
        {
            return (ObjectStorageType)(Convert.ToByte(objectInfo) >> 4);
        }

        public static int GetAttributeArrayCount(ulong attributesMask)
        {
            return BitOperations.PopCount(attributesMask);
        }
    }
}
