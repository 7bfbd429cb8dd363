/*
 * Gives typed access to seven members of the runtime interface registered under a fixed GUID: five
 * attributes at indexes 0 to 4 and two roles at 5 and 6. Each property re-resolves the interface
 * through RunTimeInterface(), casts it to IRunTimeClassifier and indexes AllMembers. The hash
 * attributes come at 3 and 4 here, in the reverse order from the concept-right proxy, so indexes
 * cannot be copied between the two classes.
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
    /// Прокси-класс для доступа к данным прав на структуру элементов.
    /// </summary>
    public static class IStructureRightDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory
                .GetRunTimeInterface(Guid.Parse("d30ec50d-e7c4-4240-901c-cec5bf054889"));
        }

        /// <summary>
        /// Index 0 holds this attribute, so read sits at 1 here but at 0 in the concept-right
        /// proxy, and every later index shifts by one.
        /// </summary>
        public static IRunTimeAttribute AttributeCreatingDeleting
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
        }

        public static IRunTimeAttribute AttributeRead
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
        }

        public static IRunTimeAttribute AttributeReadWrite
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
        }

        public static IRunTimeAttribute AttributeHash
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; }
        }

        public static IRunTimeAttribute AttributeBigHash
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; }
        }

        public static IRunTimeRole RoleSecurity
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
        }

        public static IRunTimeRole RoleSubject
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]; }
        }
    }
}
