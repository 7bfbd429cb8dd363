/*
 * Resolves a runtime interface by GUID and maps four of its members to one attribute handle and
 * three role handles. The slots are read out of declaration order, so each property's index, not
 * its place in the class, decides what it returns.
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
    public static class ITableColumnDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("33f1fa9d-bd61-63b8-7063-03cca6dad73b"));
        }
        /// <summary>
        /// Slot 3 is cast to an attribute while its neighbours 2 and 4 are cast to roles. The
        /// member kinds are therefore interleaved in AllMembers.
        /// </summary>
        public static IRunTimeAttribute AttributeWidth { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; } }
        /// <summary>
        /// Slot 1 is read while slot 0 is never taken by any property of this class.
        /// </summary>
        public static IRunTimeRole RoleStructureItemTableSettings { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; } }
        public static IRunTimeRole RolePropertyQualifier { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; } }
        public static IRunTimeRole RoleInnerMeasureUnit { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; } }
    }
}
