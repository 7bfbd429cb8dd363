/*
 * Resolves a runtime interface by GUID and returns two of its roles from member slots 2 and 3. No
 * property here reads slots 0 and 1.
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
    public static class IUserTableSettingsDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ea756aba-8a8d-2030-d508-b45682262f65"));
        }
        /// <summary>
        /// Like every property here, this fetches the interface anew, casts it to a classifier and
        /// indexes AllMembers, so repeated reads repeat the lookup.
        /// </summary>
        public static IRunTimeRole RoleStructureItem { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; } }
        public static IRunTimeRole RoleUser { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; } }
    }
}
