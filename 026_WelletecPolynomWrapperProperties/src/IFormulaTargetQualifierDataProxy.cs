/*
 * Resolves one runtime-model interface by a fixed GUID and exposes two roles at AllMembers
 * positions 0 and 1. Each getter repeats the factory lookup, casts the result to
 * IRunTimeClassifier, then casts the chosen entry to IRunTimeRole. Because of that cast, the entry
 * fails at run time if it is not a role.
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
    static public class IFormulaTargetQualifierDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("b654eef2-b3f1-439d-8a24-00d0186ef1a7"));
        }
        #endregion

        #region Roles
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaAppointer
        {
            get
            {
                // Both roles are read from the start of the list. Inserting a member ahead of them
                // in the model would shift them onto other entries.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[0];
            }
        }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
                // This name also appears at index 2 in IFormulaAppointerDataProxy. The two refer
                // to different interfaces' lists, so their positions need not match.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[1];
            }
    }
        #endregion
    }
}
