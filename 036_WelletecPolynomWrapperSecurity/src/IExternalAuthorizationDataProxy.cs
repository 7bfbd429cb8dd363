/*
 * Gives typed access to another runtime-model interface's members, fetched by its GUID on every
 * property read. Positions 0–3 are cast to attributes and position 4 to a role.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IExternalAuthorizationDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("67530ebc-9600-01ae-b6a5-78a76f802595"));
        }

        public static IRunTimeAttribute AttributeUsage => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];

        public static IRunTimeAttribute AttributeSyncProcessState => (IRunTimeAttribute)RunTimeInterface().AllMembers[1];

        public static IRunTimeAttribute AttributeLastTimestamp => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];

        public static IRunTimeAttribute AttributeUrl => (IRunTimeAttribute)RunTimeInterface().AllMembers[3];

        /// <summary>
        /// An explicit cast, not `as`, is used here. A member at this index that is not a role
        /// throws instead of returning null.
        /// </summary>
        public static IRunTimeRole RoleBrokerConfiguration => (IRunTimeRole)RunTimeInterface().AllMembers[4];
    }
}
