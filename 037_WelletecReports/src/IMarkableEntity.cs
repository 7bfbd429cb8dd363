/*
 * An entity that exposes its collection of markers.
 */
namespace Welletec.Reports
{
    public interface IMarkableEntity
    {
        MarkerCollection Markers { get; }
    }
}
