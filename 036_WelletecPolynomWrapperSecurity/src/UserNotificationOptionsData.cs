/*
 * Wraps a per-user notification options record as a typed object on top of the runtime model. The
 * static accessors look up this class's runtime description and pick its role and attribute by
 * position. The instance properties then read and write values through those members, storing the
 * notification types as an int.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Notifications;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Параметры сервиса уведомлений по пользователю
    /// </summary>
    public class UserNotificationOptionsData : CoreObject, IUserNotificationOptionsData
    {
        /// <internalinfo/> 
        protected UserNotificationOptionsData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, ObjectState state = ObjectState.Unknown) : base(objectManager, cls, identifier, storageType, state)
        {
        }
#pragma warning disable 1591
        public void Delete()
        {
            PrivateDelete();
        }

        public static IRunTimeClass RunTimeClass()
        {
            // Looks up the runtime classifier registered for this type again on every call,
            // because the member accessors below call it each time rather than caching it.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserNotificationOptionsData));
        }

        /// <summary>
        /// The member is chosen by position, so index 0 of AllMembers must stay the user-options
        /// role, or this cast fails or returns the wrong member.
        /// </summary>
        public static IRunTimeRole RoleUserOptions { get => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }

        /// <summary>
        /// Index 1 must stay the notification-types attribute for the same reason.
        /// </summary>
        public static IRunTimeAttribute AttributeNotificationTypes { get => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }

        /// <summary>
        /// The setter writes the enum as a plain int, and the getter unboxes the stored value
        /// straight back into NotificationTypes.
        /// </summary>
        public NotificationTypes NotificationTypes { get => (NotificationTypes)GetMemberValue(UserNotificationOptionsData.AttributeNotificationTypes); set { SetMemberValue(UserNotificationOptionsData.AttributeNotificationTypes, (int)value); } }

        public IUserOptionsData UserOptions { get => (IUserOptionsData)GetMemberValue(UserNotificationOptionsData.RoleUserOptions); set { SetMemberValue(UserNotificationOptionsData.RoleUserOptions, value); } }


    }
}
