/*
 * Mutable pair of an attribute's previous and current value; because it is a struct, changing a
 * retrieved copy leaves stored entries unchanged.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal struct PrimitiveEndItemData
    {
        public object OldValue;
        public object NewValue;

        public PrimitiveEndItemData(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public static PrimitiveEndItemData Empty => new PrimitiveEndItemData(null, null);
    }
}
