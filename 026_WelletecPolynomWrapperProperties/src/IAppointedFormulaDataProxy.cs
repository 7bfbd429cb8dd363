/*
 * Resolves one runtime-model interface by a fixed GUID and hands out three of its roles by
 * position. RunTimeInterface is the only lookup path. Each role getter calls it again, views the
 * result as an IRunTimeClassifier and takes a hard-coded entry of AllMembers. Nothing is cached in
 * this class, so every property read repeats the GUID parse and the factory lookup.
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
    static public class IAppointedFormulaDataProxy
    {
        #region TargetClassifier
        /// <summary>
        /// The GUID literal is parsed on every call. If the factory returns an object that is not
        /// an IRunTimeInterface, the cast throws InvalidCastException. A null result passes through
        /// unchanged as null.
        /// </summary>
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("8239c164-d52a-2c66-f5f5-976a3f464fd4"));
        }
        #endregion

        #region Roles
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaAppointer
        {
            get
            {
                // Positions 0, 1 and 2 index one list that holds all members of the interface. If
                // the model's member order differs, a getter either returns a different role or
                // throws InvalidCastException when the entry is not an IRunTimeRole.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[0];
            }
    }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaTargetQualifier
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[1];
            }
        }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormula
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[2];
            }
        }
        #endregion
    }
}
