/*
 * Exposes a read-only hash of a type chosen by the implementer.
 */
namespace Welletec.GARVANEX.Common.HashHash
{
    public interface IHashValue<THash>
    {
        THash Hash { get; }
    }
}
