/*
 * Looks up a runtime interface by a fixed GUID and exposes four of its members by position in
 * AllMembers, as two attributes and two roles. Each property getter repeats the lookup and nothing
 * is cached. Indexes 12 to 15 must match the member order the runtime model reports, or the
 * explicit cast fails or yields another member.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // The GUID is parsed from a constant string on every call, and every property getter
            // below routes through here.
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("b57d4a46-0dba-7ffe-c0ce-d94207ab3260"));
        }

        public static IRunTimeAttribute AttributeUseForFiltering
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[12];
            }
        }

        public static IRunTimeAttribute AttributeCompatibilityDirection
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[13];
            }
        }

        public static IRunTimeRole RoleComparingConditionDefinitions
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[14];
            }
        }

        public static IRunTimeRole RoleLinkDefinitionEnds
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[15];
            }
        }
    }

}
