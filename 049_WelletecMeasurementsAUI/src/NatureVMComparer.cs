/*
 * Orders natures by Name and then by Id, both with culture-invariant comparison, so equal names
 * still get a stable order; null sorts after non-null.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Measurements.AUI
{
	internal class NatureVMComparer : IComparer<NatureVM>
	{
		public int Compare(NatureVM x, NatureVM y)
		{
			if (x == null && y == null)
			{
				return 0;
			}

			if (x != null && y == null)
			{
				return -1;
			}

			if (x == null)
			{
				//x == null, y != null
				return 1;
			}

			int result = string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
			if (result == 0)
			{
				result = string.Compare(x.Id, y.Id, StringComparison.InvariantCulture);
			}
			return result;
		}
	}
}
