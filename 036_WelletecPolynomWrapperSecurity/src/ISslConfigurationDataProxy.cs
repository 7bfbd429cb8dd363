/*
 * Reads attributes at positions 0–3 and a role at position 4 from the interface found by this
 * GUID. Each access repeats the GUID parse and the factory lookup, so the result is not cached.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class ISslConfigurationDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("60ffce4c-afb9-53eb-54bb-66179d042cff"));
        }

        public static IRunTimeAttribute AttributeCertificatePath => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];

        public static IRunTimeAttribute AttributeCertificatePassphrase => (IRunTimeAttribute)RunTimeInterface().AllMembers[1];

        public static IRunTimeAttribute AttributeServerName => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];

        public static IRunTimeAttribute AttributeIgnoreRemoteCertificateChainErrors => (IRunTimeAttribute)RunTimeInterface().AllMembers[3];

        /// <summary>
        /// The cast requires position 4 to hold a role. Otherwise reading this property throws.
        /// </summary>
        public static IRunTimeRole RoleRabbitMqConfiguration => (IRunTimeRole)RunTimeInterface().AllMembers[4];
    }
}
