using System;
using System.Collections.Generic;

namespace Welletec.Data.Manipulation
{
    /// <summary>
    /// Canceled, Success, Warning and Error are final states; Waiting and Running are not.
    /// </summary>
    public enum OperationState
    {
        Waiting,     // операция не начала работу
        Running,     // операция выполняется
        Canceled,    // работа операции была прервана
        Success,     // операция успешно завершена
        Warning,     // операция выполнена, но есть предупреждения
        Error,       // выполнение операции было прервано вследствие ошибки
    }

    /// <summary>
    /// A long-running job that can be observed; it may hold sub-operations and point to an Owner.
    /// </summary>
    public interface IObservableOperation
    {
        /// <summary>
        /// Progress can be read as CurrentStep compared with StepsCount; for example, step 3 of 12
        /// is 25 percent.
        /// </summary>
        long CurrentStep { get; }
        string Description { get; }
        IEnumerable<string> Messages { get; }
        IEnumerable<IObservableOperation> Operations { get; }
        IObservableOperation Owner { get; }
        OperationState State { get; }
        long StepsCount { get; }
        void Start();
        void Stop();
        /// <summary>
        /// Raised each time CurrentStep changes, so the UI can refresh its progress display.
        /// </summary>
        event EventHandler CurrentStepChanged;
        event EventHandler StateChanged;
    }
}
