/*
 * Contract that sets a data link path, resolves object names and locations, and disconnects.
 */
namespace Welletec.Polynom.Api.Clients
{
    public interface IPartLibInv
    {
        void UpdateDataLink(string path);
        string GetObjectName(string location, out string newLocation);
        string SplitTkrLocation(string location);
        void Disconnect();
    }
}
