/*
 * Gives typed access to three roles of one runtime interface, found by GUID through the model
 * manager factory. The roles are read from consecutive member slots 0, 1 and 2.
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
    public static class IStructureItemWithTableSettingsDataProxy
    {
        /// <summary>
        /// The result must also be a classifier, because the properties below cast it to reach
        /// AllMembers. Otherwise the cast throws.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("e45940f4-60c9-4371-9020-635e11af3d2a"));
        }
        public static IRunTimeRole RoleTableSettings { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; } }
        public static IRunTimeRole RoleUser { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; } }
        /// <summary>
        /// The position must match the interface's member order. Reordering members in the model
        /// silently swaps which role each property returns.
        /// </summary>
        public static IRunTimeRole RoleUserTableSettingsData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; } }
    }
}
