/*
 * Carries a user name together with an IsWindowsAutorization flag, both fixed at construction.
 */
namespace Welletec.Polynom.Api.DataContract.Struct
{
    public class UserFromSqlData
    {
        public UserFromSqlData(string name, bool isWindowsAutorization)
        {
            Name = name;
            IsWindowsAutorization = isWindowsAutorization;
        }

        public string Name { get; }

        public bool IsWindowsAutorization { get; }
    }
}
