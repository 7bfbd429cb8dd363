/*
 * Creates a new EventHelper on every request; ReleaseEventHelper does nothing with the helper it
 * receives.
 */
using Welletec.Polynom.Engine.Core.Entity.Manager;

namespace Welletec.Polynom.Engine.Core.Entity.Helpers;

internal static class EventHelperFactory
{
    public static EventHelper EnsureEventHelper(CoreObjectManager manager)
    {
        return new EventHelper(manager);
    }

    public static void ReleaseEventHelper(EventHelper eventHelper)
    {
    }
}
