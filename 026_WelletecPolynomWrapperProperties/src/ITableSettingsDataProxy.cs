/*
 * Exposes two roles of a runtime interface found by GUID, reading member slots 0 and 1 in order.
 * Each property re-resolves the interface before indexing its member list.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using System;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

using Welletec.Polynom.Engine;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ITableSettingsDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("f20ef97b-2a14-57a1-f17c-9415359afccf"));
        }
        /// <summary>
        /// The cast to IRunTimeRole throws if slot 0 holds an attribute or another non-role member.
        /// </summary>
        public static IRunTimeRole RolePropertyQualifier { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; } }
        public static IRunTimeRole RoleTableColumnDefinitionData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; } }
    }
}
