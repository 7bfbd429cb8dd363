/*
 * Three implicitly numbered values, so System is 0, Command 1 and CheckOut 2.
 */
namespace Welletec.GARVANEX.Console.Data
{
    public enum HostValidateGroup
    {
        System,
        Command,
        CheckOut
    }
}
