/*
 * Holds one association end with the Cid and Oid read from a row for it. Identifier combines those
 * two into an object identifier on each read, and the name properties read through to the end and
 * its classifier.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema {
    public class OneAssociationEndData {
        public OneAssociationEndData(IRunTimeAssociationEnd end) {
            this.AssociationEnd = end;
        }
        public IRunTimeAssociationEnd AssociationEnd { get; }
        public string EndName {
            get { return this.AssociationEnd.Name; }
        }
        public string EndTypeName {
            get {
                return this.AssociationEnd.Classifier.Name;
            }
        }
        public int Oid { get; set; }
        public short Cid { get; set; }
        public Engine.Common.Identificable.CoreObjectIdentifier Identifier {
            get { return Engine.Common.Identificable.CoreObjectIdentifier.Create(this.Cid, this.Oid); }
        }
    }
}
