/*
 * Exposes the notification settings object, which holds the enabled notification types and links
 * to the mail and toast settings. As in the other proxies, the static proxy finds the interface by
 * identifier and the class finds its runtime class by type. Each gives member handles by position
 * in AllMembers, and the class's properties route every read and write through those handles.
 */
using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Notifications
{
    public static class INotificationSystemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // A new lookup runs on each call, and the static handles below depend on it for every
            // access.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("271074f3-22b4-a4e4-9e7e-7558062ee343"));
        }
        /// <summary>
        /// Members are read by position, so the order in AllMembers must stay: index 0 is the
        /// notification types attribute, 1 the mail role, 2 the toast role.
        /// </summary>
        public static IRunTimeAttribute AttributeNotificationTypes => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
        public static IRunTimeRole RoleMailNotificationSystem => (IRunTimeRole)RunTimeInterface().AllMembers[1];
        public static IRunTimeRole RoleToastNotificationSystem => (IRunTimeRole)RunTimeInterface().AllMembers[2];
    }

    [IsSingleton]
    public class NotificationSystemData : CoreObject, INotificationSystemData
    {
        /// <summary>
        /// Protected constructor for COM to change implementation for current interface
        /// </summary>
        protected NotificationSystemData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        public static IRunTimeClass RunTimeClass()
        {
            // Indices 0 to 2 here must line up with the interface proxy's, since both describe the
            // same members.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(NotificationSystemData));
        }
        public static IRunTimeAttribute AttributeNotificationTypes => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
        public static IRunTimeRole RoleMailNotificationSystem => (IRunTimeRole)RunTimeClass().AllMembers[1];
        public static IRunTimeRole RoleToastNotificationSystem => (IRunTimeRole)RunTimeClass().AllMembers[2];
        public NotificationTypes NotificationTypes
        {
            // Stored as int and converted through uint to the NotificationTypes enum. Writing
            // reverses the chain, so the value survives a round trip unchanged.
            get { return (NotificationTypes)(uint)(int)GetMemberValue(AttributeNotificationTypes); }
            set { SetMemberValue(AttributeNotificationTypes, (int)(uint)value); }
        }
        public IMailNotificationSystemData MailNotificationSystem
        {
            // Role at index 1; the getter casts the stored reference to the mail settings
            // interface, so a wrong member order would surface here as an InvalidCastException.
            get { return (IMailNotificationSystemData)GetMemberValue(RoleMailNotificationSystem); }
            set { SetMemberValue(RoleMailNotificationSystem, value); }
        }
        public IToastNotificationSystemData ToastNotificationSystem
        {
            // Same pattern as the mail role, but at index 2 for the toast settings.
            get { return (IToastNotificationSystemData)GetMemberValue(RoleToastNotificationSystem); }
            set { SetMemberValue(RoleToastNotificationSystem, value); }
        }
    }
}
#pragma warning restore 1591
