/*
 * Soft reference that also exposes the holder owning it.
 */
namespace Welletec.Polynom.Common.ManagedRef
{
    public interface ISoftReferenceWithHolder : ISoftReference
	{
		ISoftReferenceHolder Holder { get; }

	}
}
