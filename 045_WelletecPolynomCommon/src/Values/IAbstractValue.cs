/*
 * Root of the value interfaces here: every value can be turned into a byte array.
 */
namespace Welletec.Polynom.Common.Values
{
    public interface IAbstractValue
    {
        byte[] ToBytes();

    }
}
