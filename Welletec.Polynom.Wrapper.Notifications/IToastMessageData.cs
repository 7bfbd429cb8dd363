using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary>
    /// Stored pop-up message of one owner (a user), raised by one publisher (e.g. a ticket).
    /// </summary>
    public interface IToastMessageData : ICoreObject
    {
        string Subject { get; set; }
        string Body { get; set; }
        DateTime DateOfCreation { get; set; }
        bool IsPinned { get; set; }
        IToastOwnerData Owner { get; set; }
        IToastMessagesPublisherData Publisher { get; set; }
    }

    /// <summary>
    /// Data of an object that owns pop-up messages.
    /// </summary>
    public interface IToastOwnerData : ICoreObject
    {
        ICoreObjectWrapperCollection<IToastMessageData> ToastMessages { get; }
    }

    /// <summary>
    /// Data of an object that raises pop-up messages.
    /// </summary>
    public interface IToastMessagesPublisherData : ICoreObject
    {
        ICoreObjectWrapperCollection<IToastMessageData> ToastMessages { get; }
    }
}
