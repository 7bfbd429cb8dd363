using System.Collections.Generic;

namespace Welletec.Plm.Common
{
	/// <summary>
	/// Folds several hash codes into one; the order of the values matters.
	/// </summary>
	public static class HashCodeCombiner
	{
		public static int Combine(params int[] hashCodes) => Combine((IEnumerable<int>)hashCodes);

		public static int Combine(IEnumerable<int> hashCodes)
		{
			unchecked
			{
				var hash = 17;
				foreach (var h in hashCodes)
					hash = hash * 31 + h;
				return hash;
			}
		}
	}
}
