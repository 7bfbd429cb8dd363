/*
 * Checks the association-class table of a many-to-many association for rows whose end references
 * point at objects that no longer exist. Scan finds the table, ScanAssociationTable streams its
 * rows, and Check passes each row to CheckErrorRecord, which asks IsNull about both ends. IsNull
 * loads all OIDs of a referenced class once and keeps them in a dictionary shared with the one-end
 * scanner, keyed by short class id, so later rows are answered from memory. Each access to that
 * dictionary is made under a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema {
    using ITable = Welletec.Polynom.Engine.Orm.Interfaces.ITable;
    internal class ManyEndAssociationScanner {
        /// <summary>
        /// Caches, per class, the text of the query that lists that class's object ids, so it is
        /// built once per scanner.
        /// </summary>
        private readonly Dictionary<IRunTimeClass, string> _checkCommandTextQuery = new Dictionary<IRunTimeClass, string>();
        private readonly ScannerAssociations _scannerAssociations;
        /// <summary>
        /// Shared with the other scanner: maps a short class id to the OIDs known to exist for it.
        /// IsNull treats a class present here as fully loaded.
        /// </summary>
        private readonly Dictionary<short, HashSet<int>> _objectIdentifiers;

        public ManyEndAssociationScanner(ScannerAssociations scannerAssociations, Dictionary<short, HashSet<int>> objectIdentifiers) {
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
        /// Builds the select for the class's table with its column list cleared; callers read only
        /// the OID column from it. If the table is not in the schema, nothing is cached and null is
        /// returned.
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
        /// Returns true when the referenced object (cId, oId) is missing. A cId that is not an
        /// implementor of the end's classifier counts as missing. Example: the cache for class 12
        /// holds {3, 5}; oId 5 gives false, and oId 7 gives true without a query.
        /// </summary>
        public bool IsNull(IDbCommand command, IRunTimeAssociationEnd end, short cId, int oId) {
            var t = end.Classifier.Implementors.FirstOrDefault(c => c.ShortClassId.Equals(cId));
            if (t == null) {
                return true;
            }

            HashSet<int> hashSet;
            lock (this._objectIdentifiers) {
                if (this._objectIdentifiers.TryGetValue(t.ShortClassId, out hashSet) && hashSet.Contains(oId)) {
                    return false;
                }
            }

            // The class was cached but lacks oId, so no reload is made and the reference is
            // reported missing.
            if (hashSet != null) {
                return true;
            }
            // This is the first sight of this class, so every OID is loaded from its table through
            // the caller's command.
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
                    if (hashSet.Contains(oId)) {
                        return false;
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// Reads the row's own OID and both end column pairs, records the row OID under the
        /// association class, then tests each end. A record is made only when at least one end is
        /// missing: for example, EndA found and EndB's oid absent gives isNullA false and isNullB
        /// true. Returns whether a record was made.
        /// </summary>
        public bool CheckErrorRecord(IDbCommand command, IRunTimeAssociation association, IDataReader reader, out ManyAssociationRecord record) {
            int oid = this.Driver.ConvertToInt32(reader["OID"]);
            short cid = this.Driver.ConvertToInt16(reader[CoreObjectSchemaInfo.AssociationColumnNameCid(association.EndA)]);
            int oidA = this.Driver.ConvertToInt32(reader[CoreObjectSchemaInfo.AssociationColumnNameOid(association.EndA)]);
            short cidB = this.Driver.ConvertToInt16(reader[CoreObjectSchemaInfo.AssociationColumnNameCid(association.EndB)]);
            int oidB = this.Driver.ConvertToInt32(reader[CoreObjectSchemaInfo.AssociationColumnNameOid(association.EndB)]);
            var keyClass = association.AssociationClass.ShortClassId;

            lock (this._objectIdentifiers) {
                if (!this._objectIdentifiers.TryGetValue(keyClass, out HashSet<int> identifiersClass)) {
                    identifiersClass = new HashSet<int>();
                    this._objectIdentifiers.Add(keyClass, identifiersClass);
                }
                identifiersClass.Add(oid);
            }

            // Both ends are always tested, so the record shows the state of each.
            var isNullA = IsNull(command, association.EndA, cid, oidA);
            var isNullB = IsNull(command, association.EndB, cidB, oidB);
            record = isNullA || isNullB ? new ManyAssociationRecord(association, this._scannerAssociations.ModelManager, oid, new ManyAssociationEndData(association.EndA, oidA, cid, isNullA), new ManyAssociationEndData(association.EndB, oidB, cidB, isNullB)) : null;
            return record != null;
        }
        /// <summary>
        /// Lookups run on a separate connection and command, so they do not share the connection
        /// whose reader is still being read. Returns the number of faulty rows; each is added to
        /// schemaErrors and reported through OnErrorFound.
        /// </summary>
        private int Check(SchemaErrorCollection schemaErrors, IRunTimeAssociation association, IDataReader reader) {
            int result = 0;
            using (IDbConnection connection = this.Driver.CreateConnection()) {
                this.Driver.OpenConnection(connection, 5);
                using (IDbCommand command = this.Driver.CreateCommand(connection)) {
                    while (reader.Read()) {
                        if (this.CheckErrorRecord(command, association, reader, out ManyAssociationRecord record)) {
                            schemaErrors.Add(association, record);
                            this._scannerAssociations.OnErrorFound(record.ToString());
                            result++;
                        }
                    }

                    return result;
                }
            }
        }
        /// <summary>
        /// Streams every row of the association table into Check.
        /// </summary>
        public int ScanAssociationTable(SchemaErrorCollection schemaErrors, IRunTimeAssociation association, ITable table) {
            ISqlSelectBuilder sbuilder = table.CreateSelectCommand();
            using (IDbConnection connection = this.Driver.CreateConnection()) {
                this.Driver.OpenConnection(connection, 5);
                using (IDbCommand command1 = this.Driver.CreateCommand(connection, sbuilder.ToCommandText()))
                using (IDataReader reader1 = this.Driver.ExecuteReader(command1)) {
                    return this.Check(schemaErrors, association, reader1);
                }
            }
        }
        /// <summary>
        /// Transient associations and those without an association class have no table to check. A
        /// table that is missing from the schema is skipped as well.
        /// </summary>
        public void Scan(SchemaErrorCollection schemaErrors, IRunTimeAssociation association) {
            if (association.IsTransient) {
                return;
            }
            if (association.AssociationClass == null) {
                return;
            }
            string associationTableName = association.AssociationClass.PersistentName;
            if (this.Schema.TryGetTable(associationTableName, out ITable table)) {
                this.ScanAssociationTable(schemaErrors, association, table);
            }
        }
    }
}
