/*
 * Wraps one scanner for a scan-then-repair cycle and turns the events of the scanner and of its
 * found error collection into the inherited report calls. Scan stores the collection the scanner
 * returns, and Repair fixes that collection, so Repair has work to do only after a Scan. Percent
 * follows the scanner while scanning and the collection while repairing. Dispose detaches every
 * handler from the scanner and the collection.
 */
using System;

namespace Welletec.Polynom.Api.Service.Repair.Common
{
    public class RepairProgressController : RepairAbstract, IDisposable
    {
        #region Private fields

        private readonly IScanner _scanner;

        private IErrorCollection _errorCollection;

        private bool _repair;

        #endregion Private fields

        #region Constructor

        public RepairProgressController(IScanner scanner)
        {
            _scanner = scanner;
            _scanner.ErrorFound += ScannerOnFoundedError;
            _scanner.ExceptionThrown += OnExceptionThrown;
            _scanner.OperationStarted += ScannerOnStartedOperation;
            _scanner.OperationFinished += ScannerOnFinishedOperation;
        }

        #endregion Constructor


        #region Private eventS

        private void ScannerOnFinishedOperation(string message)
        {
            OnReportComplete(message);
        }

        private void ScannerOnStartedOperation(string message)
        {
            OnReportBegin(message);
        }

        private void ScannerOnFoundedError(string obj)
        {
            OnReportError(obj);
        }
        #endregion Private eventS


        #region Private properties

        /// <summary>
        /// The setter moves the FixedError and ExceptionThrown handlers from the old collection to
        /// the new one, so a repeated Scan leaves no handlers on a discarded collection.
        /// </summary>
        private IErrorCollection ErrorCollection
        {
            get => _errorCollection;
            set
            {
                UnsubscribeErrorCollection();
                _errorCollection = value;
                SubscribeErrorCollection();
            }
        }

        private void SubscribeErrorCollection()
        {
            if (_errorCollection != null)
            {
                _errorCollection.FixedError += ErrorCollectionOnFixedError;
                _errorCollection.ExceptionThrown += OnExceptionThrown;
            }
        }

        private void UnsubscribeErrorCollection()
        {
            if (_errorCollection != null)
            {
                _errorCollection.FixedError -= ErrorCollectionOnFixedError;
                _errorCollection.ExceptionThrown -= OnExceptionThrown;
            }
        }

        #endregion Private properties


        #region Public properties

        /// <summary>
        /// Zero until a Scan has produced a collection, and also when the scanner returns null.
        /// </summary>
        public int Count => _errorCollection?.Count ?? 0;

        public string Name => _scanner.Name;

        /// <summary>
        /// Depends on the last call made: after Scan it is the scanner's value, after Repair it is
        /// the error collection's value.
        /// </summary>
        public int Percent => _repair ? _errorCollection.Percent : _scanner.Percent;

        #endregion Public properties

        #region Private methods

        private void OnExceptionThrown(Exception exception)
        {
            OnReportException(exception.Message);
        }

        private void ErrorCollectionOnFixedError(string errorType)
        {
            OnReportFix(errorType);
        }

        #endregion Private methods

        #region Public methods

        public void Scan()
        {
            _repair = false;

            ErrorCollection = _scanner.Scan();
        }

        public void Repair()
        {
            _repair = true;

            OnReportBegin("Repair " + Name + " begin.");

            // Without a prior Scan the collection is null, so only the begin and complete messages
            // are reported.
            ErrorCollection?.Repair();

            OnReportComplete("Repair " + Name + " complete.");
        }

        #endregion Public methods

        #region Implementation of IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            // Removes the handlers added in the constructor, so the scanner no longer calls into
            // this object.
            _scanner.ErrorFound -= ScannerOnFoundedError;
            _scanner.ExceptionThrown -= OnExceptionThrown;
            _scanner.OperationStarted -= ScannerOnStartedOperation;
            _scanner.OperationFinished -= ScannerOnFinishedOperation;
            UnsubscribeErrorCollection();
        }

        #endregion
    }
}
