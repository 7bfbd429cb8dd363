/*
 * Immutable pair of the previous and current object at a single-object association end; Empty
 * holds null for both, the same as default.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal readonly struct OneEndItemData
    {
        public OneEndItemData(ICoreObject oldValue, ICoreObject newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public static OneEndItemData Empty => new OneEndItemData(null, null);

        public ICoreObject OldValue { get; }

        public ICoreObject NewValue { get; }
    }
}
