/*
 * Runs a step task Count times while tracking Position and reporting Started, PositionChanged and
 * Finished to an interceptor, and derives a percentage, elapsed time and remaining time from
 * Position, Count and the time Start was called. Count and Options accept new values only while
 * State is Idle.
 */
using System;

namespace Welletec.Polynom.Common.Indicators
{
    public class CustomIndicator : IIndicator
    {
        private DateTime _started;
        private int _count;
        private IndicatorOptions _options;

        public CustomIndicator(IndicatorInterceptor interceptor)
        {
            Options = IndicatorOptions.None;
            State = IndicatorState.Idle;
            // A null interceptor becomes a no-op, so later calls to Interceptor need no null
            // check.
            Interceptor = interceptor ?? DummyInterceptor;
            Position = 0;
        }
        public int Count
        {
            get => _count;
            // Assignments made when State is not Idle are silently ignored.
            set
            {
                if (State == IndicatorState.Idle)
                {
                    _count = value;
                }
            }
        }

        public int Position { get; private set; }

        public IndicatorOptions Options
        {
            get => _options;
            set
            {
                if (State == IndicatorState.Idle)
                {
                    _options = value;
                }
            }
        }

        public IndicatorState State { get; private set; }

        public IndicatorInterceptor Interceptor { get; private set; }

        public virtual int Percents
        {
            get
            {
                // Truncates toward zero; e.g. Position 3 of Count 8 gives 37.5, so 37. A Count of
                // zero or less gives 0 instead of dividing by zero.
                return Count <= 0 ? 0 : (int)(((double)Position / Count) * 100);
            }
        }

        public virtual TimeSpan Elapsed
        {
            get
            {
                // _started is set only by Start, so before Start this measures from the default
                // DateTime.
                return DateTime.Now - _started;
            }
        }
        public virtual TimeSpan Left
        {
            get
            {
                if (Position > 0 && Count > 0)
                {
                    // Average ticks per finished step times the steps left; e.g. 4 steps in 2 s of
                    // Count 10 gives 0.5 s each, so 3 s for the remaining 6.
                    long ticksForOne = Elapsed.Ticks / Position;
                    return TimeSpan.FromTicks((Count - Position) * ticksForOne);
                }
                else
                {
                    return TimeSpan.MaxValue;
                }
            }

        }
        private void DummyInterceptor(IndicatorState state)
        {
        }

        public virtual void Start()
        {
            _started = DateTime.Now;
            Interceptor(IndicatorState.Started);
        }
        public virtual void Finish()
        {
            Interceptor(IndicatorState.Finished);
        }

        public IndicatorResult Execute(IndicatorTask task, params object[] args)
        {
            // A null task returns NotTask without calling Start, Finish or the interceptor.
            IndicatorResult ret = IndicatorResult.NotTask;
            if (task != null)
            {
                ret = IndicatorResult.Success;
                Start();
                // With Count of zero or less the task never runs, yet Start and Finish still fire
                // and Success is returned.
                for (int i = 0; i < Count; i++)
                {
                    ret = task(i, args);
                    if (ret == IndicatorResult.Aborted)
                    {
                        // On Aborted, Position is not advanced for that step, Finish still runs
                        // and Aborted is returned.
                        break;
                    }
                    // Position holds the number of finished steps, so after the full run it
                    // equals Count.
                    Position = i + 1;
                    Interceptor(IndicatorState.PositionChanged);
                }
                Finish();
            }
            return ret;
        }
    }
}
