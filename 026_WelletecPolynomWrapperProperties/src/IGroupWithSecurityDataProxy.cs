/*
 * Exposes the security role of the runtime interface found under a fixed GUID, taking it by
 * position from the classifier's member list on every access.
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
    /// Прокси-класс для доступа к данным защиты группы элементов.
    /// </summary>
    public static class IGroupWithSecurityDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("944d8405-8780-45b7-bafe-d954e774ca25"));
        }

        public static IRunTimeRole RoleSecurity
        {
            // The interface is cast to IRunTimeClassifier first because AllMembers is read from
            // the classifier, and either cast throws if the types do not match.
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
        }
    }
}
