/*
 * Compares two type mappings column by column, in order: the counts must match, and each position
 * needs the same name, the same column type and accessor expressions that
 * ExpressionEqualityComparer calls equal. The same columns in a different order are therefore
 * unequal. GetHashCode combines the same three parts per column, using 0 for a null name,
 * mirroring Equals.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Plm.Common.Expressions;

namespace Welletec.Plm.Common.Mapping
{
	public class TypeMappingEqualityComparer<T> : IEqualityComparer<TypeMapping<T>>
	{
		public bool Equals(TypeMapping<T>? x, TypeMapping<T>? y)
		{
			if (x.Columns.Count != y.Columns.Count)
				return false;

			for (var i = 0; i < x.Columns.Count; i++)
			{
				var xColumn = x.Columns[i];
				var yColumn = y.Columns[i];

				if (xColumn.Name != yColumn.Name ||
					xColumn.ColumnType != yColumn.ColumnType ||
					!ExpressionEqualityComparer.Default.Equals(xColumn.Accessor, yColumn.Accessor))
				{
					return false;
				}
			}

			return true;
		}

		public int GetHashCode(TypeMapping<T>? m)
		{
			return HashCodeCombiner.Combine(m.Columns.Select(c => HashCodeCombiner.Combine(c.Name?.GetHashCode() ?? 0,
																						   c.ColumnType.GetHashCode(),
																						   ExpressionEqualityComparer.Default.GetHashCode(c.Accessor))));
		}
	}
}
