/*
 * A value holding raw bytes together with a Size count.
 */
namespace Welletec.Polynom.Common.Values.Raw
{
    public interface IRawValue : IAbstractValue
    {
        byte[] Value { get; }

        int Size { get; }

    }
}
