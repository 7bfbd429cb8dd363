/*
 * Owner called through RemoveSoftReference; ObjectCache drops the key only if the entry still
 * matches.
 */
namespace Welletec.Polynom.Common.ManagedRef
{
    public interface ISoftReferenceHolder
    {
        void RemoveSoftReference(ISoftReference softReference);
    }
}
