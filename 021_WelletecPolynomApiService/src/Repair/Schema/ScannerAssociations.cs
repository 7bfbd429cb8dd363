/*
 * Runs the schema scan over every association of every loaded model and reports progress and
 * errors through events. Scan sends an association to the many-end scanner when both ends are
 * multiple, and otherwise to the one-end scanner; both share one OID cache for the run. After the
 * loop, FindOrderedErrors turns the staged ordered records into errors and empties that staging
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema {
    internal class ScannerAssociations : IScanner {
        private readonly IObjectSpace _objectSpace;
        private int _current;
        private bool _done;
        private readonly object _locker = new object();
        /// <summary>
        /// With this initial 1, Percent reads 0 before the first Scan instead of dividing by zero.
        /// </summary>
        private int _total = 1;
        public ScannerAssociations(IObjectSpace objectSpace) {
            this._objectSpace = objectSpace;
        }

        public IRunTimeModelManager ModelManager {
            get { return this._objectSpace.CoreObjectManager.ModelManager; }
        }
        
        public ISchema Schema => this._objectSpace.CoreObjectManager.Schema;
        public IDriver Driver {
            get { return this._objectSpace.Driver; }
        }

        /// <summary>
        /// The lock lets only one scan run at a time on this instance. On an exception,
        /// ExceptionThrown is raised and an empty collection is returned instead of partial
        /// results.
        /// </summary>
        public IErrorCollection Scan() {
            lock (this._locker) {
                try {
                    SchemaErrorCollection result = new SchemaErrorCollection(this._objectSpace);

                    Dictionary<short, HashSet<int>> values = new Dictionary<short, HashSet<int>>();
                    ManyEndAssociationScanner manyEnd = new ManyEndAssociationScanner(this, values);
                    OneEndAssociationScanner oneEnd = new OneEndAssociationScanner(this, values);

                    this.OperationStarted?.Invoke(this.Name + " scan begin.");
                    // The sum of association counts over all models matches the single increment
                    // per association in the loop below.
                    this._total = this.ModelManager.Models.Sum(t => t.AllAssociations.Count);
                    this._current = 0;
                    foreach (var model in this.ModelManager.Models) {
                        foreach (var association in model.AllAssociations) {
                            if (association.EndA.IsMultiple && association.EndB.IsMultiple) {
                                manyEnd.Scan(result, association);
                            } else {
                                oneEnd.Scan(result, association);
                            }
                         
                            this._current++;
                        }
                    }

                    this.FindOrderedErrors(result);
                    this._done = true;
                    this.OperationFinished?.Invoke(this.Name + " scan complete.\r" + result.GetReport());
                    return result;
                } catch (Exception exception) {
                    this.ExceptionThrown?.Invoke(exception);
                }

                return new SchemaErrorCollection(this._objectSpace);
            }
        }

        /// <summary>
        /// Groups ordered records by the object they reference and skips empty identifiers. Any
        /// record with a null index is an error and is reported. In a group of two or more where
        /// every index is 0, all its records are added as errors, without raising ErrorFound. For
        /// example, indexes 0, 0, 0 add three records, while 0, 1, 2 or 0, 0, null add none under
        /// this rule.
        /// </summary>
        private void FindOrderedErrors(SchemaErrorCollection errors) {
            foreach (var records in errors.OneAssociationOrdered) {
                foreach (var newOneAssociationRecords in records.Value.GroupBy(t => t.End.Identifier)) {
                    if (!newOneAssociationRecords.Key.IsEmpty) {
                        foreach (var associationRecordOrder in newOneAssociationRecords.Where(t => t.Index == null)) {
                            errors.AddOrderedError(associationRecordOrder.Association, associationRecordOrder);
                            this.OnErrorFound(associationRecordOrder.ToOrderString());
                        } //значение null
                        if (newOneAssociationRecords.Count() > 1) {
                            if (newOneAssociationRecords.All(t => t.Index == 0)) {
                                //все имеют 0, которые все одинаковы
                                foreach (var associationRecordOrder in newOneAssociationRecords) {
                                    errors.AddOrderedError(associationRecordOrder.Association, associationRecordOrder);
                                }
                                
                            }
                        }
                    }
                }
            }

            errors.OneAssociationOrdered.Clear();
        }

        
        public string Name => "Schema";

        /// <summary>
        /// Example: 30 of 120 associations done gives 25; once _done is set, the value stays 100.
        /// </summary>
        public int Percent {
            get {
                if (!this._done) {
                    return (int)(100.0 * this._current / this._total);
                }

                return 100;
            }
        }

        public event Action<string> OperationStarted;
        public event Action<string> ErrorFound;
        public event Action<string> OperationFinished;
        public event Action<Exception> ExceptionThrown;

        public void OnErrorFound(string message) {
            this.ErrorFound?.Invoke(message);
        }
    }
}
