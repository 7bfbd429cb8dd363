/*
 * Carries one batch of objects tied to an enumerator identifier, with an IsAll flag that defaults
 * to true. The generic subclass keeps the typed list and also hands the base an object-typed view
 * of it. Dispose disposes the held list when that list is disposable.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.DataContract.Objects
{
    public class ApiDataCollection : IDisposable
    {
        public ApiDataCollection(ApiObjectIdentifier enumeratorId, IReadOnlyList<object> objects, bool isAll = true)
        {
            EnumeratorId = enumeratorId;
            Objects = objects;
            IsAll = isAll;
        }

        public ApiObjectIdentifier EnumeratorId { get; }

        public IReadOnlyList<object> Objects { get; }

        public bool IsAll { get; }

        public virtual void Dispose()
        {
            if (Objects is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }

    public class ApiDataCollection<T> : ApiDataCollection
    {
        /// <summary>
        /// For a reference-type T, the as-cast succeeds through covariance and the same list is
        /// shared. For a value type such as int, the items are boxed into a new array. A null list
        /// passes null to the base.
        /// </summary>
        public ApiDataCollection(ApiObjectIdentifier enumeratorId, IReadOnlyList<T> typedObjects, bool isAll = true)
            : base(enumeratorId, typedObjects as IReadOnlyList<object> ?? typedObjects?.Cast<object>().ToArray(), isAll)
        {
            TypedObjects = typedObjects;
        }

        public IReadOnlyList<T> TypedObjects { get; }

        /// <summary>
        /// When the list was shared, TypedObjects and Objects are one object, so its Dispose runs
        /// twice here.
        /// </summary>
        public override void Dispose()
        {
            if (TypedObjects is IDisposable disposable)
            {
                disposable.Dispose();
            }

            base.Dispose();
        }
    }
}
