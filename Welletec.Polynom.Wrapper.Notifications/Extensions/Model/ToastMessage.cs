using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary>
    /// Wrapper of a stored pop-up message.
    /// </summary>
    public class ToastMessage : ModelObject, IToastMessage
    {
        public ToastMessage(IToastMessageData data, ISubscriptionsManager subscriptionsManager, INotificationsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
        }

        public new IToastMessageData Data => (IToastMessageData)base.Data;

        public string Subject => Data.Subject;

        public string Body => Data.Body;

        public DateTime DateOfCreation => Data.DateOfCreation;

        public bool IsPinned
        {
            get => Data.IsPinned;
            set => Data.IsPinned = value;
        }

        public void DeleteNotPinned()
        {
            if (!IsPinned)
            {
                Data.PrivateDelete();
            }
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == nameof(IsPinned))
            {
                OnPropertyChanged(nameof(IsPinned));
            }
        }
    }
}
