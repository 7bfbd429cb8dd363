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
    /// Data class of the ToastMessage entity: members Subject 0, Body 1, DateOfCreation 2,
    /// IsPinned 3, roles Owner 4 and Publisher 5, in the order the model declares them.
    /// </summary>
    public class ToastMessageData : CoreObject, IToastMessageData
    {
        protected ToastMessageData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
        { }

        public static IRunTimeClass RunTimeClass() => (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ToastMessageData));

        public static IRunTimeAttribute AttributeSubject => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
        public static IRunTimeAttribute AttributeBody => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
        public static IRunTimeAttribute AttributeDateOfCreation => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
        public static IRunTimeAttribute AttributeIsPinned => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
        public static IRunTimeRole RoleOwner => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
        public static IRunTimeRole RolePublisher => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];

        public string Subject { get => (string)GetMemberValue(AttributeSubject); set => SetMemberValue(AttributeSubject, value); }
        public string Body { get => (string)GetMemberValue(AttributeBody); set => SetMemberValue(AttributeBody, value); }
        public DateTime DateOfCreation { get => (DateTime)GetMemberValue(AttributeDateOfCreation); set => SetMemberValue(AttributeDateOfCreation, value); }
        public bool IsPinned { get => (bool)GetMemberValue(AttributeIsPinned); set => SetMemberValue(AttributeIsPinned, value); }
        public IToastOwnerData Owner { get => (IToastOwnerData)GetMemberValue(RoleOwner); set => SetMemberValue(RoleOwner, value); }
        public IToastMessagesPublisherData Publisher { get => (IToastMessagesPublisherData)GetMemberValue(RolePublisher); set => SetMemberValue(RolePublisher, value); }
    }
}
