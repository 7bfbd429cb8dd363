/*
 * Immutable bundle of the storage name and credentials that Run receives, passed on to the
 * protected helpers of MinorMigration.
 */
namespace Welletec.Polynom.FastMigration.Contracts
{
    public struct PolynomMigrationInfo
    {
        public readonly string StorageName;
        public readonly string UserName;
        public readonly string Password;

        public PolynomMigrationInfo(string storageName, string userName, string password)
        {
            StorageName = storageName;
            UserName = userName;
            Password = password;
        }
    }
}
