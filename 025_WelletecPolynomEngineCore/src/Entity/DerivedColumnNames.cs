using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// Names of the columns the storage derives from association ends: the referenced object's id
    /// and class id, and the position column of an ordered end ("PARENT_OID", "PARENT_CID",
    /// "ITEMS_INDEX").
    /// </summary>
    public class DerivedColumnNames
    {
        public const string Index = "INDEX";

        public string AssociationColumnNameOid(IRunTimeAssociationEnd end) => end.PersistentName.ToUpper() + "_OID";

        public string AssociationColumnNameCid(IRunTimeAssociationEnd end) => end.PersistentName.ToUpper() + "_CID";

        public string AssociationColumnNameOid(IRunTimeRole role) => AssociationColumnNameOid(role.AssociationEnd);

        public string AssociationColumnNameOid(IRunTimeClassifierMember member) => AssociationColumnNameOid((IRunTimeRole)member);

        public string AssociationColumnNameCid(IRunTimeClassifierMember member) => AssociationColumnNameCid((IRunTimeRole)member);

        public string AssociationColumnNameCid(IRunTimeRole role) => AssociationColumnNameCid(role.AssociationEnd);

        public static string IndexColumnName(string persistentName) => persistentName.ToUpper() + "_" + Index;

        public static string IndexColumnName(IRunTimeAssociationEnd end) => IndexColumnName(end.PersistentName);

        public static string IndexColumnName(IRunTimeRole role) => IndexColumnName(role.AssociationEnd.OtherEnd);
    }
}
