/*
 * Subtracts a fixed constant from a DateTime's ticks, giving the value LogEntry writes as rawtime.
 */
using System;

namespace Welletec.Plm.Common.Log
{
	internal static class DateTimeExtension
	{
		public static long ToFileTimeLocal(this DateTime dt)
		{
			return dt.Ticks - 504911232000000000L;
		}
	}
}
