/*
 * Orders natures so that each sub-nature follows its parent. Top-level natures compare by name and
 * then Id, a sub-nature compared with a nature outside its family stands in for its parent, and
 * siblings compare with each other. For example, "Width" under "Length" compares as "Length"
 * against "Mass", so it sorts before "Mass".
 */
using System;
using System.Collections.Generic;

namespace Welletec.Measurements.AUI
{
	internal class NatureVMHierarchyComparer : IComparer<NatureVM>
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

			//x != null, y != null
			if (x.Parent == null && y.Parent != null)
			{
				// A parent always sorts before its own children.
				if (x == y.Parent)
				{
					return -1;
				}

				return SimpleCompare(x, y.Parent);
			}
			else if (x.Parent != null && y.Parent == null)
			{
				if (x.Parent == y)
				{
					return 1;
				}

				return SimpleCompare(x.Parent, y);
			}
			else if (x.Parent != null && y.Parent != null)
			{
				if (x.Parent == y.Parent)
				{
					return SimpleCompare(x, y);
				}

				// Sub-natures of different parents are ordered by their parents, keeping each
				// family together.
				return SimpleCompare(x.Parent, y.Parent);
			}

			//x.Parent == null && y.Parent == null
			return SimpleCompare(x, y);
		}

		private static int SimpleCompare(NatureVM x, NatureVM y)
		{
			int result = string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
			if (result == 0)
			{
				result = string.Compare(x.Id, y.Id, StringComparison.InvariantCulture);
			}
			return result;
		}
	}
}
