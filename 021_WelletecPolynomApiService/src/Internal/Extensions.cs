/*
 * Helpers shared by the service: two-way mapping between the API and core storage-type enums, and
 * null-tolerant liveness checks for model objects, implementations, collections and session data.
 * It also holds guards that throw a FaultException carrying an InvalidObjectFault when an
 * implementation or API object is null or not valid. The guard message is built from a resource
 * format string plus a description of the checked value. The caller may give that description as a
 * format string with arguments, or leave it to the compiler's caller argument expression.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Internal
{
    internal static class Extensions
    {
        /// <summary>
        /// Any value outside the three named cases maps to Transient, and the reverse mapping in
        /// FromCoreObjectStorageType follows the same rule.
        /// </summary>
        public static CoreObjectStorageType ToCoreObjectStorageType(this ObjectStorageType storageType)
        {
            switch (storageType)
            {
                case ObjectStorageType.New:
                    return CoreObjectStorageType.New;
                case ObjectStorageType.Transient:
                    return CoreObjectStorageType.Transient;
                case ObjectStorageType.Persistent:
                    return CoreObjectStorageType.Persistent;
                default: return CoreObjectStorageType.Transient;
            }
        }

        public static ObjectStorageType FromCoreObjectStorageType(this CoreObjectStorageType storageType)
        {
            switch (storageType)
            {
                case CoreObjectStorageType.New:
                    return ObjectStorageType.New;
                case CoreObjectStorageType.Transient:
                    return ObjectStorageType.Transient;
                case CoreObjectStorageType.Persistent:
                    return ObjectStorageType.Persistent;
                default: return ObjectStorageType.Transient;
            }
        }

        /// <summary>
        /// Transience wins over permanence, so an object that reports both is Transient. One that
        /// reports neither is New.
        /// </summary>
        public static ObjectStorageType FromObjectState(ICoreObject coreObject)
        {
            if (coreObject.IsTransient)
            {
                return ObjectStorageType.Transient;
            }

            return coreObject.IsPermanent ? ObjectStorageType.Persistent : ObjectStorageType.New;
        }

        public static bool IsAlive(this IModelObject modelObject) => modelObject != null && modelObject.IsAlive;

        /// <summary>
        /// Unlike IsAlive, this counts a null object as alive, for checks where a missing value is
        /// allowed.
        /// </summary>
        public static bool IsAliveOrNull(this IModelObject modelObject) => modelObject == null || modelObject.IsAlive;

        public static bool IsAlive(this IEntityImpl objectImpl) => objectImpl != null && objectImpl.IsValidObject();

        private static string GetEntityString(string formatStr, params object?[]? formatParams)
        {
            // Arguments are applied only when some are given. A text passed without arguments,
            // such as a caller expression containing braces, is never run through string.Format.
            if (formatParams == null || formatParams.Length == 0)
            {
                return formatStr;
            }

            return string.Format(formatStr, formatParams);
        }

        public static void EnsureValid(this IEntityImpl? entityImpl, string formatStr, params object?[]? formatParams)
        {
            if (entityImpl == null)
            {
                // A null implementation fails here with the null message, and a non-null one is
                // passed on for the state check.
                var message = string.Format(ErrorStrings.ObjectCantBeNull, GetEntityString(formatStr, formatParams));
                throw new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
            }

            EnsureValidOrNull(entityImpl, formatStr, formatParams);
        }

        /// <summary>
        /// When no description is passed, formatStr receives the source text of the checked
        /// argument, for example "order.Item", so the message names what failed. The object's
        /// current state is added to the message.
        /// </summary>
        public static void EnsureValidOrNull(this IEntityImpl? entityImpl, [System.Runtime.CompilerServices.CallerArgumentExpression(nameof(entityImpl))] string formatStr = "", params object?[]? formatParams)
        {
            if (entityImpl == null)
            {
                return;
            }

            if (entityImpl.IsValidObject())
            {
                return;
            }

            var message = string.Format(ErrorStrings.ObjectInvalidState, GetEntityString(formatStr, formatParams), entityImpl.GetState());
            throw new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
        }

        /// <summary>
        /// Checks the implementation like the overload above and hands it back for further use.
        /// </summary>
        public static T? EnsureValidOrNull<T>(this T? entityImpl, string formatStr) where T : class, IEntityImpl
        {
            // The cast selects the non-generic overload instead of calling this one again, and
            // formatStr is used as given with no arguments.
            EnsureValidOrNull((IEntityImpl?)entityImpl, formatStr);
            return entityImpl;
        }

        /// <summary>
        /// Follows the same rule as for implementations, but liveness comes from the API object's
        /// IsAlive check and the message reports its ObjectState.
        /// </summary>
        public static void EnsureValidOrNull(this IApiObject? fullMdmApiObject, [System.Runtime.CompilerServices.CallerArgumentExpression(nameof(fullMdmApiObject))] string formatStr = "", params object?[]? formatParams)
        {
            if (fullMdmApiObject == null)
            {
                return;
            }

            if (fullMdmApiObject.IsAlive())
            {
                return;
            }

            var message = string.Format(ErrorStrings.ObjectInvalidState, GetEntityString(formatStr, formatParams), fullMdmApiObject.ObjectState);
            throw new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
        }

        public static bool IsAlive(this CollectionImpl objectImpl) => objectImpl != null && objectImpl.IsValidObject();

        /// <summary>
        /// Only the Disconnected state counts, and a null implementation is not disconnected.
        /// </summary>
        public static bool IsDisconnected(this IEntityImpl objectImpl) => objectImpl != null && objectImpl.GetState() == Enums.ObjectState.Disconnected;

        public static bool IsAlive(this SessionData sessionData) => sessionData != null && sessionData.IsValid;
    }
}
