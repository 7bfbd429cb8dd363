/*
 * Declares a progress indicator. Start and Finish bracket the work, and Count and Position track
 * how far it has got. Execute runs an IndicatorTask, which gets a position and arguments and
 * returns an IndicatorResult. The Interceptor delegate receives IndicatorState values such as
 * Started, Finished or PositionChanged.
 */
using System;

namespace Welletec.Polynom.Common.Indicators
{
    public delegate void IndicatorInterceptor(IndicatorState state);

    public delegate IndicatorResult IndicatorTask(int position, params object[] args);

    public enum IndicatorResult : uint
    {
        Success = 0x00,
        Aborted = 0x01,
        NotTask = 0x02
    }

    public enum IndicatorState : uint
    {
        Idle = 0x00,
        Started = 0x01,
        Finished = 0x02,
        PositionChanged = 0x03
    }

    [Flags]
    public enum IndicatorOptions : uint
    {
        None = 0x00
    }

    public interface IIndicator
    {
        IndicatorInterceptor Interceptor { get; }

        int Count { get; set; }

        int Position { get; }

        IndicatorOptions Options { get; set; }

        /// <summary>
        /// Percents, Elapsed and Left are read-only; only the implementation sets them.
        /// </summary>
        int Percents { get; }

        TimeSpan Elapsed { get; }

        TimeSpan Left { get; }

        void Start();

        void Finish();

        IndicatorResult Execute(IndicatorTask task, params object[] args);
    }
}
