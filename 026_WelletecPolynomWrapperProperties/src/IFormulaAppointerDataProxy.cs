/*
 * Gives typed access to two roles of another runtime-model interface, found by its own GUID. Each
 * getter calls RunTimeInterface, casts the result to IRunTimeClassifier and reads a fixed
 * AllMembers position as an IRunTimeRole. No result is kept between calls.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Schemas = Welletec.Polynom.Wrapper.Common;
using Archives = Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Orm.Common;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    static public class IFormulaAppointerDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("b20a2d83-787e-4928-8e69-8942e888726a"));
        }
        #endregion

        #region Roles
        /// <summary>
        /// This class never reads index 0, so the roles it offers start at position 1. The getter
        /// shares its name and index with the one in IAppointedFormulaDataProxy, but it indexes a
        /// different interface's member list.
        /// </summary>
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaTargetQualifier
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[1];
            }
        }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
                // Position 2 is cast to a role; if that entry is an attribute in the model, the
                // cast throws InvalidCastException.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[2];
            }
    }
        #endregion
    }
}
