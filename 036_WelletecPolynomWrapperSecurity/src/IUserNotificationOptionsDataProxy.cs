namespace Welletec.Polynom.Wrapper.Security
{
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using System;

    /// <summary>
    /// Represents a proxy to a runtime interface $ISP_UserNotificationOptions.
    /// </summary>
    public static class IUserNotificationOptionsDataProxy
    {
        /// <summary>
        /// Provides access to a runtime interface $ISP_UserNotificationOptions.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            // Unlike the options proxy, the only mapped member sits at position 1 of AllMembers,
            // not 0; position 0 holds a member this class does not expose, so
            // AttributeNotificationTypes depends on that member keeping its place ahead of it and
            // on position 1 holding an attribute rather than a role.
            return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("f4cf682b-6d1d-2c09-493d-77b9143e3f92"));
        }

        /// <summary>
        /// Gets attribute $Attribute_NotificationTypes, IUserNotificationOptions.NotificationTypes.
        /// </summary>
        public static IRunTimeAttribute AttributeNotificationTypes { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[1]; } }
    }
}
