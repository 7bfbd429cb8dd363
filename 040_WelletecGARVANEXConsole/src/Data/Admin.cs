/*
 * Keeps the console's list of user accounts and routes account changes through one database
 * engine. The constructor takes `pgEngine` from the `WorkSpace` and registers the instance with
 * `GARVANEXScoped.Add`; `Dispose` removes it again by `Id`. `GetUsers` rebuilds `Users` from raw
 * rows. `DeleteUserAsync` relies on that list being current. Create, copy and block requests are
 * handed to the matching `UserInfo` method together with the engine. The static `GetUser` reads
 * one account by name with the same column layout and needs no instance.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data.Services;

namespace Welletec.GARVANEX.Console.Data
{
    public class Admin : GARVANEXScoped, IDisposable
    {
        public ConsolePGSQLEngine? pgEngine { get; set; }
        public bool ServiceSuperuser = false;

        public List<UserInfo> Users { get; set; } = new List<UserInfo>();

        public Admin(WorkSpace workSpace)
        {
            // Registration happens before any other setup, and `Dispose` undoes it by the same
            // `Id`, so the two must stay paired.
            Add(this);
            this.pgEngine = workSpace.PgEngine;
            CommonData.LogWarning($"New AdminService Id {Id}");
        }

        public void Dispose()
        {
            CommonData.LogInfo($"Service Admin {Id} is DISPOSED");
            GARVANEXScoped.Remove(Id);
        }

        public async Task<(bool Ok, string Message)> DeleteUserAsync(UserInfo user)
        {
            // Guard for the last `Ruler` account. The list is reloaded first so the count reflects
            // the database, not an older copy. Accounts with a different `Username` and `Ruler`
            // set are counted. Example: with `Ruler` users A and B, deleting A counts 1 and
            // proceeds, while deleting A when it is the only one counts 0 and returns false
            // without touching the database.
            if (user.Ruler)
            {
                GetUsers();
                int superuserRest = Users?.Where(u => u.Ruler && u.Username != user.Username)?.Count() ?? 0;
                if (superuserRest == 0)
                        return (false, "Нельзя удалить последнего оставшегося администратора");
            }

            return await user.DeleteUserAsync(pgEngine);
        }

        public void BlockUser(UserInfo user)
        {
            user.BlockUser(pgEngine);
        }

        public async Task<(bool Ok, string Message)> CreateUserAsync(UserInfo user, bool legalize)
        {
            return await user.CreateUserAsync(pgEngine, legalize);
        }
        /// <summary>
        /// Copying is done through `EditUserAsync`, with the source account passed as the second
        /// argument.
        /// </summary>
        public async Task<(bool Ok, string Message)> CopyUserAsync(UserInfo user, UserInfo userOriginal)
        {
            return await user.EditUserAsync(pgEngine, userOriginal);
        }
        /// <summary>
        /// `Users` is cleared first, so a null engine, a null result or zero rows leave the list
        /// empty rather than holding stale entries.
        /// </summary>
        public void GetUsers()
        {
            Users.Clear();
            if (pgEngine != null)
            {
                List<object[]>? _users = pgEngine.GetAllUsers(false);
                if (_users != null && _users.Count > 0)
                {
                    _users.ForEach(u =>
                     {
                         // Row layout: 0 id, 1 name, 2 console flag (any nonzero integer means
                         // true), 3 blocked, 4 phone, 5 settings, 6 notes, 7 email, 8 roles, 9 to
                         // 11 flags, 12 empowerment, 13 launch address, 14 and 15 sign-in and
                         // sign-out times. NULL columns take the defaults passed to the
                         // `CommonFunc` helpers. `NewData` is false because the record comes from
                         // the database.
                         UserInfo user = new UserInfo()
                         {
                             UserId = CommonFunc.DBInt(u[0], 0),
                             Username = CommonFunc.DBString(u[1], ""),
                             ConsoleUser = CommonFunc.DBInt(u[2], 0) != 0,
                             Blocked = CommonFunc.DBBool(u[3], false),
                             Phone = CommonFunc.DBString(u[4], ""),
                             Settings = CommonFunc.DBString(u[5], ""),
                             Notes = CommonFunc.DBString(u[6], ""),
                             Email = CommonFunc.DBString(u[7], ""),
                             PostgreSuperuser = CommonFunc.DBBool(u[9], false),
                             Connected = CommonFunc.DBBool(u[10], false),
                             Legalized = CommonFunc.DBBool(u[11], false),
                             Empowerment = CommonFunc.DBUInt16(u[12], 0),
                             LaunchAddress = CommonFunc.DBString(u[13], ""),
                             SigninTime = CommonFunc.DBDate(u[14], null),
                             SignoutTime = CommonFunc.DBDate(u[15], null),
                             NewData = false
                         }; ;
                         string roles = CommonFunc.DBString(u[8], "");
                         // Roles at index 8 are parsed after construction. `SplitEmpowerment` runs
                         // only after the initializer has set `Empowerment` from index 12.
                         user.SplitRoles(roles);
                         user.SplitEmpowerment();
                         Users.Add(user);
                     }
                    );
                }
            }
        }

        /// <summary>
        /// Uses the same column mapping as `GetUsers` but returns after the first row. It returns
        /// null when the engine is null or the query yields no rows.
        /// </summary>
        public static UserInfo GetUser(ConsolePGSQLEngine? pgEngine, string username)
        {
            if (pgEngine != null)
            {
                List<object[]>? _users = pgEngine.GetUserInfo(username);
                if (_users != null && _users.Count > 0)
                {
                    foreach (object[] u in _users)
                    {
                        UserInfo user = new UserInfo()
                        {
                             UserId = CommonFunc.DBInt(u[0], 0),
                             Username = CommonFunc.DBString(u[1], ""),
                             ConsoleUser = CommonFunc.DBInt(u[2], 0) != 0,
                             Blocked = CommonFunc.DBBool(u[3], false),
                             Phone = CommonFunc.DBString(u[4], ""),
                             Settings = CommonFunc.DBString(u[5], ""),
                             Notes = CommonFunc.DBString(u[6], ""),
                             Email = CommonFunc.DBString(u[7], ""),
                             PostgreSuperuser = CommonFunc.DBBool(u[9], false),
                             Connected = CommonFunc.DBBool(u[10], false),
                             Legalized = CommonFunc.DBBool(u[11], false),
                             Empowerment = CommonFunc.DBUInt16(u[12], 0),
                             LaunchAddress = CommonFunc.DBString(u[13], ""),
                             SigninTime = CommonFunc.DBDate(u[14], null),
                             SignoutTime = CommonFunc.DBDate(u[15], null),
                             NewData = false
                        };
                        string roles = CommonFunc.DBString(u[8], "");
                        user.SplitRoles(roles);
                        user.SplitEmpowerment();
                        return user;
                    }
                }
            }
            return null;
        }
    }
}
