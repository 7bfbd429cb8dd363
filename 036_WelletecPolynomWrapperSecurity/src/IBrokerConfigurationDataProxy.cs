/*
 * Exposes typed handles to the members of one runtime-model interface, fetched by a fixed GUID
 * from RunTimeModelManagerFactory. Each property calls RunTimeInterface() again and picks a member
 * by its position in AllMembers: positions 0–4 are attributes and 5 is a role.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IBrokerConfigurationDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("95211669-d319-b55a-10ae-2cd6c3c5dbcb"));
        }

        /// <summary>
        /// Only position binds each property to a member. If the model's member order changes, a
        /// cast can throw InvalidCastException or return a different attribute.
        /// </summary>
        public static IRunTimeAttribute AttributeHost => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];

        public static IRunTimeAttribute AttributePort => (IRunTimeAttribute)RunTimeInterface().AllMembers[1];

        public static IRunTimeAttribute AttributeLogin => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];

        public static IRunTimeAttribute AttributePassword => (IRunTimeAttribute)RunTimeInterface().AllMembers[3];

        public static IRunTimeAttribute AttributeQueueName => (IRunTimeAttribute)RunTimeInterface().AllMembers[4];

        public static IRunTimeRole RoleExternalAuthorization => (IRunTimeRole)RunTimeInterface().AllMembers[5];
    }
}
