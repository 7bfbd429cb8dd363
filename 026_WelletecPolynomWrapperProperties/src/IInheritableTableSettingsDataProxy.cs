/*
 * Looks up one runtime interface by a fixed GUID and exposes two of its members, chosen by
 * position in the classifier's member list, as typed attribute and role handles. Each property
 * repeats the lookup.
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
    public static class IInheritableTableSettingsDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("83e3dfda-ab62-98d6-6f73-7c4733933637"));
        }
        /// <summary>
        /// Slots 2 and 3 are used here, so the member list must keep that order, and the cast
        /// throws if the slot holds a different member kind.
        /// </summary>
        public static IRunTimeAttribute AttributeInherit { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; } }
        public static IRunTimeRole RoleStructureItem { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; } }
    }
}
