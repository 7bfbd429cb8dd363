/*
 * Builds CoreObject instances by reflection. The runtime class is mapped to a CLR type through the
 * manager's ModelManager. That type must have a constructor taking ICoreObjectManager,
 * IRunTimeClass, CoreObjectIdentifier, CoreObjectStorageType and ObjectState, which is looked up
 * once per type and cached. Creation generates an identifier when none is given, keeps
 * subscriptions frozen while the constructor runs, and then sets the object's state. Separate
 * helpers apply caller-supplied member values, fill unfetched members with type defaults, and
 * construct many-end collection wrappers reflectively without caching.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Core.Resources;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object
{
    internal static class CoreObjectFactory
    {
        #region Fields

        /// <summary>
        /// Shared by all callers and guarded by lock. A null constructor is cached too, so a type
        /// lacking the expected constructor is reflected once and then fails with CoreException on
        /// every call.
        /// </summary>
        private static readonly Dictionary<Type, ConstructorInfo> ConstructorInfos = new Dictionary<Type, ConstructorInfo>();

        #endregion

        public static CoreObject Create(CoreObjectManager objectManager, IRunTimeClass cls, CoreObjectStorageType storageType, ObjectState state)
        {
            // An empty identifier makes the private Create generate a fresh one.
            return Create(objectManager, cls, CoreObjectIdentifier.Empty, storageType, state);
        }

        public static CoreObject Create(CoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state)
        {
            if (cls == null)
            {
                throw new ArgumentNullException(nameof(cls));
            }

            // Only the states of a new object (New, or Creating as the manager gives it) and of a
            // loaded one (Loaded, or Loading as the repository gives it) are accepted.
            if (state != ObjectState.New && state != ObjectState.Loaded && state != ObjectState.Creating && state != ObjectState.Loading)
            {
                throw new ArgumentException(null, nameof(state));
            }

            // The runtime class must map to a CLR type; otherwise ClassNotFoundException is thrown
            // with the class's short id.
            if (objectManager.ModelManager.TryGetType(cls, out Type type))
            {
                return CoreObjectFactory.Create(objectManager, type, cls, identifier, storageType, state);
            }

            throw new ClassNotFoundException(cls.ShortClassId);
        }

        #region Defaults

        /// <summary>
        /// Null means no defaults and does nothing. Each key is a member name resolved with
        /// GetRunTimeMember, so an unknown name throws ArgumentException. Members that are neither
        /// attribute nor role are skipped by the switch.
        /// </summary>
        public static void SetDefaultParameters(CoreObject coreObject, Dictionary<string, object> defaultParameters)
        {
            if (defaultParameters == null)
            {
                return;
            }

            foreach (KeyValuePair<string, object> pair in defaultParameters)
            {
                IRunTimeClassifierMember member = CoreObjectExtensions.GetRunTimeMember(coreObject, pair.Key);
                switch (member)
                {
                    case IRunTimeAttribute attribute:
                        // Defaults bypass access checks, both here and for roles.
                        coreObject.SetAttributeValue(attribute, pair.Value, checkAccess: false);
                        break;
                    case IRunTimeRole role:
                        // Only single-valued roles can take a default, and a multiple role throws.
                        // For a single role the value must be an ICoreObject or null, or the cast
                        // throws InvalidCastException.
                        if (role.IsMultiple)
                        {
                            throw new ArgumentException(nameof(member));
                        }

                        coreObject.SetOneEndRoleValue(role, (ICoreObject)pair.Value, checkAccess: false);
                        break;
                }
            }
        }

        private static CoreObject Create(CoreObjectManager objectManager, Type type, IRunTimeClass cls,
            CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState expectedFinishState)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            CoreObject result;
            try
            {
                ConstructorInfo constructor;
                // Lookup and insert share one lock, so two threads creating the same type cannot
                // both Add it, which would throw on the duplicate key.
                lock (ConstructorInfos)
                {
                    if (!ConstructorInfos.TryGetValue(type, out constructor))
                    {
                        constructor = type.GetConstructor(
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                            null,
                            new Type[]
                            {
                                typeof(ICoreObjectManager),
                                typeof(IRunTimeClass),
                                typeof(CoreObjectIdentifier),
                                typeof(CoreObjectStorageType),
                                typeof(ObjectState)
                            }, null);

                        ConstructorInfos.Add(type, constructor);
                    }
                }

                if (constructor == null)
                {
                    throw new CoreException(ErrorStrings.ConstructorTypeNotFound);
                }

                // A transient runtime class overrides whatever storage type was requested.
                CoreObjectStorageType objStorageType = cls.IsTransient ? CoreObjectStorageType.Transient : storageType;

                try
                {
                    // Freeze and Unfreeze bracket the constructor and the initial state change.
                    // Unfreeze sits in finally, so subscriptions are released even when
                    // construction throws. A null SubscriptionsManager skips both.
                    objectManager.SubscriptionsManager?.Freeze();
                    try
                    {
                        // With an empty identifier, a new one is made from the class's short id
                        // and an object id the manager generates for that same short id; a given
                        // identifier is used as is.
                        CoreObjectIdentifier objectIdentifier = identifier.IsEmpty ? CoreObjectIdentifier.Create(cls.ShortClassId, objectManager.GenerateObjectId(cls.ShortClassId)) : identifier;
                        result = (CoreObject)constructor.Invoke(new object[] { objectManager, cls, objectIdentifier, objStorageType, expectedFinishState });
                        // Uses the plain SetState overload, so no change is tracked and no event
                        // is raised. The accepted states are not among its named cases, so they
                        // are written directly.
                        CoreObjectExtensions.SetState(result, expectedFinishState);
                    }
                    finally
                    {
                        objectManager.SubscriptionsManager?.Unfreeze();
                    }
                }
                catch (Exception error)
                {
                    // Invoke wraps constructor exceptions in TargetInvocationException. A
                    // CoreException inside it is rethrown unwrapped so callers see the engine's
                    // own error type.
                    if (error.InnerException is CoreException)
                    {
                        throw error.InnerException;
                    }

                    throw;
                }
            }
            catch (Exception error)
            {
                // Every failure, including the unwrapped CoreException, passes through
                // Global.ExceptionHandler, and what it returns is thrown.
                throw Global.ExceptionHandler(error);
            }

            return result;
        }

        public static object GetDefaultAttributeValue(IRunTimeAttribute runTimeAttribute)
        {
            // Enumerated attributes default to 0. The switch is typed as object, so each value is
            // boxed as its own type: Long gives a boxed long and Double a boxed double, and
            // unboxing must use that type. A non-primitive attribute makes DataType null. Like an
            // unlisted data type, it falls to the discard arm and throws
            // ArgumentOutOfRangeException.
            return runTimeAttribute is IRunTimeEnumeratedAttribute
                    ? (object)0
                    : (runTimeAttribute as IRunTimePrimitiveAttribute)?.DataType switch
                    {
                        RunTimePrimitiveDataType.Integer => 0,
                        RunTimePrimitiveDataType.Double => (double)0,
                        RunTimePrimitiveDataType.Image => null,
                        RunTimePrimitiveDataType.Boolean => false,
                        RunTimePrimitiveDataType.String => null,
                        RunTimePrimitiveDataType.Rtf => null,
                        RunTimePrimitiveDataType.DateTime => DateTime.MinValue,
                        RunTimePrimitiveDataType.Binary => null,
                        RunTimePrimitiveDataType.Guid => Guid.Empty,
                        RunTimePrimitiveDataType.Long => 0L,
                        _ => throw new ArgumentOutOfRangeException(),
                    };
        }

        /// <summary>
        /// Attributes are filled as well as roles. Every member still marked NeedFetch gets a
        /// default: attributes take the value from GetDefaultAttributeValue, and single roles take
        /// an empty reference. Multiple roles and members already fetched are left unchanged.
        /// </summary>
        public static void SetDefaultOneEndValues(CoreObject coreObject, IRunTimeClass cls)
        {
            foreach (IRunTimeClassifierMember member in cls.AllMembers)
            {
                if (!coreObject.GetMember(member).NeedFetch)
                {
                    continue;
                }

                if (member is IRunTimeAttribute attribute)
                {
                    coreObject.SafeSetValue(attribute, GetDefaultAttributeValue(attribute));
                }
                else if (member is IRunTimeRole role && !role.IsMultiple)
                {
                    coreObject.SetReference(role, CoreObjectIdentifier.Empty);
                }
            }
        }

        #endregion

        #region Collection

        public static ICoreObjectCollection CreateCollection(CoreObjectManager objectManager, Type type,
			IManyEndCollection collectionPrivate)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            ICoreObjectCollection result;

            // Unlike object construction, this lookup is not cached and runs on every call.
            ConstructorInfo constructor = type.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new Type[] { typeof(IManyEndCollection), typeof(CoreObjectManager) }, null);

            if (constructor != null)
            {
                // If the built object is not an ICoreObjectCollection, the as cast yields null and
                // null is returned. Constructor failures surface wrapped in
                // TargetInvocationException, with no unwrapping here.
                result = constructor.Invoke(new object[] { collectionPrivate, objectManager }) as ICoreObjectCollection;
            }
            else
            {
                throw new CoreException(ErrorStrings.ConstructorTypeNotFound);
            }

            return result;
        }

        #endregion
    }
}
