/*
 * Immutable carrier for the storage name and credentials that the MinorMigration helpers read to
 * open an object space or SQL access.
 */
namespace Welletec.Polynom.FastMigration.Contracts
{
	public struct PolynomMigrationInfo
	{
		public PolynomMigrationInfo(string storageName, string userName, string password)
		{
			StorageName = storageName;
			UserName = userName;
			Password = password;
		}

		public readonly string StorageName;

		public readonly string UserName;

		public readonly string Password;
    }
}
