/*
 * Describes an index on Table: key columns, included columns added separately, clustered, unique
 * and custom flags, and a compression setting. Rename changes its name after creation.
 */
using Welletec.Polynom.Engine.Orm.Enums;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IIndex : IRelationalElement
	{
		ITable Table { get; }
		List<IColumn> Columns { get; }

		bool IsClustered { get; set; }
		bool IsUnique { get; set; }
		bool IsCustom { get; set; }
		TypeIndexCompression Compression { get; set; }

		void AddColumn(IColumn column);
		void AddColumns(IEnumerable<IColumn> columns);
		void AddIncludeColumn(IColumn column);
		void Rename(string newName);
	}
}
