/*
 * Describes one object row whose reference through a single-valued end is checked. It carries the
 * owner class and OID, the referenced Cid and Oid in End, and, for ordered ends, the stored index.
 * ToString formats a dangling-reference message and ToOrderString a wrong-index message; both
 * resolve the referenced Cid to a classifier name through the model manager.
 */
using System.Text;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema {
    using IRunTimeClassifier = Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier;
    public class OneAssociationRecord : AssociationRecord {
        /// <summary>
        /// Association is taken from the end, and End keeps Oid and Cid at 0 until the caller sets
        /// them.
        /// </summary>
        public OneAssociationRecord(IRunTimeAssociationEnd end, IRunTimeClass type, IRunTimeModelManager modelManager) : base(modelManager) {
            this.Association = end.Association;
            this.End = new OneAssociationEndData(end);
            this.Type = type;
        }
        public override IRunTimeAssociation Association { get; }
        public int Oid { get; set; }
        public IRunTimeClass Type { get; }
        public string OwnerTypeName {
            get { return this.Type.Name; }
        }
        public int OwnerTypeId {
            get { return this.Type.TypeId; }
        }
        public OneAssociationEndData End { get; }

        public bool IsComposite {
            get { return this.End.AssociationEnd.IsComposite; }
        }
        /// <summary>
        /// Ordering and its index column belong to the opposite end of End.
        /// </summary>
        public bool IsOrdered {
            get { return this.End.AssociationEnd.OtherEnd.IsOrdered; }
        }
        public IRunTimeAssociationEnd OrderedEnd {
            get { return this.End.AssociationEnd.OtherEnd; }
        }
        public int? Index { get; set; }

        /// <summary>
        /// Gives "1" for a single-valued end and "*" for a multiple one.
        /// </summary>
        private string EndKindString(IRunTimeAssociationEnd end) {
            if (!end.IsMultiple) {
                return "1";
            }

            return "*";
        }
        public override string ToString() {
            // Falls back to "<unknown type>" when the model manager has no classifier for the Cid.
            string EndString(OneAssociationEndData data) {
                var typeNotValid = "<unknown type>";
                if (this.ModelManager.TryGetClassifier(data.Cid, out IRunTimeClassifier type)) {
                    typeNotValid = type.Name;
                }
                return $"({this.EndKindString(data.AssociationEnd)}) <TypeId: {this.OwnerTypeId} | Id: {this.Oid}> {this.OwnerTypeName}.{data.EndName} = ({data.EndTypeName}) <TypeId: {data.Cid} ({typeNotValid}) | Id: {data.Oid}> Is null";
            }

            var sb = new StringBuilder("Error: " + this.Association.Name);
            sb.Append($" = [{EndString(this.End)}]");
            return sb.ToString();
        }
        public string ToOrderString() {
            var sb = new StringBuilder("Error: " + this.Association.Name);
            var end = this.End;
            var typeNotValid = "<unknown type>";
            if (this.ModelManager.TryGetClassifier(end.Cid, out IRunTimeClassifier type)) {
                typeNotValid = type.Name;
            }
            // A missing index is printed as the word null.
            string index = !this.Index.HasValue ? "null" : this.Index.ToString();
            sb.Append($"({this.EndKindString(end.AssociationEnd)}) <TypeId: {this.OwnerTypeId} | Id: {this.Oid}> {this.OwnerTypeName}.{end.EndName} = ({end.EndTypeName}) <TypeId: {end.Cid} ({typeNotValid}) | Id: {end.Oid}> wrong index {index}");
            return sb.ToString();
        }
    }
}
