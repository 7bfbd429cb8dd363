/*
 * Looks up one runtime-model interface by a fixed GUID and returns it cast to IRunTimeInterface.
 * The class declares no attribute or role getters, so callers get only the classifier itself.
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
    static public class IFormulaCatalogDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            // Each call parses the literal and asks the factory again. A null result from the
            // factory comes back as null.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("653f1304-61bf-bcfc-1ad0-a020d0f6dc5e"));
        }
        #endregion
    }
}
