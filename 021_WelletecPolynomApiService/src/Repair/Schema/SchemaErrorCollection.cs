/*
 * Collects association errors found by a scan and repairs them against the database. Scanners add
 * records under a lock into dictionaries keyed by association or association end. Repair first
 * deletes the objects behind many-end errors, then fixes one-end errors per association in its own
 * connection and transaction, then renumbers ordered one-to-many ends. Progress is shared through
 * _current, Count and _done, which Percent reads. Each fixed item raises FixedError, and failures
 * caught in the repair steps are reported through ExceptionThrown. The collections are cleared
 * once a repair has finished.
 */
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Security;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Tools.Log;
using System.Text;
using Welletec.Polynom.Wrapper.EventLogRecords;

namespace Welletec.Polynom.Api.Service.Repair.Schema
{
    using ITable = Welletec.Polynom.Engine.Orm.Interfaces.ITable;
    public class SchemaErrorCollection : IErrorCollection
    {
        private readonly IObjectSpace _objectSpace;
        /// <summary>
        /// Counts repaired items for Percent; Repair resets it to zero before starting.
        /// </summary>
        private int _current = 0;
        /// <summary>
        /// Once set, Percent reports 100 even though Clear has emptied the dictionaries and Count
        /// has dropped to zero.
        /// </summary>
        private bool _done;
        /// <summary>
        /// Serializes the Add methods with each other and with the repair loops, which also run the
        /// per-record updates under this lock.
        /// </summary>
        private readonly object _locker = new object();

        public Dictionary<IRunTimeAssociation, List<ManyAssociationRecord>> ManyAssociationErrors { get; } =
            new Dictionary<IRunTimeAssociation, List<ManyAssociationRecord>>();

        public Dictionary<IRunTimeAssociation, List<OneAssociationRecord>> OneAssociationErrors { get; } =
            new Dictionary<IRunTimeAssociation, List<OneAssociationRecord>>();

        /// <summary>
        /// Holds every record seen on an ordered end, filled by AddOrdered; Count, Repair, Clear
        /// and GetReport do not read it.
        /// </summary>
        public Dictionary<IRunTimeAssociationEnd, List<OneAssociationRecord>> OneAssociationOrdered { get; } =
            new Dictionary<IRunTimeAssociationEnd, List<OneAssociationRecord>>();

        public Dictionary<IRunTimeAssociation, List<OneAssociationRecord>> OneAssociationOrderedErrors { get; } =
            new Dictionary<IRunTimeAssociation, List<OneAssociationRecord>>();

        /// <summary>
        /// Caches generated UPDATE texts by table and end name, so the command is built once per
        /// distinct table and end.
        /// </summary>
        private readonly Dictionary<string, string> _repairCommandTextQuery = new Dictionary<string, string>();

        public SchemaErrorCollection(IObjectSpace objectSpace)
        {
            _objectSpace = objectSpace;
        }

        protected IDriver Driver => _objectSpace.Driver;

        protected ISchema Schema => _objectSpace.CoreObjectManager.Schema;

        public void Add(IRunTimeAssociation association, ManyAssociationRecord record)
        {
            lock (_locker)
            {
                if (!ManyAssociationErrors.TryGetValue(association, out var list))
                {
                    list = new List<ManyAssociationRecord>();
                    ManyAssociationErrors.Add(association, list);
                }
                list.Add(record);
            }
        }

        public void Add(IRunTimeAssociation association, OneAssociationRecord record)
        {
            lock (_locker)
            {
                if (!OneAssociationErrors.TryGetValue(association, out var list))
                {
                    list = new List<OneAssociationRecord>();
                    OneAssociationErrors.Add(association, list);
                }
                list.Add(record);
            }
        }

        /// <summary>
        /// Deletes one object through the object space in a separate transaction from the driver
        /// connections below. Any failure is rolled back and logged without being rethrown, so a
        /// failed deletion does not stop the caller's loop.
        /// </summary>
        private void DeleteObject(short cId, int oId)
        {
            var trans = _objectSpace.BeginTransaction();
            try
            {
                var coreObject = _objectSpace.CoreObjectManager.GetObject(cId, oId, DataObjectLoadType.ObjectDataOnly);
                _objectSpace.CoreObjectManager.DeleteObject(coreObject, true, false);
                trans.Commit();
            }
            catch (Exception e)
            {
                trans.Rollback();
                Logger.Current.Error(e);
            }
        }

