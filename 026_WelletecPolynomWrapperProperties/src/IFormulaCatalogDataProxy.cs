using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Schemas = Welletec.Polynom.Wrapper.Common;
using NodeAccess = Welletec.Polynom.Wrapper.Node.Access;
using SchemaAccess = Welletec.Polynom.Wrapper.Schema.DomainSet.Access;
using Archives = Welletec.Polynom.Wrapper.Storage;
using Messages = Welletec.Polynom.Wrapper.Node.Value.Messages;
using Notes = Welletec.Polynom.Wrapper.Node.Value;
using Welletec.Polynom.Engine.Orm.Common;
using Welletec.Polynom.Engine.Orm.InterfaceMapping;
using Welletec.Polynom.Engine.Orm.ClassMapping;
using Welletec.Polynom.Engine.Orm.SchemaMapping;
using Welletec.Polynom.Engine.Orm.ObjectModelAccess;
using System.Runtime.InteropServices;
using NodeModel = Welletec.Polynom.Wrapper.Node.Model;
using GlobalPropertyDescriptor = Welletec.Polynom.Wrapper.Properties.PropertyDescription.GlobalPropertyDescriptor;
using WalkerCommon = Welletec.Polynom.Engine.Common.Walkers;
using System.Runtime.ConstrainedExecution;
using ArchiveAccess = Welletec.Polynom.Wrapper.Storage.Access;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Static accessor for a runtime model interface named by a fixed identifier. No attributes or
    /// roles are exposed by position here.
    /// </summary>
    static public class IFormulaCatalogDataProxy
    {
        #region TargetClassifier
        static public Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface ()
        {
            // The identifier must match the model's definition of this interface. The direct cast
            // throws if the factory returns an object of another type.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface (System.Guid.Parse ("653f1304-61bf-bcfc-1ad0-a020d0f6dc5e"));
        }
        #endregion
    }
}
