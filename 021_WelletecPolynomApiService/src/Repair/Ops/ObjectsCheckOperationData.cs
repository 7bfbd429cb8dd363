/*
 * Runs the object-consistency check as a storage-tool operation. Four scanners share one object
 * space and one ObjectIdGenerator, each gets a RepairProgressController, and progress messages are
 * kept per scanner index for polling. Run starts a scan or a repair on the thread pool and returns
 * at once, while callers read Percent, GetInfo and IsDone. The controllers created by a scan are
 * kept so the following repair fixes the errors that scan found; after a repair they are disposed
 * and the scanners dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Polynom.Api.Service.Internal.StorageTool;
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Api.Service.Repair.Wrappers.EventLogLostSessionRecords;
using Welletec.Polynom.Api.Service.Repair.Wrappers.GroupCatalogs;
using Welletec.Polynom.Api.Service.Repair.Wrappers.LinkInstances;
using Welletec.Polynom.Api.Service.Repair.Wrappers.SerialNumbers;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;

namespace Welletec.Polynom.Api.Service.Repair.Ops
{
    internal class ObjectsCheckOperationData : StorageToolOperationData
    {
        #region Private fields

        private IObjectSpace _objectSpace;

        private readonly object _locker;

        /// <summary>
        /// Message shown by GetInfo for each scanner index. Only the InProcess, Complete and
        /// Exception steps write to it.
        /// </summary>
        private readonly Dictionary<int, string> _msg;
        /// <summary>
        /// Error-count line per scanner index, filled by Scan and copied into _msg by the count
        /// request.
        /// </summary>
        private readonly Dictionary<int, string> _cnt;
        private readonly List<IScanner> _scans;
        /// <summary>
        /// Controller per scanner index. It is kept between Scan and Repair because it holds the
        /// error collection the scan found.
        /// </summary>
        private readonly Dictionary<int, RepairProgressController> _controllers;
        /// <summary>
        /// Index under which progress messages are filed, including the overall complete message.
        /// </summary>
        private int _activeScanner;

        private bool _done = false;

        #endregion Private fields


        #region Constructors

        public ObjectsCheckOperationData(int id, IObjectSpace objectSpace) : base(id) 
        {
            _objectSpace = objectSpace;
            _locker = new object();
            _msg = new Dictionary<int, string>();
            _cnt = new Dictionary<int, string>();
            _scans = new List<IScanner>();
            _controllers = new Dictionary<int, RepairProgressController>();

            ObjectIdGenerator = new ObjectIdGenerator();
        }

        #endregion Constructors


        #region Private properties

        private IObjectIdGenerator ObjectIdGenerator { get; }

        #endregion Private properties


        #region Private Methods

        /// <summary>
        /// Builds the four scanners on first use, and again after Repair has cleared them, so the
        /// returned list is never empty.
        /// </summary>
        private IReadOnlyList<IScanner> GetScanners()
        {
            lock (_locker)
            {
                if (_scans.Count == 0)
                {
                    _scans.Add(new SerialNumbersScanner(_objectSpace, ObjectIdGenerator));
                    _scans.Add(new LinkInstancesScanner(_objectSpace, ObjectIdGenerator));
                    _scans.Add(new GroupCatalogsScanner(_objectSpace, ObjectIdGenerator));
                    _scans.Add(new EventLogLostSessionRecordsScanner(_objectSpace, ObjectIdGenerator));
                }

                return _scans;
            }
        }

        private void DisposeControllers()
        {
            foreach (var controller in _controllers.Values)
            {
                ((IDisposable)controller).Dispose();
            }

            _controllers.Clear();
        }

        private void OnRepairProgressChanged(object sender, ProgressInfo info)
        {
            lock (_locker)
            {                
                // Begin, Error and Fix are ignored, so only the latest InProcess, Complete or
                // Exception message for each scanner survives.
                switch (info.Step)
                {
                    case ProgressStep.Begin:
                    case ProgressStep.Error:
                    case ProgressStep.Fix:
                        break;
                    case ProgressStep.InProcess:
                        _msg[_activeScanner] = info.Message;
                        break;
                    case ProgressStep.Complete:
                        _msg[_activeScanner] = info.Message;
                        break;
                    case ProgressStep.Exception:
                        _msg[_activeScanner] = info.Message;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        #endregion Private methods


        #region Overrides of StorageToolOperationData

        public override void Dispose()
        {
            base.Dispose();

            DisposeControllers();

            _objectSpace.Dispose();
        }

        public override int Percent
        {
            get
            {
                var scanners = GetScanners();
                // Integer average of the scanner percentages. For example, 100, 50, 0 and 0 give
                // 150 / 4 = 37. The divisor is never zero.
                return scanners.Sum(t => t.Percent) / scanners.Count;
            }
        }

        public override void Run(string parameter)
        {
            switch (parameter)
            {
                case "scan":
                    // Returns immediately; completion is visible only through IsDone and the
                    // messages.
                    Task.Run(Scan);
                    break;
                case "repair":
                    Task.Run(Repair);
                    break;
                case "count":

                    // Runs synchronously and replaces the progress messages with the counts from
                    // the last Scan. Before any Scan, this leaves GetInfo empty.
                    _msg.Clear();

                    foreach (var item in _cnt)
                    {
                        _msg.Add(item.Key, item.Value);
                    }

                    break;
                default:
                    throw new ArgumentException("parameter");
            }
        }

        private void Scan()
        {
            // OnRepairProgressChanged ignores the Begin step, so this call changes no message.
            OnRepairProgressChanged(this, new ProgressInfo() { Message = "Objects scan begin.", Step = ProgressStep.Begin });
                        
            _msg.Clear();

            _done = false;

            var scans = GetScanners();

            try
            {
                for (var i = 0; i < scans.Count; i++)
                {
                    IScanner t = scans[i];

                    _activeScanner = i;

                    var progress = new RepairProgressController(t);
                    // A controller left from an earlier scan of the same scanner is disposed
                    // before it is replaced, so that scanner's events are not reported twice.
                    if (_controllers.TryGetValue(i, out var previous))
                    {
                        ((IDisposable)previous).Dispose();
                    }
                    _controllers[i] = progress;
                    {
                        progress.ProgressChanged += OnRepairProgressChanged;
                        try
                        {
                            progress.Scan();

                            // Line shown after a count request. For example, a scanner with three
                            // errors yields its name, then errors 3, then a carriage return.
                            _cnt[i] = $"{t.Name} errors {progress.Count}\r";
                        }
                        finally
                        {
                            progress.ProgressChanged -= OnRepairProgressChanged;
                        }
                    }
                }
            }
            finally
            {
                _done = true;

                // Filed under the last scanner index, so with four scanners it replaces the
                // message of scanner 3.
                OnRepairProgressChanged(this, new ProgressInfo() { Message = "Objects scan complete.", Step = ProgressStep.Complete });
            }
        }

        private void Repair()
        {
            OnRepairProgressChanged(this, new ProgressInfo() { Message = "Objects repair begin.", Step = ProgressStep.Begin });

            _msg.Clear();

            _done = false;

            var scans = GetScanners();

            try
            {
                for (var i = 0; i < scans.Count; i++)
                {
                    IScanner t = scans[i];
                    _activeScanner = i;

                    // Normally reuses the scan's controller. Without one, the fresh controller has
                    // no error collection, and its Repair only reports begin and complete.
                    if (!_controllers.TryGetValue(i, out var progress))
                    {
                        progress = new RepairProgressController(t);
                        _controllers[i] = progress;
                    }
                    progress.ProgressChanged += OnRepairProgressChanged;
                    try
                    {
                        progress.Repair();
                    }
                    finally
                    {
                        progress.ProgressChanged -= OnRepairProgressChanged;
                    }
                }
            }
            finally
            {
                _done = true;
                OnRepairProgressChanged(this, new ProgressInfo() { Message = "Objects repair complete.", Step = ProgressStep.Complete });
            }

            // Reached only when no scanner threw. The next GetScanners then builds new scanners,
            // and a Repair with no Scan before it finds no controllers.
            DisposeControllers();
            _scans.Clear();
        }

        public override string GetInfo()
        {
            lock (_locker)
            {
                // Concatenates the messages in scanner-index order; the carriage returns in the
                // count lines keep them apart.
                return string.Join("", _msg.OrderBy(t => t.Key).Select(t => t.Value));
            }
        }

        public override bool IsDone()
        {
            return _done;
        }

        #endregion Overrides of StorageToolOperationData
    }
}
