/*
 * Runs one external command through a ProcessWrapper and passes its events on to the caller. The
 * flag fixed at construction picks the asynchronous or the synchronous wrapper path. Non-empty
 * output text goes to the output delegate. Error text goes to both the error delegate and
 * ErrorNotify, with the text as sender. Exit, stop and dispose of the wrapper all surface as
 * ExitedNotify, so a normal synchronous run raises it twice: once on exit and again when the
 * wrapper disposes itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common
{
  public class ProcessQuery
  {
    private readonly bool RunAsync;

    public delegate void ErrorHandler(string s);

    public delegate void OutputHandler(string s);

    public ProcessQuery(bool runAsync)
    {
      RunAsync = runAsync;
    }

    public static bool NoConsole => ProcessSettings.NoConsoleOutput;

    public event EventHandler ExitedNotify;

    public event EventHandler ErrorNotify;

    public event EventHandler OutputNotify;

    public async Task StartProcess(string sourceInfo, string command, string args, int secTimeout,
      bool unix, (bool writeConsoleStart, bool writeConsoleOutput) writeConsole, string hidePassword, OutputHandler outputHandler,
      ErrorHandler errorHandler, CancellationToken externalCancellationToken = default)
    {
      try
      {
        // The unix flag is passed through, so StartProcess and StartProcessAsync set CultureEncoding
        // on the output streams only for non-unix hosts.
        var pw = new ProcessWrapper(sourceInfo, command, args, secTimeout, unix, writeConsole: writeConsole, hidePassword: hidePassword);
        pw.ExitedNotify += (sender, eventArgs) => { ExitedNotify?.Invoke(sender, eventArgs); };
        pw.StoppedNotify += (sender, eventArgs) => { ExitedNotify?.Invoke(sender, eventArgs); };
        pw.DisposedNotify += (sender, eventArgs) => { ExitedNotify?.Invoke(sender, eventArgs); };
        pw.ErrorNotify += (sender, eventArgs) =>
        {
          var s = sender as string;
          if (s != null)
          {
            errorHandler?.Invoke(s);
            ErrorNotify?.Invoke(s, eventArgs);
          }
        };
        pw.OutputNotify += (sender, eventArgs) =>
        {
          var s = sender as string;
          if (s != null && !s.Empty()) outputHandler(s);
        };
        // StartProcessAsync reports output line by line while the child runs, and StartProcess
        // reports it once per stream after exit. TimeoutNotify is not forwarded, so a caller sees
        // a timeout only through the ExitedNotify that follows disposal.
        if (RunAsync) await pw.StartProcessAsync(externalCancellationToken);
        else pw.StartProcess(externalCancellationToken);
      }
      catch (Exception e)
      {
        // An exception that reaches here reports its message through ErrorNotify only, skipping
        // errorHandler, and is followed by an ExitedNotify whose sender is this object.
        ErrorNotify?.Invoke(e.Message, EventArgs.Empty);
        ExitedNotify?.Invoke(this, EventArgs.Empty);
      }
    }
  }
}
