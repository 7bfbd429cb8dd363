/*
 * Builds the database column names that the repair code uses for object rows and association ends.
 * An association column is named from the end's persistent name in upper case plus a suffix, so an
 * end persisted as "Owner" maps to "OWNER_OID", "OWNER_CID" and "OWNER_INDEX".
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Api.Service.Repair.Schema
{
    public class CoreObjectSchemaInfo
    {
        public ISchema Schema { get; }

        public CoreObjectSchemaInfo(ISchema schema)
        {
            Schema = schema;
        }

        public const string Oid = "OID";

        public const string Cid = "CID";

        public static string AssociationColumnNameOid(IRunTimeAssociationEnd member)
        {
            return member.PersistentName.ToUpper() + "_OID";
        }

        public static string AssociationColumnNameCid(IRunTimeAssociationEnd member)
        {
            return member.PersistentName.ToUpper() + "_CID";
        }

        public static string IndexColumnName(IRunTimeAssociationEnd member)
        {
            return member.PersistentName.ToUpper() + "_" + Index;
        }

        /// <summary>
        /// This is a mutable static field rather than a constant, so assigning it changes the name
        /// that IndexColumnName returns everywhere.
        /// </summary>
        public static string Index = "INDEX";
    }
}
