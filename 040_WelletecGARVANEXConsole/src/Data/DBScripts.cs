/*
 * Manages the SQL scripts for database setup. DBScripts gathers file paths and checks that every
 * one exists on disk. DBScript loads a named script through ResourceService and keeps any load
 * failure in Error instead of throwing. Execute then fills placeholders such as %dbname% with the
 * given values and runs the text through the engine, treating a non-empty PostgresExceptionMessage
 * as failure.
 */
using System.Collections.Generic;
using System.IO;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
    public class DBScripts
    {
        public List<string> scripts = new List<string>();
        public DBScripts() { }
        public void Add(string scriptPath) 
        {
            scripts.Add(scriptPath);
        }
        /// <summary>
        /// Stops at the first missing file and returns a message that names its path. An empty list
        /// returns (true, "").
        /// </summary>
        public (bool, string) AllExists() 
        {
            foreach(string script in scripts) 
            {
                if(!File.Exists(script))
                    return (false, "Не найден скрипт " + script);
            }
            return (true, string.Empty);
        }
    }

    public class DBScript
    {
        public ConsolePGSQLEngine PgEngine { get; set; }
        public string Error { get; set; } = string.Empty;
        public string Script { get; set; } = string.Empty;
        public DBScript(string scriptName, ConsolePGSQLEngine pgEngine) 
        {
            PgEngine = pgEngine;
            // A load failure does not escape the constructor. The message is kept in Error so that
            // Execute can refuse to run.
            try
            {
                Script = ResourceService.GetScript(scriptName);
            }
            catch (System.Exception ex) 
            {
                Error = ex.Message;
            }
        }
        public (bool success, string errorMessage) Execute(string db, string username, string password, string admin) 
        {
            // If the script loaded as empty without an exception, the error text returned is empty
            // too.
            if(Script.Empty() || !Error.Empty())
                return (false, Error);

            string script = Script;
            // A placeholder whose value is empty stays in the script text as written.
            if (!db.Empty())
                script = script.Replace("%dbname%", db);
            if (!username.Empty())
                script = script.Replace("%username%", username);
            // Only the password goes through SQLEscape. The other values are inserted as given.
            if (!password.Empty())
                script = script.Replace("%userpassword%", password.SQLEscape());
            if(!admin.Empty())
                script = script.Replace("%adminusername%", admin);

            // The engine's return value is not checked. Success is decided only by whether
            // PostgresExceptionMessage is empty afterwards.
            PgEngine.ExecuteNoQuery(script, "", "", null);
            if (!string.IsNullOrEmpty(PgEngine.PostgresExceptionMessage))
            {
                return (false, PgEngine.PostgresExceptionMessage);
            }
            return (true, string.Empty);
        }
    }
}
