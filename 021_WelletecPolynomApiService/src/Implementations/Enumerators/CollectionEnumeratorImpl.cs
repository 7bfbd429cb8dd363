/*
 * Walks a collection for the API: the constructor takes an enumerator over the list returned by
 * the collection's ToList, and MoveNext passes that enumerator to the base class's DoMoveNext.
 * Reset rewinds the same enumerator. DisposeEnum disposes it and drops both references, so
 * MoveNext, Reset and GetItemData must not be called after it.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Enumerators
{
    /// <summary>
    /// Реализация API для итератора коллекции
    /// </summary>
    internal class CollectionEnumeratorImpl : DirectEnumeratorImpl
    {
        /// <summary>
        /// Kept so that GetItemData can hand item data lookups back to the collection that supplied
        /// the items.
        /// </summary>
        CollectionImpl _collectionImpl;
        IEnumerator<IIdentificable> _enumerator;

        /// <summary>
        /// Конструктор <see cref="CollectionEnumeratorImpl"/>
        /// </summary>
        public CollectionEnumeratorImpl(ObjectManager objectManager,
            CollectionImpl collectionImpl)
            : base(objectManager,
            new ApiObjectIdentifier(ObjectType.CollectionEnumerator, objectManager.PropertiesModelRegistry.CommonModelRegistry.
                                    ObjectIdGenerator.GetNextObjectId((int)ObjectType.CollectionEnumerator)))
        {
            _collectionImpl = collectionImpl;

            // Each instance holds its own enumerator, so two enumerators over one collection
            // advance independently.
            _enumerator = _collectionImpl.ToList().GetEnumerator();
        }

        /// <inheritdoc />
        public override bool CanExpandBuffer()
        {
            // Always true here, unlike the scope enumerators, which report their scope's
            // FastContains flag.
            return true;
        }

        /// <inheritdoc />
        public override ApiDataCollection MoveNext()
        {
            return DoMoveNext(_enumerator);
        }

        /// <inheritdoc />
        public override void Reset()
        {
            _enumerator.Reset();
        }

        /// <inheritdoc />
        public override void DisposeEnum()
        {
            // The null-conditional call makes a second DisposeEnum harmless.
            _enumerator?.Dispose();
            _enumerator = null;
            _collectionImpl = null;
        }

        /// <inheritdoc />
        public override object GetItemData(object obj)
        {
            return _collectionImpl.GetItemData(obj);
        }
    }
}
