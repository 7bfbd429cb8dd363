using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> Данные системы всплывающих оповещений</summary>
    public interface IToastNotificationSystemData : ICoreObject
    {
        /// <summary> общая система оповещения</summary>
        INotificationSystemData NotificationSystem { get; set; }
    }
}
