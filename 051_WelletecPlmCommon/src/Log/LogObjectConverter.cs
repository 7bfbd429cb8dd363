/*
 * Turns a logged value into text: null becomes "{null}", an int[3] becomes "Int32[3]", and
 * anything else goes through Convert.ToString.
 */
using System;

namespace Welletec.Plm.Common.Log
{
	public static class LogObjectConverter
	{
#pragma warning disable CS8765
		public static string ToString(object obj)
		{
			if (obj == null)
				return "{null}";

			if (obj is Array arr)
				return $"{arr.GetType().GetElementType().Name}[{arr.Length}]";

			return Convert.ToString(obj);
		}
#pragma warning restore CS8765
	}
}
