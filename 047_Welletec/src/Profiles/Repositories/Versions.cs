namespace Welletec.Profiles.Repositories
{
    internal static class Versions
    {
        public static readonly VersionInfo Release2018 = new(2, 0, 0, 0);

        public static readonly VersionInfo Release20182 = new(3, 0, 0, 0);

        public static readonly VersionInfo Release2022 = new(3, 1, 0, 0);

        public static readonly VersionInfo Current = Release2022;
    }
}
