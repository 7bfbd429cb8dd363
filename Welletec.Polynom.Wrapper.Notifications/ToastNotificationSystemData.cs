using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary>
    /// Data class of the toast notification system: role NotificationSystem 0.
    /// </summary>
    public class ToastNotificationSystemData : CoreObject, IToastNotificationSystemData
    {
        protected ToastNotificationSystemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
        { }

        public static IRunTimeClass RunTimeClass() => (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ToastNotificationSystemData));

        public static IRunTimeRole RoleNotificationSystem => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

        public INotificationSystemData NotificationSystem { get => (INotificationSystemData)GetMemberValue(RoleNotificationSystem); set => SetMemberValue(RoleNotificationSystem, value); }
    }
}
