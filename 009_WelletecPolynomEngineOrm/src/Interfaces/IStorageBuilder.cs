using System;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	/// <summary>
	/// Sets up and tears down the whole storage structure.
	/// </summary>
	public interface IStorageBuilder
	{
		IDriver Driver { get; }
		IDatabaseTools DatabaseTools { get; }
		IDatabase Database { get; }
		ISchema Schema { get; }

		/// <summary>
		/// Create returns the Guid that identifies the new storage.
		/// </summary>
		Guid Create();

		/// <summary>
		/// Необходимо вызывать после удаления хранилища.
		/// </summary>
		void Drop();
	}
}
