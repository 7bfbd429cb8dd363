/*
 * Maps positions 6–8 of this interface's AllMembers to two attributes and one role. Positions 0–5
 * are not exposed here.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IRabbitMqConfigurationDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("37a42505-18e2-2f1d-0278-1170f62d4f34"));
        }

        /// <summary>
        /// AllMembers must hold at least nine entries, or this lookup throws.
        /// </summary>
        public static IRunTimeAttribute AttributeVirtualHost => (IRunTimeAttribute)RunTimeInterface().AllMembers[6];

        public static IRunTimeAttribute AttributeUseSsl => (IRunTimeAttribute)RunTimeInterface().AllMembers[7];

        public static IRunTimeRole RoleSslConfiguration => (IRunTimeRole)RunTimeInterface().AllMembers[8];
    }
}
