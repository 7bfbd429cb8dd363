/*
 * Binds an object space to a scanner for progress control. It builds CoreObjectSchemaInfo once
 * from the object space's schema, while the driver and model manager are read through the object
 * space on each access.
 */
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema {
    public class RepairCoreObjectSchema : RepairProgressController {
        public CoreObjectSchemaInfo SchemaInfo { get; }
        public RepairCoreObjectSchema(IObjectSpace objectSpace, IScanner scanner) : base(scanner) {
            this.SchemaInfo = new CoreObjectSchemaInfo(objectSpace.Schema);
            this.ObjectSpace = objectSpace;
        }
        public IObjectSpace ObjectSpace { get; }
        public IDriver Driver {
            get { return this.ObjectSpace.Driver; }
        }
        public IRunTimeModelManager ModelManager {
            get { return this.ObjectSpace.CoreObjectManager.ModelManager; }
        }
    }
}
