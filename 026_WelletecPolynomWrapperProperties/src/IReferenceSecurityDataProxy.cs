/*
 * Resolves a runtime interface by a fixed GUID and exposes two roles from it, each picked by its
 * position in AllMembers. Every property read calls RunTimeInterface() again, so nothing is
 * cached.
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
    public static class IReferenceSecurityDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("5d05f239-4cce-d346-edef-1c8afd292e35"));
        }

        public static IRunTimeRole RoleRights
        {
            // Position 0, so the member order of the runtime classifier must match these indexes.
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
        }

        public static IRunTimeRole RoleStandardReference
        {
            // Position 1, which needs the classifier to list at least two members.
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
        }
    }
}
