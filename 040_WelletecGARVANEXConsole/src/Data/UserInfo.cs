/*
 * Holds a console user's profile, roles and permission bits, and runs the database statements that
 * create, delete, block and edit that user. Permissions live in the Empowerment bitmask;
 * SplitEmpowerment expands it into the RolesEmpowerment dictionary that EmpowermentInfo reads, so
 * the dictionary is current only after that call. Roles come from a comma-separated text through
 * SplitRoles, and the derived role flags read from that list. Clone and Fill copy users for
 * editing, and EditUserAsync compares the edited copy with the original so that only changed
 * fields are written.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
	public class UserInfo
    {
        [Required(ErrorMessage = "Имя пользователя не может быть пустым")]
        [MaxLength(64, ErrorMessage = "Имя пользователя не может быть длинее 64 символов")]
        public int UserId { get; set; } = 0;
        public bool Developer { get; set; } = false;
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
        public string Email { get; set; } = "";
        public string Phone { get; set; } = "";
        public string Settings { get; set; } = "";
        public string Notes { get; set; } = "";
        public bool Blocked { get; set; } = false;
        public bool NewData { get; set; } = true;
        public bool ConsoleUser { get; set; } = false;
        public bool DBOwner { get; set; } = false;
        public bool Connected { get; set; } = false;
        // Имеет явное назначение роли в панели управления
        public bool Legalized { get; set; } = false;
        public bool PostgreSuperuser { get; set; } = false;
        public List<UserRole> Roles { get; set; } = new List<UserRole>();
        public Dictionary<EMPOWERMENT, bool> RolesEmpowerment { get; set; } = new Dictionary<EMPOWERMENT, bool>();
        public ushort Empowerment { get; set; }
        public DateTime? SigninTime { get; set; }
        public DateTime? SignoutTime { get; set; }
        /// <summary>
        /// Joins the names of enabled permissions with "; " from RolesEmpowerment, so it reflects
        /// Empowerment only as of the last SplitEmpowerment.
        /// </summary>
        public string EmpowermentInfo
        {
            get
            {
                string result = "";
                foreach (var empow in RolesEmpowerment)
                {
                    if (empow.Value)
                    {
                        result += (result.Empty() ? "" : "; ") + empow.Key.ToName();
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// A user with no roles counts as read-only, and the reader role overrides any other role
        /// in Ruler and Admin below.
        /// </summary>
        public bool ReaderOnly
        {
            get
            {
                return Roles.Contains(UserRole.garvanexReader) || Roles.Count == 0;
            }
        }
        public bool Ruler
        {
            get
            {
                return Roles.Contains(UserRole.garvanexRuler) && !Roles.Contains(UserRole.garvanexReader);
            }
        }
        public bool Admin
        {
            get
            {
                return Roles.Contains(UserRole.garvanexAdmin) && !Roles.Contains(UserRole.garvanexReader);
            }
        }
        /// <summary>
        /// Sum of the roles' enum values; for example roles with values 1 and 4 give 5, and
        /// different sets give different sums only when the values are distinct powers of two.
        /// </summary>
        public int RoleIndex
        {
            get
            {
                int index = 0;
                if (Roles.Count() > 0)
                {
                    Roles.ForEach(r => index += (int)r);
                }
                return index;
            }
        }
        public string LaunchAddress { get; set; } = string.Empty;
        /// <summary>
        /// Names are sorted before joining, so the same set always gives the same text whatever the
        /// list order.
        /// </summary>
        public string RoleName()
        {
            if (Roles.Count() > 0)
            {
                string result = "";
                Roles.OrderBy(r => r.ToName()).ToList().ForEach(r =>
                {
                    if (!string.IsNullOrEmpty(result)) result += ",";
                    result += r.ToName();
                });
                return result;
            }
            else
            {
                return "No roles in DB";
            }
        }
        /// <summary>
        /// Example: rule value 3 gives mask 8; with Empowerment 10 (binary 1010) that bit is set,
        /// so the result is true. Only rule values 0 to 15 fit the 16-bit mask.
        /// </summary>
        public bool GetEmpowerment(EMPOWERMENT rule)
        {
            return ((Empowerment & (1 << (ushort)rule)) > 0);
        }
        public void SetEmpowerment(EMPOWERMENT rule, bool value)
        {
            if (value)
            {
                Empowerment = (ushort)(Empowerment | (1 << (ushort)rule));
            }
            else
            {
                // Clears the bit with the inverted mask and leaves the other bits unchanged.
                Empowerment = (ushort)(Empowerment & ~(1 << (ushort)rule));
            }
        }
        /// <summary>
        /// Builds a fresh dictionary with one entry for every enum value, so removed permissions
        /// show as false rather than missing.
        /// </summary>
        public void SplitEmpowerment()
        {
            RolesEmpowerment = new Dictionary<EMPOWERMENT, bool>();
            foreach (EMPOWERMENT en in Enum.GetValues(typeof(EMPOWERMENT)))
            {
                RolesEmpowerment.Add(en, GetEmpowerment(en));
            }
        }

        /// <summary>
        /// Tokens are trimmed and matched case-sensitively to enum names; unknown tokens are
        /// ignored, duplicates give one entry, and roles are added in enum order. An empty string
        /// gives one empty token, so the list stays empty and the result is false.
        /// </summary>
        public bool SplitRoles(string sRoles)
        {
            Roles.Clear();
            string[] arroles = sRoles.Split(",");
            if (arroles.Count() > 0)
            {
                foreach (UserRole role in Enum.GetValues(typeof(UserRole)))
                {
                    string strRole = role.ToString();
                    foreach (string r in arroles)
                    {
                        if (r.Trim().Equals(strRole))
                        {
                            Roles.Add(role);
                            break;
                        }
                    }
                }
            }
            return (Roles.Count() > 0);
        }
        /// <summary>
        /// The clone gets its own Roles list and a dictionary rebuilt from the mask; Password,
        /// Developer, Legalized and the session fields are not copied.
        /// </summary>
        public UserInfo Clone()
        {
            UserInfo clon = new UserInfo
            {
                Username = this.Username,
                Email = this.Email,
                Phone = this.Phone,
                Notes = this.Notes,
                Settings = this.Settings,
                Blocked = this.Blocked,
                ConsoleUser = this.ConsoleUser,
                UserId = this.UserId,
                PostgreSuperuser = this.PostgreSuperuser
            };
            this.Roles.ForEach(r => clon.Roles.Add(r));
            clon.Empowerment = this.Empowerment;
            clon.SplitEmpowerment();
            return clon;
        }
        /// <summary>
        /// Copies editable profile fields and roles only; UserId, Password and Empowerment of this
        /// instance stay as they were.
        /// </summary>
        public void Fill(UserInfo useri)
        {
            this.Username = useri.Username;
            this.Email = useri.Email;
            this.Phone = useri.Phone;
            this.Notes = useri.Notes;
            this.Settings = useri.Settings;
            this.Blocked = useri.Blocked;
            this.Roles.Clear();
            useri.Roles.ForEach(r => this.Roles.Add(r));
        }
        public async Task<(bool, string)> CreateUserAsync(ConsolePGSQLEngine peng, bool legalize = false)
        {
            return await peng.AddUserAsync(this, legalize);
        }
        /// <summary>
        /// The console record is deleted first, then its id is queried again; only a result of zero
        /// or less counts as deleted, because a null result compares false and takes the failure
        /// branch.
        /// </summary>
        public async Task<(bool, string)> DeleteUserAsync(ConsolePGSQLEngine peng)
        {
            var dbOwner = peng.GetDBOwner();
            if (dbOwner == this.Username)
            {
                return (false, $"Пользователь {this.Username} является владельцем базы данных");
            }
            if (this.Username == "postgres")
            {
                return (false, $"Невозможно удаление пользователя postgres.");
            }
            var SQL = $"DELETE FROM console_users WHERE id = {this.UserId}; ";
            var result = await peng.ExecuteSQLAsync(SQL, null);
            var msg = result.Item3;
            int? dbId = await peng.GetIntAsync($"SELECT id FROM console_users WHERE id = {this.UserId}");
            if (dbId <= 0)
            {
                // Запись о пользователе БД удалена - пользователь должен быть удален и в PostgreSQL
                var revokeResult = await peng.RevokeAllAsync(Username, true);
                if (!Legalized)
                {
                    // Doubling embedded double quotes keeps the name a single quoted identifier in
                    // the statements below.
                    var quotedName = Username?.Replace("\"", "\"\"");
                    List<string> SQLs = new List<string>();
                    SQLs.Add($"ALTER ROLE \"{quotedName}\" NOLOGIN NOCREATEROLE;");
                    SQLs.Add($"DROP ROLE \"{quotedName}\";");
                    result = await peng.ExecuteBatchAsync("DeleteUser", SQLs, null);
                    // Errors from removing the role are added to the message, but the method still
                    // reports success because the console record is already gone.
                    if (!result.Item2) msg += (msg.Empty() ? "" : "\n") + result.Item3;
                }
                return (true, msg);
            }
            else
            {
                return (false, msg.Empty() ? "Ошибка удаления пользователя" : msg);
            }
        }
        public void BlockUser(ConsolePGSQLEngine peng)
        {
            // Changes only the console_users flag; the database role keeps its login.
            peng.ExecuteScalar(new Npgsql.NpgsqlCommand($"UPDATE console_users SET blocked = true WHERE id = {this.UserId}; "));
        }
        /// <summary>
        /// Only fields that differ from the original produce UPDATE statements; login is always
        /// re-enabled, so saving also unblocks the database role.
        /// </summary>
        public async Task<(bool, string)> EditUserAsync(ConsolePGSQLEngine peng, UserInfo userOriginal)
        {
            var quotedName = Username?.Replace("\"", "\"\"");
            List<string> changeCommands = new List<string>();
            if (!userOriginal.Email.Equals(Email))
                changeCommands.Add($"UPDATE console_users SET email = '{Email.SQLEscape()}' WHERE id = {UserId};");
            if (!userOriginal.Phone.Equals(Phone))
                changeCommands.Add($"UPDATE console_users SET phone = '{Phone.SQLEscape()}' WHERE id = {UserId};");
            if (!userOriginal.Notes.Equals(Notes))
                changeCommands.Add($"UPDATE console_users SET notes = '{Notes.SQLEscape()}' WHERE id = {UserId};");
            if (userOriginal.Empowerment != Empowerment)
            {
                changeCommands.Add($"UPDATE console_users SET empowerment = {Empowerment} WHERE id = {UserId};");
            }
            changeCommands.Add($"ALTER ROLE \"{quotedName}\" LOGIN;");
            // An empty password means leave it unchanged, so there is no way to set an empty
            // password.
            if (!string.IsNullOrEmpty(this.Password))
                if (!userOriginal.Password.Equals(Password))
                    changeCommands.Add($"ALTER ROLE \"{quotedName}\" WITH PASSWORD '{Password.SQLEscape()}';");
            // One UPDATE per held role in enum order, so the dbrole column ends up holding the
            // last held role in that order.
            foreach (UserRole role in Enum.GetValues(typeof(UserRole)))
            {
                if (this.Roles.Contains(role))
                {
                    changeCommands.Add($"UPDATE console_users SET dbrole = '{role.ToString()}' WHERE id = {UserId};");
                }
            }
            var changeResult = await peng.ExecuteBatchAsync("DeleteUser", changeCommands, null);
            return (changeResult.Item2, changeResult.Item3);
        }
    }
}
