/*
 * Gives typed access to mail notification settings stored as runtime-model members. The static
 * proxy resolves the interface by a fixed identifier, and the class resolves its runtime class by
 * CLR type; both expose the same members by position. Each instance property reads or writes
 * through GetMemberValue and SetMemberValue with one of those member handles, converting enums to
 * and from int. Every handle access repeats the runtime lookup, since nothing is cached here.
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
    /// <summary>
    /// Static accessors for the interface's members. Indices 0 to 8 are attributes and 9 is the
    /// role, so reordering the model's members would shift every handle.
    /// </summary>
    public static class IMailNotificationSystemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // Looks the interface up by a constant identifier on each call, and every handle below
            // goes through this lookup.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("19064494-1d7d-e371-cdb5-bef1f279c98a"));
        }
        public static IRunTimeAttribute AttributeHost => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
        public static IRunTimeAttribute AttributePort => (IRunTimeAttribute)RunTimeInterface().AllMembers[1];
        public static IRunTimeAttribute AttributeAuthenticationMechanism => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];
        public static IRunTimeAttribute AttributeLogin => (IRunTimeAttribute)RunTimeInterface().AllMembers[3];
        public static IRunTimeAttribute AttributePassword => (IRunTimeAttribute)RunTimeInterface().AllMembers[4];
        public static IRunTimeAttribute AttributeSecureSocketOptions => (IRunTimeAttribute)RunTimeInterface().AllMembers[5];
        public static IRunTimeAttribute AttributeFrom => (IRunTimeAttribute)RunTimeInterface().AllMembers[6];
        public static IRunTimeAttribute AttributeSslProtocols => (IRunTimeAttribute)RunTimeInterface().AllMembers[7];
        public static IRunTimeAttribute AttributeBodyEncoding => (IRunTimeAttribute)RunTimeInterface().AllMembers[8];
        /// <summary>
        /// Cast to IRunTimeRole rather than IRunTimeAttribute, so the member at index 9 must be a
        /// role or the cast throws.
        /// </summary>
        public static IRunTimeRole RoleNotificationSystem => (IRunTimeRole)RunTimeInterface().AllMembers[9];
    }

    public class MailNotificationSystemData : CoreObject, IMailNotificationSystemData
    {
        /// <summary>
        /// Protected constructor for COM to change implementation for current interface
        /// </summary>
        protected MailNotificationSystemData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        /// <summary>
        /// Removes this object through the base class's PrivateDelete. This method does nothing
        /// itself about the NotificationSystem link.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }
        public static IRunTimeClass RunTimeClass()
        {
            // Resolves by typeof(MailNotificationSystemData), so a subclass created through the
            // protected constructor still reads this type's runtime class members.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MailNotificationSystemData));
        }
        /// <summary>
        /// Uses the same positions as the interface proxy above, taken from the class's member list
        /// instead.
        /// </summary>
        public static IRunTimeAttribute AttributeHost => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
        public static IRunTimeAttribute AttributePort => (IRunTimeAttribute)RunTimeClass().AllMembers[1];
        public static IRunTimeAttribute AttributeAuthenticationMechanism => (IRunTimeAttribute)RunTimeClass().AllMembers[2];
        public static IRunTimeAttribute AttributeLogin => (IRunTimeAttribute)RunTimeClass().AllMembers[3];
        public static IRunTimeAttribute AttributePassword => (IRunTimeAttribute)RunTimeClass().AllMembers[4];
        public static IRunTimeAttribute AttributeSecureSocketOptions => (IRunTimeAttribute)RunTimeClass().AllMembers[5];
        public static IRunTimeAttribute AttributeFrom => (IRunTimeAttribute)RunTimeClass().AllMembers[6];
        public static IRunTimeAttribute AttributeSslProtocols => (IRunTimeAttribute)RunTimeClass().AllMembers[7];
        public static IRunTimeAttribute AttributeBodyEncoding => (IRunTimeAttribute)RunTimeClass().AllMembers[8];
        public static IRunTimeRole RoleNotificationSystem => (IRunTimeRole)RunTimeClass().AllMembers[9];
        public MailAuthenticationMechanism AuthenticationMechanism
        {
            // The stored value is unboxed as int and then reinterpreted through uint into the
            // enum. The setter applies the reverse chain, so a value of 2 is stored as int 2 and
            // read back as the enum member with value 2.
            get { return (MailAuthenticationMechanism)(uint)(int)GetMemberValue(AttributeAuthenticationMechanism); }
            set { SetMemberValue(AttributeAuthenticationMechanism, (int)(uint)value); }
        }
        public MailBodyEncoding BodyEncoding
        {
            get { return (MailBodyEncoding)(uint)(int)GetMemberValue(AttributeBodyEncoding); }
            set { SetMemberValue(AttributeBodyEncoding, (int)(uint)value); }
        }
        public string From
        {
            get { return (string)GetMemberValue(AttributeFrom); }
            set { SetMemberValue(AttributeFrom, value); }
        }
        public string Host
        {
            get { return (string)GetMemberValue(AttributeHost); }
            set { SetMemberValue(AttributeHost, value); }
        }
        public string Login
        {
            get { return (string)GetMemberValue(AttributeLogin); }
            set { SetMemberValue(AttributeLogin, value); }
        }
        public string Password
        {
            get { return (string)GetMemberValue(AttributePassword); }
            set { SetMemberValue(AttributePassword, value); }
        }
        /// <summary>
        /// If GetMemberValue returns null or a non-int, the unbox throws rather than yielding 0.
        /// </summary>
        public int Port
        {
            get { return (int)GetMemberValue(AttributePort); }
            set { SetMemberValue(AttributePort, value); }
        }
        public MailSecureSocketOptions SecureSocketOptions
        {
            get { return (MailSecureSocketOptions)(uint)(int)GetMemberValue(AttributeSecureSocketOptions); }
            set { SetMemberValue(AttributeSecureSocketOptions, (int)(uint)value); }
        }
        /// <summary>
        /// Kept as a plain int with no enum conversion, unlike the other numeric-coded settings.
        /// </summary>
        public int SslProtocols
        {
            get { return (int)GetMemberValue(AttributeSslProtocols); }
            set { SetMemberValue(AttributeSslProtocols, value); }
        }
        public INotificationSystemData NotificationSystem
        {
            // Reads the role at index 9 and casts it to INotificationSystemData; a null value
            // passes the reference cast as null.
            get { return (INotificationSystemData)GetMemberValue(RoleNotificationSystem); }
            set { SetMemberValue(RoleNotificationSystem, value); }
        }
    }
}
#pragma warning restore 1591
