/*
 * Resolves a runtime-model interface by GUID and exposes one attribute and four roles, plus two
 * constant member names. Every getter re-runs RunTimeInterface, casts the result to
 * IRunTimeClassifier and takes a fixed AllMembers entry. Attributes and roles share that one list:
 * the attribute sits at 5 and the roles at 6 through 9. Positions 0 to 4 are not read by this
 * class.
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
    static public class IFormulaDataProxy
    {
        // Model member names, for rules set by member name.
        public const string AppointedFormulasRTEName = "AppointedFormulas";
        /// <summary>
        /// These strings match the names of the RoleAppointedFormulas and RoleInOwnerFormulas
        /// getters. Nothing in this class checks them against the entries at positions 8 and 9.
        /// </summary>
        public const string InOwnerFormulasRTEName = "InOwnerFormulas";

        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            // If the factory returns null, the cast yields null. Every getter below then throws
            // NullReferenceException when it reads AllMembers.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("e7a049b3-e29f-b46b-389c-aa2c93bf1dab"));
        }
        #endregion

        #region Attributes
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBody
        {
            get
            {
                // Index 5 is cast to IRunTimeAttribute, not to a role. Moving an attribute in the
                // model's member order shifts which entry every later position refers to.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[5];
            }
    }
        #endregion

        #region Roles
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleParameters
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[6];
            }
    }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerNode
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[7];
            }
    }
        /// <summary>
        /// This getter and RoleInOwnerFormulas at 9 are the roles that the two name constants refer
        /// to.
        /// </summary>
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedFormulas
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[8];
            }
    }
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInOwnerFormulas
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[9];
            }
    }
        #endregion
    }
}
