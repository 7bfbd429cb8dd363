/*
 * Gives code typed access to roles of four runtime interfaces. Each static class looks up its
 * interface from the runtime model manager by a fixed GUID on every call, with nothing cached.
 * Each role property casts that interface to IRunTimeClassifier and returns the entry of
 * AllMembers at a fixed position.
 */
using System;

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ISetPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // The GUID literal is parsed on every call, and Guid.Parse throws FormatException if
            // the string is malformed.
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("e9b75841-c8af-3c12-78f3-f0bbe88fd949"));
        }

        public static IRunTimeRole RoleItems
        {
            get
            {
                // Position 19 depends on the order of AllMembers, so if the model reorders its
                // members this returns another member. If that member is not an IRunTimeRole, the
                // cast throws InvalidCastException.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[19];
            }
        }
    }

    public static class ISetPropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("37a07324-684e-d950-e296-bc70865387e1"));
        }

        public static IRunTimeRole RoleInnerItems
        {
            get
            {
                // Positions 4 and 5 are used for the two roles of this interface.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }

        public static IRunTimeRole RoleSetPropertyValueItemData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5];
            }
        }
    }

    public static class ISetPropertyValueItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("71beb443-5331-0e7c-f05f-77429febb511"));
        }

        public static IRunTimeRole RoleSetPropertyValues
        {
            get
            {
                // This interface's roles come from the first two positions, 0 and 1.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
            }
        }

        public static IRunTimeRole RoleInnerItems
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
            }
        }
    }

    public static class ISetPropertyDefinitionItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("43131c35-9aaa-2782-59a3-8fb41b6becf2"));
        }

        public static IRunTimeRole RoleSetPropertyValues
        {
            get
            {
                // Positions 2 to 4 are used here, so positions 0 and 1 of this interface are not
                // exposed by this proxy.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
            }
        }

        public static IRunTimeRole RoleSetPropertyValueItemData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
            }
        }

        public static IRunTimeRole RolePropertyDefinition
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
    }
}
