/*
 * Enumerates the wrapper-level property owners of an API scope. The constructor asks the scope's
 * wrapper for its items of type T, flattens the returned groups into one sequence and wraps that
 * sequence in a DynamicEnumerable. MoveNext hands the current enumerator to the base class's
 * DoMoveNext, Reset takes a new enumerator from the same sequence, and DisposeEnum releases both.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Api.Service.Implementations.Enumerators
{
    internal class PropertyOwnerScopeEnumeratorImpl<T> : DirectEnumeratorImpl
        where T : class, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner
    {
        IEnumerable<T> _enumerable;
        IEnumerator<T> _enumerator;

        readonly bool _canExpandBuffer;

        public PropertyOwnerScopeEnumeratorImpl(
            Welletec.Polynom.Api.IPropertyOwnerScope scope, ObjectManager objectManager)
            : base(objectManager, new ApiObjectIdentifier(
                ObjectType.ScopeEnumerator, objectManager.PropertiesModelRegistry.CommonModelRegistry.
                    ObjectIdGenerator.GetNextObjectId((int)ObjectType.ScopeEnumerator)))
        {
            var scopeResult = scope.WrapperPropertyOwnerScope;
            // One ScopeTemporaryCacheInformation is created here and shared by every pass,
            // including the passes Reset starts. SelectMany is lazy, so groups are flattened only
            // as the enumeration advances; for example, groups [a, b] and [c] yield a, b, c.
            _enumerable = new DynamicEnumerable<T>(scopeResult.GetScopeItems<T>(new ScopeTemporaryCacheInformation())
                .SelectMany(t => t));
            _enumerator = _enumerable.GetEnumerator();

            // Read from the wrapper scope once, at construction.
            _canExpandBuffer = scopeResult.FastContains;
        }

        /// <inheritdoc />
        public override bool CanExpandBuffer()
        {
            return _canExpandBuffer;
        }

        /// <inheritdoc />
        public override ApiDataCollection MoveNext()
        {
            return DoMoveNext(_enumerator);
        }

        /// <inheritdoc />
        public override void Reset()
        {
            _enumerator = _enumerable.GetEnumerator();
        }

        /// <inheritdoc />
        public override void DisposeEnum()
        {
            _enumerable = null;
            _enumerator?.Dispose();
            _enumerator = null;
        }
    }
}
