/*
 * Checks single-valued association references stored in object tables. For each end of kind
 * ZeroToOne or Single, Scan walks every concrete implementor of that end's classifier, reads its
 * rows, and builds a record from the column pair named for the opposite end. CheckErrorRecord
 * tests whether the referenced object exists, loading each class's OIDs once into the dictionary
 * shared with the many-end scanner. Records of ordered ends are also staged in the error
 * collection, faulty or not, for the later index check.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Data;
using System.Linq;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema {
    using ITable = Welletec.Polynom.Engine.Orm.Interfaces.ITable;
    internal class OneEndAssociationScanner {
        private readonly ScannerAssociations _scannerAssociations;
        /// <summary>
        /// Per-class cache of the query that lists the class's object ids.
        /// </summary>
        private readonly Dictionary<IRunTimeClass, string> _checkCommandTextQuery = new Dictionary<IRunTimeClass, string>();
        private readonly Dictionary<short, HashSet<int>> _objectIdentifiers;

        public OneEndAssociationScanner(ScannerAssociations scannerAssociations, Dictionary<short, HashSet<int>> objectIdentifiers) {
            this._scannerAssociations = scannerAssociations;
            this._objectIdentifiers = objectIdentifiers;
        }

        public ISchema Schema {
            get { return this._scannerAssociations.Schema; }
        }

        public IDriver Driver {
            get { return this._scannerAssociations.Driver; }
        }
        
        /// <summary>
        /// Clears the column list of the table's select; callers read only OID from it. A class
        /// whose table is not in the schema gets null, and nothing is cached.
        /// </summary>
        private string BuildCheckSelectQuery(IRunTimeClass cls) {
            lock (this._checkCommandTextQuery) {
                if (!this._checkCommandTextQuery.TryGetValue(cls, out var checkCommandText) && this.Schema.TryGetTable(cls.PersistentName, out var table)) {
                    var builder = table.CreateSelectCommand();
                    builder.Columns.Clear();
                    checkCommandText = builder.ToCommandText();
                    this._checkCommandTextQuery.Add(cls, checkCommandText);
                }

                return checkCommandText;
            }
        }
        /// <summary>
        /// Returns true when the reference in record is dangling. An Oid of 0 means no reference
        /// and is never an error; a Cid that is not an implementor of the end's classifier always
        /// is. Example: Cid 4 with cached OIDs {10, 11}; Oid 11 gives false, and Oid 12 gives true
        /// without a query.
        /// </summary>
        public bool CheckErrorRecord(IDbCommand command, IRunTimeAssociationEnd associationEnd, OneAssociationRecord record) {
            int oid = record.End.Oid;
            if(oid == 0) {
                return false;
            }

            var t = associationEnd.Classifier.Implementors.FirstOrDefault(c => c.ShortClassId.Equals(record.End.Cid));
            if (t == null) {
                return true;
            }

            HashSet<int> hashSet;
            lock (this._objectIdentifiers) {
                // The lookup and the store below both use ShortClassId, so the cached set is
                // found again for later rows of the same class.
                if (this._objectIdentifiers.TryGetValue(t.ShortClassId, out hashSet) && hashSet.Contains(oid)) {
                    return false;
                }
            }

            // A cached class is taken as complete, so an absent oid is dangling.
            if (hashSet != null) {
                return true;
            }

            // This is the first lookup of this class, so all its OIDs are read through the
            // caller's command and cached.
            hashSet = new HashSet<int>();
            command.CommandText = this.BuildCheckSelectQuery(t);
            using (IDataReader reader = this.Driver.ExecuteReader(command)) {
                while (reader.Read()) {
                    hashSet.Add(this.Driver.ConvertToInt32(reader["OID"]));
                }

                lock (this._objectIdentifiers) {
                    // Another thread may have cached this class since the check above. The loaded
                    // oids are then merged into the set that is already cached.
                    if (this._objectIdentifiers.TryGetValue(t.ShortClassId, out var cached)) {
                        cached.UnionWith(hashSet);
                        hashSet = cached;
                    } else {
                        this._objectIdentifiers.Add(t.ShortClassId, hashSet);
                    }
                    if (hashSet.Contains(oid)) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Fills the owner OID and the referenced Oid and Cid from the row. For ordered ends the
        /// index column of the opposite end is read too, and a database null becomes a null Index.
        /// </summary>
        private OneAssociationRecord CreateRecord(IRunTimeClass ownerType, IRunTimeAssociationEnd associationEnd, IDataRecord record) {
            var result = new OneAssociationRecord(associationEnd, ownerType, this._scannerAssociations.ModelManager) {
                Oid = this.Driver.ConvertToInt32(record["OID"]),
                End = {
                    Oid = this.Driver.ConvertToInt32(record[CoreObjectSchemaInfo.AssociationColumnNameOid(associationEnd)]),
                    Cid = this.Driver.ConvertToInt16(record[CoreObjectSchemaInfo.AssociationColumnNameCid(associationEnd)])
                }
            };
            if (result.IsOrdered) {
                var value = record[CoreObjectSchemaInfo.IndexColumnName(result.OrderedEnd)];
                result.Index = value != DBNull.Value ? this.Driver.ConvertToInt32(value) : null;
            }

            return result;
        }

        /// <summary>
        /// Lookups use their own connection and command, so they do not share the connection whose
        /// reader is still being read.
        /// </summary>
        private void Check(SchemaErrorCollection schemaErrors, IRunTimeClass ownerType, IRunTimeAssociationEnd associationEnd, IDataReader reader) {
            using (IDbConnection connection = this.Driver.CreateConnection()) {
                this.Driver.OpenConnection(connection, 5);
                using (IDbCommand command = this.Driver.CreateCommand(connection)) {
                    while (reader.Read()) {
                        OneAssociationRecord record = this.CreateRecord(ownerType, associationEnd, reader);
                        // Staged before the existence check, so every ordered record reaches the
                        // index check in ScannerAssociations, whether or not its reference
                        // dangles.
                        if(record.IsOrdered) {
                            schemaErrors.AddOrdered(record.OrderedEnd, record);
                        }
                        if (this.CheckErrorRecord(command, associationEnd, record)) {
                            schemaErrors.Add(associationEnd.Association, record);
                            this._scannerAssociations.OnErrorFound(record.ToString());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Abstract implementors are skipped, as are classes whose table is not in the schema. Each
        /// row is checked through the opposite end, using the column pair named for that end.
        /// </summary>
        private void ScanObjectTable(SchemaErrorCollection schemaErrors, IRunTimeAssociationEnd associationEnd) {
            foreach (IRunTimeClass objectClass in associationEnd.Classifier.Implementors) {
                if (objectClass.IsAbstract) {
                    continue;
                }

                string objectTableName = objectClass.PersistentName;
                if (this.Schema.TryGetTable(objectTableName, out ITable table)) {
                    ISqlSelectBuilder sbuilder = table.CreateSelectCommand();
                    
                    using (IDbConnection connection = this.Driver.CreateConnection()) {
                        this.Driver.OpenConnection(connection, 5);
                        using (IDbCommand command = this.Driver.CreateCommand(connection, sbuilder.ToCommandText()))
                        using (IDataReader reader = this.Driver.ExecuteReader(command)) {
                            this.Check(schemaErrors, objectClass, associationEnd.OtherEnd, reader);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True only for ZeroToOne and Single ends.
        /// </summary>
        private static bool CanScan(IRunTimeAssociationEnd end) {
            var contains = end.Kind switch {
                MultiplicityKind.ZeroToOne => true,
                MultiplicityKind.Single => true,
                _ => false
            };
            if (contains) {
                return true;
            }

            return false;
        }
        /// <summary>
        /// A one-to-one association has both ends scanned; transient associations are skipped.
        /// </summary>
        public void Scan(SchemaErrorCollection schemaErrors, IRunTimeAssociation association) {
            if (association.IsTransient) {
                return;
            }
            
            if (OneEndAssociationScanner.CanScan(association.EndA)) {
                this.ScanObjectTable(schemaErrors, association.EndA);
            }

            if (OneEndAssociationScanner.CanScan(association.EndB)) {
                this.ScanObjectTable(schemaErrors, association.EndB);
            }
        }
    }
}
