/*
 * Only resolves the runtime interface registered under a fixed GUID; unlike the other proxies
 * here, it exposes no members by index.
 */
using System;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Прокси-класс для доступа к данным защиты элемента структуры.
    /// </summary>
    public static class IStructureItemWithSecurityDataProxy
    {
        /// <summary>
        /// Parses the GUID and queries RunTimeModelManagerFactory on every call, and the result is
        /// not cached.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("7cd3fb98-a4fa-41a5-a274-39788d095d7f"));
        }
    }
}
