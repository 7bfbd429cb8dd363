/*
 * Looks up a runtime interface by a fixed GUID and exposes one of its roles by position in
 * AllMembers, repeating the lookup on every read.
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
    /// Прокси-класс для доступа к данным защиты справочника.
    /// </summary>
    public static class ICatalogWithSecurityDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("7c6558a3-a7a6-4bfd-9c7d-7f56730184e1"));
        }

        public static IRunTimeRole RoleSecurity
        {
            // Index 1 must hold a role, or the cast to IRunTimeRole throws InvalidCastException.
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
        }
    }
}
