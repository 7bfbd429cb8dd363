/*
 * Empty class with no members; it holds no data or behaviour.
 */
namespace Welletec.GARVANEX.Updater._4._8.Actors
{
    public class AgentNotInstall
    {

    }
}
