namespace Welletec.Polynom.Wrapper.FullMdm.Classes
{
    /// <summary>
    /// A login of the storage's database server that can be added as a user.
    /// </summary>
    public sealed class UserFromSqlData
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
