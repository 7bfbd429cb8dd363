/*
 * Object metadata stores the ObjectType it is given. After the ApiEntityMeta constructor has
 * registered Identifier, it registers two attributes and four operations. The getter operations
 * get OperationOptions.NoEvents, while PropertySetter and Delete get OperationOptions.Unsafe.
 * Derived metas pass their ObjectType through this constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ApiObjectMeta : ApiEntityMeta
    {
        public ApiObjectMeta(ObjectType objectType)
        {
            // Stored before any registration. The property is get-only, so the type cannot change
            // after construction.
            ObjectType = objectType;
            ObjectInfo = RegisterAttributeMeta(nameof(ObjectInfo));
            WriteAccess = RegisterAttributeMeta(nameof(WriteAccess));
            PropertyGetter = RegisterOperationMeta(nameof(PropertyGetter), OperationOptions.NoEvents);
            PropertySetter = RegisterOperationMeta(nameof(PropertySetter), OperationOptions.Unsafe);
            Delete = RegisterOperationMeta(nameof(Delete), OperationOptions.Unsafe);
            CollectionGetter = RegisterOperationMeta(nameof(CollectionGetter), OperationOptions.NoEvents);
        }

        public ObjectType ObjectType { get; }

        // Attributes

        public AttributeMeta ObjectInfo { get; }
        public AttributeMeta WriteAccess { get; }

        // Operations

        public OperationMeta PropertyGetter { get; }

        public OperationMeta PropertySetter { get; }

        public OperationMeta Delete { get; }

        public OperationMeta CollectionGetter { get; }
    }
}
