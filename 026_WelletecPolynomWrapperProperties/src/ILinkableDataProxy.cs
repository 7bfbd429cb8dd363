/*
 * Uses the same lookup pattern for another runtime interface, exposing one role taken from
 * AllMembers at index 1.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkableDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("aa905544-52e7-4c23-b490-80b475c2b782"));
        }

        public static IRunTimeRole RoleLinks
        {
            get
            {
                // The interface is cast to IRunTimeClassifier to reach AllMembers.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
            }
        }
    }

}
