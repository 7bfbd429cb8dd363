/*
 * Resolves one runtime-model interface by a fixed GUID and exposes a single role of it.
 * RoleFormulas re-runs the lookup on each read, casts the result to IRunTimeClassifier and takes
 * entry 12 of AllMembers.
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
    static public class IFormulaGroupDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("7ec6b71d-11b6-47f4-4c48-ef6c3ad9d153"));
        }
        #endregion

        #region Roles
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulas
        {
            get
            {
                // Index 12 assumes the member list holds at least thirteen entries. If it holds
                // fewer, or entry 12 is not an IRunTimeRole, this getter fails at run time rather
                // than at compile time.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[12];
            }
    }
        #endregion
    }
}
