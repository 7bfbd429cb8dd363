/*
 * Exposes three roles of the runtime interface registered under a fixed GUID, each read from
 * AllMembers at position 0, 1 or 2 after casting the interface to IRunTimeClassifier. No
 * attributes are exposed and nothing is cached between reads.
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
    /// Прокси-класс для доступа к данным защиты структуры.
    /// </summary>
    public static class IStructureSecurityDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("8c1e26aa-2fc2-4929-a150-19172798c82d"));
        }

        public static IRunTimeRole RoleSecurityConcept
        {
            // Each read repeats the GUID parse and factory lookup, and the cast throws
            // InvalidCastException if the member at that index is not a role.
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
        }

        public static IRunTimeRole RoleStructureConceptSecurityData
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
        }

        public static IRunTimeRole RoleRights
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
        }
    }
}
