/*
 * Holds the outcome of an operation as a status, a message text and optional error details. Each
 * helper overwrites Text and Status in place. Only the four-argument Error also sets ErrorMessage
 * and StackTraceInfo, so the other calls keep any earlier error details.
 */
namespace Welletec.GARVANEX.WinRepo.Common
{
    public class ResultInfo
    {
        public ResultStatus Status { get; set; }
        public string Text { get; set; } = "";
        public string ErrorMessage { get; set; } = "";
        public string StackTraceInfo { get; set; } = "";
        public ResultInfo()
        {
            Text = "";
            Status = ResultStatus.OK;
        }
        public ResultInfo(string text, ResultStatus status)
        {
            Text = text;
            Status = status;
        }
        public void Error(string text)
        {
            Text = text;
            Status = ResultStatus.Error;
        }
        public void Error(string text, string err, string stack)
        {
            Text = text;
            Status = ResultStatus.Error;
            ErrorMessage = err;
            StackTraceInfo = stack;
        }
        public void Info(string text)
        {
            Text = text;
            Status = ResultStatus.Info;
        }
        public void Exlamation(string text)
        {
            Text = text;
            Status = ResultStatus.Exlamation;
        }
    }
    /// <summary>
    /// OK is the first member and is what the parameterless constructor sets.
    /// </summary>
    public enum ResultStatus
    {
        OK,
        Error,
        Info,
        Exlamation
    }
}
