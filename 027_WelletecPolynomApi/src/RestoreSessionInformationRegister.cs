using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools.User;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Remembers which user signed in to which storage ("remember me"). Each entry is a line
    /// "hash;user;storage id;UTC ticks" in the data folder; entries older than the keep period are
    /// dropped whenever a session is registered. No password is written.
    /// </summary>
    internal static class RestoreSessionInformationRegister
    {
        private static readonly TimeSpan KeepPeriod = TimeSpan.FromDays(30);
        private static readonly object Locker = new();

        private static string FileName => Path.Combine(Environment.DataPath, "RememberedSessions.txt");

        public static Guid RegisterSessionAndClearOutDated(UserAccount userAccount, SessionDefinition sessionDefinition)
        {
            var hash = GetHash(userAccount, sessionDefinition);
            var now = DateTime.UtcNow;
            Update(lines => lines
                .Where(l => l.Hash != hash && now - l.Time < KeepPeriod)
                .Append((hash, userAccount?.UserName ?? "", sessionDefinition.StorageId, now)));
            return hash;
        }

        public static Guid ForgetSession(UserAccount userAccount, SessionDefinition sessionDefinition)
        {
            var hash = GetHash(userAccount, sessionDefinition);
            Update(lines => lines.Where(l => l.Hash != hash));
            return Guid.Empty;
        }

        private static Guid GetHash(UserAccount userAccount, SessionDefinition sessionDefinition)
        {
            return FastMd5.CalculateToGuid(System.Text.Encoding.UTF8.GetBytes(
                $"{userAccount?.UserName}|{userAccount?.IntegratedSecurity}|{sessionDefinition.StorageId}"));
        }

        private static void Update(Func<IEnumerable<(Guid Hash, string User, Guid Storage, DateTime Time)>,
            IEnumerable<(Guid Hash, string User, Guid Storage, DateTime Time)>> change)
        {
            lock (Locker)
            {
                var lines = File.Exists(FileName)
                    ? File.ReadAllLines(FileName).Select(l => l.Split(';')).Where(p => p.Length == 4)
                        .Select(p => (Guid.Parse(p[0]), p[1], Guid.Parse(p[2]), new DateTime(long.Parse(p[3]), DateTimeKind.Utc)))
                        .ToList()
                    : [];
                Directory.CreateDirectory(Path.GetDirectoryName(FileName)!);
                File.WriteAllLines(FileName, change(lines).Select(l => $"{l.Hash};{l.User};{l.Storage};{l.Time.Ticks}"));
            }
        }
    }
}
