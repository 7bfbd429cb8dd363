using System;

namespace Welletec.Polynom.Api.Service.Repair
{
    /// <summary>
    /// Один шаг хода сканирования или исправления целостности.
    /// </summary>
    public class ProgressInfo
    {
        public ProgressStep Step { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Сообщает о ходе сканирования и исправления целостности через событие ProgressChanged.
    /// </summary>
    public abstract class RepairAbstract
    {
        public event EventHandler<ProgressInfo> ProgressChanged;

        protected void OnReportBegin(string message) => Report(ProgressStep.Begin, message);

        protected void OnReportComplete(string message) => Report(ProgressStep.Complete, message);

        protected void OnReportError(string message) => Report(ProgressStep.Error, message);

        protected void OnReportException(string message) => Report(ProgressStep.Exception, message);

        protected void OnReportFix(string message) => Report(ProgressStep.Fix, message);

        private void Report(ProgressStep step, string message)
        {
            ProgressChanged?.Invoke(this, new ProgressInfo { Step = step, Message = message });
        }
    }
}
