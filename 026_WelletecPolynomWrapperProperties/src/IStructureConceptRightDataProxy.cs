/*
 * Maps the runtime interface found under a fixed GUID to six typed accessors, four attributes and
 * two roles, each taken from AllMembers by a fixed index from 0 to 5. Every accessor calls
 * RunTimeInterface() anew, parsing the GUID and querying the factory each time. The indexes rely
 * on the classifier listing the attributes before the roles in exactly this order.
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
    /// Прокси-класс для доступа к данным прав на понятие структуры.
    /// </summary>
    public static class IStructureConceptRightDataProxy
    {
        /// <summary>
        /// Returns whatever the factory yields for this GUID, and the properties below cast it to
        /// IRunTimeClassifier.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("701914d8-d7a4-464c-8eeb-9063871f31ec"));
        }

        public static IRunTimeAttribute AttributeRead
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
        }

        public static IRunTimeAttribute AttributeReadWrite
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
        }

        public static IRunTimeAttribute AttributeBigHash
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
        }

        public static IRunTimeAttribute AttributeHash
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; }
        }

        public static IRunTimeRole RoleSecurity
        {
            // Index 4 is the first role, so the IRunTimeRole cast throws InvalidCastException if
            // an attribute sits there.
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; }
        }

        public static IRunTimeRole RoleSubject
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
        }
    }
}