        /// <summary>
        /// Produces an UPDATE that sets the end's _OID and _CID columns on the row whose OID
        /// matches a parameter named after the OID column. RepairOneEnd must pass parameters with
        /// the same column names for the statement to bind.
        /// </summary>
        private string BuildUpdateRecordQueryForOneEnd(ITable table, IRunTimeAssociationEnd end)
        {
            lock (_locker)
            {
                // Both update builders share this cache, but the index update uses its own key, so
                // a one-end update and an index update for the same table and end keep separate
                // texts.
                var key = table.Name + end.Name;
                if (!_repairCommandTextQuery.TryGetValue(key, out string queryText))
                {
                    var command = table.CreateUpdateCommand();
                    command.AddColumn(table.Columns[CoreObjectSchemaInfo.AssociationColumnNameOid(end)]);
                    command.AddColumn(table.Columns[CoreObjectSchemaInfo.AssociationColumnNameCid(end)]);
                    var oidColumn = table.Columns["OID"];
                    command.Where.ConditionTree.Add(LogicalOperator.AND, new ColumnInfo(oidColumn),
                        ComparisonMethod.Equals, oidColumn.Name);
                    queryText = command.ToCommandText();
                    _repairCommandTextQuery.Add(key, queryText);
                }
                return queryText;
            }
        }

        /// <summary>
        /// Produces an UPDATE of only the end's _INDEX column for the row with the given OID. The
        /// "|Index" suffix keeps this text apart from the one-end update in the shared cache.
        /// </summary>
        private string BuildUpdateRecordQueryForOneToManyOrder(ITable table, IRunTimeAssociationEnd end)
        {
            lock (_locker)
            {
                var key = table.Name + end.Name + "|Index";
                if (!_repairCommandTextQuery.TryGetValue(key, out string queryText))
                {
                    var command = table.CreateUpdateCommand();
                    command.AddColumn(table.Columns[CoreObjectSchemaInfo.IndexColumnName(end)]);
                    var oidColumn = table.Columns["OID"];
                    command.Where.ConditionTree.Add(LogicalOperator.AND, new ColumnInfo(oidColumn),
                        ComparisonMethod.Equals, oidColumn.Name);
                    queryText = command.ToCommandText();
                    _repairCommandTextQuery.Add(key, queryText);
                }
                return queryText;
            }
        }

        /// <summary>
        /// Within each end, records are sorted by Oid and given consecutive index values from zero.
        /// For Oids 7, 3 and 9 the rows get 3→0, 7→1 and 9→2. A record whose type has no table is
        /// skipped before index is incremented, so it leaves no gap in the numbering.
        /// </summary>
        private void RepairOneEndOrder(IDbCommand command, IRunTimeAssociation association, List<OneAssociationRecord> errors)
        {
            lock (_locker)
            {
                var groups = errors.GroupBy(t => t.End.Identifier);

                foreach (var group in groups)
                {
                    var index = 0;
                    foreach (var item in @group.OrderBy(t => t.Oid))
                    {
                        if (!Schema.TryGetTable(item.Type.PersistentName, out ITable table)) continue;
                        command.CommandText = BuildUpdateRecordQueryForOneToManyOrder(table, item.OrderedEnd);
                        // The same command is reused for every record, so its parameters are
                        // cleared and added again on each pass.
                        command.Parameters.Clear();
                        Driver.CreateParameter(command, CoreObjectSchemaInfo.IndexColumnName(item.OrderedEnd), DbType.Int32, index++);
                        Driver.CreateParameter(command, "OID", DbType.Int32, item.Oid);
                        Driver.ExecuteNonQuery(command);
                        FixedError?.Invoke(association.Name);
                        _current++;
                    }
                }            
            }
        }

        /// <summary>
        /// A composite error deletes the whole object through the object space. Any other error
        /// sets the row's association OID and CID to zero, which detaches the end. Both branches
        /// count as one fixed item.
        /// </summary>
        private void RepairOneEnd(IDbCommand command, IRunTimeAssociation association,
            List<OneAssociationRecord> errors)
        {
            lock (_locker)
            {
                foreach (var error in errors)
                {
                    if (!Schema.TryGetTable(error.Type.PersistentName, out ITable table)) continue;
                    if (error.IsComposite)
                    {
                        DeleteObject(error.Type.ShortClassId, error.Oid);
                    }
                    else
                    {
                        command.CommandText = BuildUpdateRecordQueryForOneEnd(table, error.End.AssociationEnd);
                        command.Parameters.Clear();
                        Driver.CreateParameter(command, CoreObjectSchemaInfo.AssociationColumnNameOid(error.End.AssociationEnd), DbType.Int32, 0);
                        Driver.CreateParameter(command, CoreObjectSchemaInfo.AssociationColumnNameCid(error.End.AssociationEnd), DbType.Int16, (short)0);
                        Driver.CreateParameter(command, "OID", DbType.Int32, error.Oid);
                        Driver.ExecuteNonQuery(command);
                    }
                    FixedError?.Invoke(association.Name);
                    _current++;
                }
            }
        }

        /// <summary>
        /// All many-end errors are handled by deleting the object behind each record. One try block
        /// wraps the whole loop, so an exception that escapes ends the remaining associations and
        /// is reported once.
        /// </summary>
        private void RepairManyEnds()
        {
            try
            {
                foreach (var keyValue in ManyAssociationErrors)
                {
                    foreach (var error in keyValue.Value)
                    {
                        DeleteObject(error.Type.ShortClassId, error.Oid);
                    }
                    FixedError?.Invoke(keyValue.Key.Name);
                    _current++;
                }
            }
            catch (Exception ex)
            {
                ExceptionThrown?.Invoke(ex);
            }
        }

