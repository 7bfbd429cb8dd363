/*
 * Three-way setting stored as uint: Yes 0, No 1, AskUser 2.
 */
namespace Welletec.Polynom.Wrapper.Storage
{
    public enum CanDoEnum : uint
    {
        Yes = 0,
        No = 1,
        AskUser = 2
    }
}
