using System.ComponentModel;
using Welletec.Polynom.Api.Enums;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// An object of the application server whose attributes are loaded on demand.
    /// </summary>
    public interface IApiObject : IApiEntity, INotifyPropertyChanged
    {
        ObjectState State { get; }

        ObjectStorageType StorageType { get; }

        bool WriteAccess { get; }

        event EventHandler Deleted;

        string GetProtectionMessage();
    }
}
