/*
 * Times a code section when Environment.ProfileLog is on. The constructor logs entry, each Log
 * call reports the time since the previous mark, and Dispose reports the whole span. When the flag
 * is off, nothing is logged.
 */
using System;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Log
{
    public class ProfileLogger : IDisposable
    {
        #region Fields

        private readonly string _section;
        private readonly DateTime _startDateTime;

        private DateTime _dateTime;

        private readonly bool _profile;

        #endregion

        #region Constructor

        public ProfileLogger(string section)
        {
            _profile = Environment.ProfileLog;

            if (!_profile) return;

            _startDateTime = _dateTime = DateTime.UtcNow;

            _section = section;

            Logger.Current.Info("EnterSection " + _section);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Фиксирует текущую дату.
        /// </summary>
        public void Log(string s)
        {
            if (!_profile) return;

            // {0:c} is the TimeSpan constant format, e.g. "00:00:02.5000000". If the section is
            // created at t, a Log call at t+2 s reports 2 s and one at t+5 s reports 3 s.
            Logger.Current.Info(string.Format("Duration: {0:c} {1} {2}",
                DateTime.UtcNow - _dateTime, _section, s));

            _dateTime = DateTime.UtcNow;
        }

        #endregion

        #region Implementation of IDisposable

        private bool _disposed;

        /// <summary>
        /// Фиксирует продолжительность секции с момента ее стартаю
        /// </summary>
        public void Dispose()
        {
            if (_disposed) return;

            _disposed = true;

            if (!_profile) return;

            // Rewinding to the start makes the exit entry show the full span since construction, 5
            // s in the example for Log.
            _dateTime = _startDateTime;

            Log("ExitSection");
        }

        #endregion
    }
}
