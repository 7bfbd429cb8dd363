/*
 * Installs itself as the process-wide standard error writer when constructed. Strings passed to
 * the overridden Write and WriteLine overloads raise OnException with that text and are then
 * forwarded to the previous writer. Single characters go straight through without raising the
 * event.
 */
using MudBlazor;
using System.Text;
namespace Welletec.GARVANEX.Console.Data.ErrorHandle
{
    public class ExceptionNotificationService : TextWriter, IExceptionNotificationService
    {
        #region Fields & Properties

        private TextWriter _decorated;

        public event EventHandler<string>? OnException;
        public override Encoding Encoding => Encoding.UTF8;

        #endregion

        #region Constructor

        public ExceptionNotificationService()
        {
            // The previous writer has to be captured before SetError runs; after the swap
            // System.Console.Error returns this object, and forwarding to it would loop back here.
            _decorated = System.Console.Error;
            System.Console.SetError(this);
        }
        public override void WriteLine(string? value)
        {
            OnException?.Invoke(this, value!);
            _decorated.WriteLine(value);
        }
        public override void Write(string? value)
        {
            OnException?.Invoke(this, value!);
            _decorated.Write(value);
        }
        public override void Write(char value)
        {
            _decorated.Write(value);
        }

        #endregion
    }
}
