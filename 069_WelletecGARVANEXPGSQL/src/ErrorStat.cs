/*
 * Holds a count of errors for one error code, with a date that defaults to the current day when
 * the object is created.
 */
using System;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Статистика ошибок
    /// </summary>
    public class ErrorStat
    {
        public long ErrorCode
        {
            get; set;
        }
        public int ErrorCount
        {
            get; set;
        }
        public DateTime ErrorDate
        {
            get; set;
        } = DateTime.Today;
    }
}
