/*
 * Enumerates a ready-made sequence of API property owners for a scope, and on each MoveNext hands
 * its enumerator to the base class's DoMoveNext. The scope is read only once, in the constructor,
 * for its FastContains flag. The sequence is kept so that Reset can start a fresh pass, and
 * DisposeEnum drops both the sequence and the enumerator.
 */
using System.Collections.Generic;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Enumerators
{
    internal class PropertyOwnerScopeEnumerator<T> : DirectEnumeratorImpl
        where T : class, Welletec.Polynom.Api.IPropertyOwner
    {
        IEnumerable<T> _enumerable;
        IEnumerator<T> _enumerator;

        readonly bool _canExpandBuffer;

        public PropertyOwnerScopeEnumerator(
            Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope scope, IEnumerable<T> enumerable, 
            ObjectManager objectManager)
            : base(objectManager, new ApiObjectIdentifier(
                ObjectType.ScopeEnumerator, objectManager.PropertiesModelRegistry.CommonModelRegistry.
                    ObjectIdGenerator.GetNextObjectId((int)ObjectType.ScopeEnumerator)))
        {
            _enumerable = enumerable;
            _enumerator = _enumerable.GetEnumerator();

            // Captured once here, so CanExpandBuffer does not see later changes to the scope's
            // FastContains.
            _canExpandBuffer = scope.FastContains;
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
            // Takes a new enumerator from the stored sequence instead of calling
            // IEnumerator.Reset, which LINQ and iterator-based sequences do not support, so the
            // sequence is evaluated again from its start; after DisposeEnum the stored sequence is
            // null, so Reset must not be called then.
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
