using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// Lays out the tables of the model's persistent classes: one table per class named after its
    /// persistent name, keyed by OID, then ISPERMANENT (column 1 in every table, as the object
    /// select and the bulk insert expect), a column per persistent attribute, an OID/CID pair per
    /// single-valued role and an INDEX column per ordered end; an association class table holds
    /// the OID/CID pairs of both ends.
    /// </summary>
    internal class DataObjectStorage
    {
        private readonly DerivedColumnNames _names;

        public DataObjectStorage(DerivedColumnNames names)
        {
            _names = names;
        }

        public void FillSchema(ISchema schema, IRunTimeModelManager modelManager)
        {
            foreach (var cls in modelManager.AllClasses.Where(c => c.IsPersistent && !c.IsAbstract))
            {
                if (string.IsNullOrEmpty(cls.PersistentName) || schema.TryGetTable(cls.PersistentName, out _))
                {
                    continue;
                }

                var table = schema.CreateTable(cls.PersistentName);
                table.CreatePrimaryKey(table.CreateColumn("OID", DbType.Int32, false));
                table.CreateColumn("ISPERMANENT", DbType.Boolean, false);
                if (cls.IsAssociation && cls.Association != null)
                {
                    AddEnd(table, cls.Association.EndA);
                    AddEnd(table, cls.Association.EndB);
                }

                foreach (var member in cls.AllMembers.Where(m => m.IsPersistent && !m.IsDerived))
                {
                    switch (member)
                    {
                        case IRunTimePrimitiveAttribute attribute:
                            table.CreateColumn(attribute.PersistentName, ToDbType(attribute.DataType), true,
                                attribute.DataType == RunTimePrimitiveDataType.String ? attribute.PersistentDataSize : 0);
                            break;
                        case IRunTimeEnumeratedAttribute enumerated:
                            table.CreateColumn(enumerated.PersistentName, DbType.Int32);
                            break;
                        case IRunTimeRole role when !role.IsMultiple && role.AssociationEnd != null
                                                    && role.AssociationEnd.Association?.AssociationClass == null:
                            AddColumn(table, _names.AssociationColumnNameOid(role), DbType.Int32);
                            AddColumn(table, _names.AssociationColumnNameCid(role), DbType.Int16);
                            if (role.AssociationEnd.OtherEnd?.IsOrdered == true)
                            {
                                AddColumn(table, DerivedColumnNames.IndexColumnName(role.AssociationEnd.OtherEnd), DbType.Int32);
                            }
                            break;
                    }
                }
            }
        }

        private void AddEnd(ITable table, IRunTimeAssociationEnd end)
        {
            AddColumn(table, _names.AssociationColumnNameOid(end), DbType.Int32);
            AddColumn(table, _names.AssociationColumnNameCid(end), DbType.Int16);
            if (end.IsOrdered)
            {
                AddColumn(table, DerivedColumnNames.IndexColumnName(end), DbType.Int32);
            }
        }

        private static void AddColumn(ITable table, string name, DbType type)
        {
            if (table.Columns.IndexOf(name) < 0)
            {
                table.CreateColumn(name, type);
            }
        }

        private static DbType ToDbType(RunTimePrimitiveDataType dataType) => dataType switch
        {
            RunTimePrimitiveDataType.Integer => DbType.Int32,
            RunTimePrimitiveDataType.Double => DbType.Double,
            RunTimePrimitiveDataType.String => DbType.String,
            RunTimePrimitiveDataType.Rtf => DbType.String,
            RunTimePrimitiveDataType.Boolean => DbType.Boolean,
            RunTimePrimitiveDataType.DateTime => DbType.DateTime,
            RunTimePrimitiveDataType.Guid => DbType.Guid,
            RunTimePrimitiveDataType.Long => DbType.Int64,
            _ => DbType.Binary,
        };
    }
}
