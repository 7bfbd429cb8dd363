/*
 * Resolves a runtime-model interface by a fixed GUID and exposes one attribute and three roles. In
 * its AllMembers list, attributes and roles are interleaved: roles sit at 0, 1 and 3 and the
 * attribute at 2. Every getter re-runs RunTimeInterface, casts to IRunTimeClassifier and casts the
 * chosen entry to the matching member type, so no state is shared between calls.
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
    static public class IOwnerFormulaDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("0cb91f42-d1b8-738c-78d2-c70b75ab2ebc"));
        }
        #endregion

        #region Attributes
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeUsePropValue
        {
            get
            {
                // Index 2 lies between the roles. Reading it as IRunTimeRole, or reading 1 or 3 as
                // an attribute, would throw InvalidCastException.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[2];
            }
    }
        #endregion

        #region Roles
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaOwner
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[0];
            }
        }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectFormulaSource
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
                // The role index jumps from 1 to 3 because position 2 holds AttributeUsePropValue.
                // A getter added for a new member must use that member's actual position, not the
                // next free number.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[3];
            }
        }
        #endregion
    }
}
