/*
 * Two operation codes: Add is 0 and Remove is 1.
 */
namespace Welletec.Polynom.Common.ManagedRef
{
    public enum PluribusOperation
    {
        Add = 0,
        Remove = 1
    }
}
