/*
 * Resolves a runtime-model interface by its GUID and exposes one attribute and one role, both
 * taken by fixed position from AllMembers. Each getter calls RunTimeInterface again and casts its
 * result to IRunTimeClassifier, so no lookup result is kept between reads.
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
    static public class IFormulaParameterDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("81f5e724-be4a-f76b-1251-c19ac8ceaf45"));
        }
        #endregion

        #region Attributes
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBody
        {
            get
            {
                // IFormulaDataProxy has a getter with the same name, but there the entry sits at
                // index 5. Positions are fixed per interface, not per member name.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[2];
            }
    }
        #endregion

        #region Roles
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormula
        {
            get
            {
                // Position 3 directly follows the attribute at 2 in the same member list, which is
                // why the role index here is not 0.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface ()).AllMembers[3];
            }
    }
        #endregion
    }
}