        /// <summary>
        /// Each association gets its own connection, transaction and reused command. A failure
        /// rolls back only that association's updates, is reported through ExceptionThrown, and the
        /// loop continues with the next association.
        /// </summary>
        private void RepairOneEnds()
        {
            foreach (var keyValue in OneAssociationErrors)
            {
                try
                {
                    using (var connection = Driver.CreateConnection())
                    {
                        Driver.OpenConnection(connection, 5);
                        var transaction = Driver.BeginTransaction(connection, IsolationLevel.ReadCommitted);
                        try
                        {
                            using (var command = Driver.CreateCommand(connection, transaction))
                            {
                                RepairOneEnd(command, keyValue.Key, keyValue.Value);
                            }
                            transaction.Commit();
                        }
                        catch (Exception)
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }                  
                }
                catch (Exception ex)
                {
                    ExceptionThrown?.Invoke(ex);
                }
            }
        }

        /// <summary>
        /// Follows the same connection-per-association pattern as RepairOneEnds, but applies index
        /// renumbering for ordered one-to-many ends.
        /// </summary>
        private void RepairOneToManyEndsOrder()
        {
            foreach (var keyValue in OneAssociationOrderedErrors)
            {
                try
                {
                    using (var connection = Driver.CreateConnection())
                    {
                        Driver.OpenConnection(connection, 5);
                        var transaction = Driver.BeginTransaction(connection, IsolationLevel.ReadCommitted);
                        try
                        {
                            using (var command = Driver.CreateCommand(connection, transaction))
                            {
                                RepairOneEndOrder(command, keyValue.Key, keyValue.Value);
                            }
                            transaction.Commit();
                        }
                        catch (Exception)
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionThrown?.Invoke(ex);
                }
            }
        }

        /// <summary>
        /// Runs the three repair passes in order and then marks the work done. Clearing afterwards
        /// means Count and GetReport return nothing until a new scan adds records.
        /// </summary>
        public void Repair()
        {
            _current = 0;
            RepairManyEnds();
            RepairOneEnds();
            RepairOneToManyEndsOrder();
            _done = true;
            Clear();
        }

        public int Percent
        {
            get
            {
                if (_done) return 100;
                if (Count <= 0) return 0;
                // For example, with 40 collected errors and 10 fixed, this gives (int)(100.0 * 10
                // / 40) = 25. With no errors it reports 0 unless a repair has already finished.
                return (int)(100.0 * _current / Count);
            }
        }

        public event Action<string> FixedError;

        public event Action<Exception> ExceptionThrown;

        /// <summary>
        /// Sums the record counts of the three error dictionaries. It is recomputed on each call,
        /// so Percent sees the totals as they stand while scanning adds records.
        /// </summary>
        public int Count => ManyAssociationErrors.Sum(error => error.Value.Count) +
                            OneAssociationErrors.Sum(error => error.Value.Count) +
                            OneAssociationOrderedErrors.Sum(t => t.Value.Count);

        private void Clear()
        {
            ManyAssociationErrors.Clear();
            OneAssociationErrors.Clear();
            OneAssociationOrderedErrors.Clear();
        }

        /// <summary>
        /// The "Errors: N" header appears only when N is positive, so an empty collection gives an
        /// empty string. Ordered errors are written with ToOrderString, unlike the other two
        /// groups.
        /// </summary>
        public string GetReport()
        {
            var result = new StringBuilder();
            var count = Count;
            if (count > 0)
            {
                result.AppendLine($"Errors: {count}");
            }
            foreach (var error in ManyAssociationErrors.SelectMany(error => error.Value))
            {
                result.AppendLine(error.ToString());
            }
            foreach (var error in OneAssociationErrors.SelectMany(error => error.Value))
            {
                result.AppendLine(error.ToString());
            }
            foreach (var error in OneAssociationOrderedErrors.SelectMany(error => error.Value))
            {
                result.AppendLine(error.ToOrderString());
            }

            return result.ToString();
        }

        /// <summary>
        /// Records an item seen on an ordered end, grouped by that end and created on first use, as
        /// in the Add methods.
        /// </summary>
        public void AddOrdered(IRunTimeAssociationEnd associationEnd, OneAssociationRecord record)
        {
            lock (_locker)
            {
                if (!OneAssociationOrdered.TryGetValue(associationEnd, out var list))
                {
                    list = new List<OneAssociationRecord>();
                    OneAssociationOrdered.Add(associationEnd, list);
                }

                list.Add(record);
            }
        }

        /// <summary>
        /// Ordered errors are grouped by association, so RepairOneToManyEndsOrder handles each
        /// association in one transaction and then regroups its records by end.
        /// </summary>
        public void AddOrderedError(IRunTimeAssociation association, OneAssociationRecord record)
        {
            lock (_locker)
            {
                if (!OneAssociationOrderedErrors.TryGetValue(association, out var list))
                {
                    list = new List<OneAssociationRecord>();
                    OneAssociationOrderedErrors.Add(association, list);
                }

                list.Add(record);
            }
        }
    }
}
