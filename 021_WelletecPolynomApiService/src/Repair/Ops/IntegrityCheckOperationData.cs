/*
 * Runs an integrity scan or repair over an object space as a pollable storage-tool operation. The
 * constructor builds a RepairCoreObjectSchema and subscribes to its progress events. Run starts a
 * scan or repair on a background task, or computes an error count at once. The progress handler
 * records the latest message and a done flag under a lock, and callers poll GetInfo, IsDone and
 * Percent to follow the work. Disposing the operation also disposes the object space it was given.
 */
using Welletec.Polynom.Api.Service.Repair.Schema;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using System;
using System.Threading.Tasks;

using Welletec.Polynom.Api.Service.Internal.StorageTool;

namespace Welletec.Polynom.Api.Service.Repair.Ops
{
    internal class IntegrityCheckOperationData : StorageToolOperationData
    {
        private readonly IObjectSpace _objectSpace;
        private readonly RepairCoreObjectSchema _repairSchema;
        private string _msg;
        private bool _isDone;
        /// <summary>
        /// Guards _msg and _isDone, which the progress handler writes from the task thread while
        /// GetInfo reads them from the polling side.
        /// </summary>
        private readonly object _locker = new object();

        public IntegrityCheckOperationData(int id, IObjectSpace objectSpace) : base(id)
        {
            _objectSpace = objectSpace;
            _repairSchema = new RepairCoreObjectSchema(objectSpace, new ScannerAssociations(objectSpace));
            // Without this subscription no progress step reaches _msg or _isDone, so GetInfo and
            // IsDone would never show a running scan or repair.
            _repairSchema.ProgressChanged += OnRepairProgressChanged;
        }

        private void OnRepairProgressChanged(object sender, ProgressInfo info)
        {
            lock (_locker)
            {
                // Begin, InProcess and Fix clear the done flag, and Complete and Exception set it.
                // InProcess, Complete and Exception keep their message. Error changes nothing, and
                // an unlisted step throws inside the event call.
                switch (info.Step)
                {
                    case ProgressStep.Begin:
                        _isDone = false;
                        break;
                    case ProgressStep.InProcess:
                        _isDone = false;
                        _msg = info.Message;
                        break;
                    case ProgressStep.Error:
                        break;
                    case ProgressStep.Complete:
                        _isDone = true;
                        _msg = info.Message;
                        break;
                    case ProgressStep.Fix:
                        _isDone = false;
                        break;
                    case ProgressStep.Exception:
                        _isDone = true;
                        _msg = info.Message;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The object space passed to the constructor is owned from then on and disposed here,
            // so the caller must not use it afterwards.
            _objectSpace.Dispose();
        }

        public override int Percent => _repairSchema.Percent;

        /// <summary>
        /// Scan and repair return as soon as their task is queued, so the result must be polled,
        /// while count sets its message before returning.
        /// </summary>
        public override void Run(string parameter)
        {
            _isDone = false;
            switch (parameter)
            {
                case "scan":
                    Task.Run(() =>
                    {
                        _repairSchema.Scan();
                    });
                    break;
                case "repair":
                    Task.Run(() =>
                    {
                        _repairSchema.Repair();
                    });
                    break;
                case "count":
                    // For example, a schema named "Core" with 3 errors gives "Core errors 3",
                    // which GetInfo then returns.
                    _msg = $"{_repairSchema.Name} errors {_repairSchema.Count}";
                    break;
                default:
                    // Any other value, null included, throws, and the exception message is the
                    // literal text "parameter".
                    throw new ArgumentException(nameof(parameter));
            }
        }

        public override string GetInfo()
        {
            lock (_locker)
            {
                return _msg;
            }
        }

        public override bool IsDone()
        {
            return _isDone;
        }
    }
}
