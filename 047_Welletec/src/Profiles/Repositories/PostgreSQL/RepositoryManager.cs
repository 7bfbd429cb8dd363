/*
 * Creates, versions and migrates a PostgreSQL profile store reached through one connection string.
 * GetVersion and Create first connect to the "postgres" maintenance database with the same host,
 * credentials and port to see whether the target database exists, and then work inside the target.
 * Update calls GetVersion and chooses a migration by major version. One migration moves data from
 * the legacy SECTION, KEY and *_VALUE tables into Profiles, Nodes, Parameters and the per-type
 * value tables. The other takes a 3.x store to 3.1 with a fixed SQL script. Both run on a single
 * connection opened by Update, and each step relies on the statements before it having run.
 */
using Welletec.Data;
using Welletec.Extensions;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Welletec.Profiles.Repositories.PostgreSQL;

internal class RepositoryManager : IRepositoryManager
{
    private readonly string _ConnectionString;

    public RepositoryManager(string connectionString)
	{
        // Rejecting null or whitespace here means every later Parse or connection call gets a
        // non-empty string.
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
        }
        _ConnectionString = connectionString;
	}

    /// <summary>
    /// Returns (-1, 0) when the database is missing, or when it has Profiles but no Metadata table.
    /// Returns Versions.Release2018 when it has SECTION but no Profiles, a default VersionInfo when
    /// it has neither, and (0, 0) when the Version value is null or empty. Otherwise it returns the
    /// parsed Version value.
    /// </summary>
    public VersionInfo GetVersion()
    {
        DbConnectionStringBuilder csb = DbConnectionStringBuilder.Parse("pgsql://" + _ConnectionString);
        // Uses the same server and credentials as the target but points at "postgres", so the
        // existence query can run before the target is known to exist.
        DbConnectionStringBuilder masterCsb = new()
        {
            Provider = "pgsql",
            DataSource = csb.DataSource,
            InitialCatalog = "postgres",
            IntegratedSecurity = csb.IntegratedSecurity,
            UserId = csb.UserId,
            Password = csb.Password,
        };
        // Port is held only in the Parameters dictionary, not in a builder property, so it is
        // copied by hand; otherwise the maintenance connection would not carry the target's port.
        if (csb.Parameters.ContainsKey("Port"))
        {
            masterCsb.Parameters.Add("Port", csb.Parameters["Port"]);
        }
        using (NpgsqlConnection con = new(masterCsb.ToRepositoryLocation().Parameters))
        {
            con.Open();
            bool databaseExists;
            // Parameterized lookup in pg_database. A null InitialCatalog is sent as DBNull, which
            // matches no row, so it is reported as a missing database.
            using (NpgsqlCommand cmd = new("SELECT COUNT(*) FROM pg_catalog.pg_database WHERE datname = @datname", con))
            {
                cmd.Parameters.AddWithValue("datname", (object)csb.InitialCatalog ?? DBNull.Value);
                // COUNT(*) comes back as a PostgreSQL bigint, hence the cast to long.
                databaseExists = (long)cmd.ExecuteScalar() > 0;
            }
            if (!databaseExists)
            {
                return new VersionInfo(-1, 0); //База не существует
            }
        }
        // The second connection opens the target database itself, which is now known to exist.
        using (NpgsqlConnection con = new(csb.ToRepositoryLocation().Parameters))
        {
            con.Open();
            bool metadataExists;
            // PostgreSQL folds unquoted table names to lower case, so the lookups compare against
            // lower-case names. The query does not filter by schema, so a table with this name in
            // any schema listed by information_schema counts.
            using (NpgsqlCommand cmd = new("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = '"
                                     + "metadata" + "' AND table_type = 'BASE TABLE'", con))
            {
                metadataExists = (long)cmd.ExecuteScalar() > 0;
            }
            bool profilesExists;
            using (NpgsqlCommand cmd = new("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = '"
                                     + "profiles" + "' AND table_type = 'BASE TABLE'", con))
            {
                profilesExists = (long)cmd.ExecuteScalar() > 0;
            }
            // The Profiles check decides before the Metadata check. Without Profiles, the layout
            // is either the legacy one, found by its SECTION table, or empty.
            if (!profilesExists)
            {
                bool sectionExists;
                using (NpgsqlCommand cmd = new("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = '"
                                         + "section" + "' AND table_type = 'BASE TABLE'", con))
                {
                    sectionExists = (long)cmd.ExecuteScalar() > 0;
                }
                // Example: a database holding only SECTION, KEY and the *_VALUE tables yields
                // Release2018, which Update migrates only if its Major is 2.
                return sectionExists ? Versions.Release2018 : new VersionInfo();
            }
            if (!metadataExists)
            {
                return new VersionInfo(-1, 0); //База не существует, потому что нет таблицы Metadata
            }
            // ExecuteScalar gives null when there is no Version row, and a NULL value arrives as
            // DBNull, which "as string" also turns into null; both cases end in (0, 0).
            using (NpgsqlCommand cmd = new("SELECT Value FROM metadata WHERE Name='Version'", con))
            {
                string result = cmd.ExecuteScalar() as string;
                if (string.IsNullOrEmpty(result))
                {
                    return new VersionInfo(0, 0);
                }
                return VersionInfo.Parse(result);
            }
        }
    }

    /// <summary>
    /// Creates the target database if it is absent, then runs the embedded CreateSchema.sql in it.
    /// The schema script runs whether or not the database was just created.
    /// </summary>
    public void Create()
    {
        DbConnectionStringBuilder csb = DbConnectionStringBuilder.Parse("pgsql://" + _ConnectionString);
        DbConnectionStringBuilder masterCsb = new()
        {
            Provider = "pgsql",
            DataSource = csb.DataSource,
            InitialCatalog = "postgres",
            IntegratedSecurity = csb.IntegratedSecurity,
            UserId = csb.UserId,
            Password = csb.Password,
        };
        if (csb.Parameters.ContainsKey("Port"))
        {
            masterCsb.Parameters.Add("Port", csb.Parameters["Port"]);
        }
        using (NpgsqlConnection con = new(masterCsb.ToRepositoryLocation().Parameters))
        {
            con.Open();
            bool databaseExists;
            // Same existence check as in GetVersion, made on the maintenance database because the
            // target cannot be connected to before it exists.
            using (NpgsqlCommand cmd = new("SELECT Count(*) FROM pg_catalog.pg_database WHERE datname = @datname", con))
            {
                cmd.Parameters.AddWithValue("datname", (object)csb.InitialCatalog ?? DBNull.Value);
                databaseExists = (long)cmd.ExecuteScalar() > 0;
            }
            if (!databaseExists)
            {
                // The name is written as a quoted identifier with any embedded double quotes
                // doubled, so my"db becomes "my""db". CONNECTION LIMIT -1 sets no limit on
                // connections.
                using (NpgsqlCommand cmd = new("CREATE DATABASE \"" + csb.InitialCatalog?.Replace("\"", "\"\"")
                                         + "\" ENCODING = 'UTF8' CONNECTION LIMIT = -1", con))
                {
                    cmd.ExecuteNonQuery();
                }
                // Lets every role connect to the new database and create temporary tables in it.
                using (NpgsqlCommand cmd = new("GRANT TEMPORARY, CONNECT ON DATABASE \""
                                         + csb.InitialCatalog?.Replace("\"", "\"\"") + "\" TO PUBLIC", con))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
        // masterCsb is reused with the target's name, so the schema connection keeps the copied
        // port and credentials.
        masterCsb.InitialCatalog = csb.InitialCatalog;
        using (NpgsqlConnection con = new(masterCsb.ToRepositoryLocation().Parameters))
        {
            con.Open();
            // The script text is read from an assembly resource by its path through the
            // GetTextResource extension.
            string createSchemaScript = Assembly.GetExecutingAssembly().GetTextResource("Profiles\\Repositories\\PostgreSQL\\CreateSchema.sql");
            using (NpgsqlCommand cmd = new(createSchemaScript, con))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Does nothing when the stored version equals Versions.Current. Otherwise it migrates only
    /// from major version 2 or 3; any other version, including the (-1, 0) of a missing database,
    /// is left as it is.
    /// </summary>
    public void Update()
    {
        VersionInfo dbVersion = GetVersion();
        if (dbVersion.CompareTo(Versions.Current) == 0)
        {
            return;
        }
        // Both migration methods share this one connection and run their statements on it in
        // order.
        using (NpgsqlConnection con = new(_ConnectionString))
        {
            con.Open();
            if (dbVersion.Major == 2)
            {
                UpdateFrom2ToCurrent(con);
            }
            else if (dbVersion.Major == 3)
            {
                UpdateFrom3To31(con);
            }
        }
    }

    public void Import(RepositoryLocation location)
    {
        if (location == null)
        {
            throw new ArgumentNullException(nameof(location));
        }
        throw new NotImplementedException();
    }

    public void Export(RepositoryLocation location)
    {
        if (location == null)
        {
            throw new ArgumentNullException(nameof(location));
        }
        throw new NotImplementedException();
    }

    /// <summary>
    /// Migrates the legacy layout through memory. It loads profiles, nodes and typed parameters
    /// from the old tables, prunes them, writes them to the new tables and then drops the old ones.
    /// Profile and node Ids are kept, while parameter Ids are renumbered.
    /// </summary>
    private void UpdateFrom2ToCurrent(NpgsqlConnection connection)
    {
        // CreateSchema.sql runs on this database first, before any legacy row is read or any new
        // row is written.
        using (var cmd = new NpgsqlCommand(Assembly.GetExecutingAssembly().GetTextResource("Profiles\\Repositories\\PostgreSQL\\CreateSchema.sql"), connection))
        {
            cmd.ExecuteNonQuery();
        }

        List<ProfileModel> profiles = new();
        // Maps the legacy integer section id (SECTION column 0) to the profile Guid, so KEY rows
        // can be tied to profiles.
        Dictionary<int, Guid> profileIdConvertTable = new();
        List<ProfileNodeModel> profileNodes = new();
        List<ProfileParameterModel> profileParameters = new();
        // Values are keyed by the parameter object itself. A parameter whose legacy value is NULL
        // gets no entry, so no row is written for it in a value table.
        Dictionary<ProfileParameterModel, object> profileParameterValues = new();
        // SELECT * is read by position: column 0 is the integer id, 1 the Guid and 2 the name.
        using (NpgsqlCommand cmd = new("SELECT * FROM SECTION", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.Default))
        {
            while (reader.Read())
            {
                var profile = new ProfileModel();
                profile.Id = reader.GetGuid(1);
                profile.Name = reader.GetString(2);
                // Only three fixed Guids are kept, each with a fixed name that replaces the stored
                // one. For any other row, continue leaves the switch and moves to the next reader
                // row, so that section is neither added nor mapped.
                switch (profile.Id.ToString().ToLower())
                {
                    case "2aa1ffd1-5bc9-48b3-9b1a-017a4cf227b3":
                        profile.Name = "Комплекс";
                        break;
                    case "2199e8d6-5567-48e8-ac22-a70830571240":
                        profile.Name = "ВЕРТИКАЛЬ";
                        break;
                    case "61632e66-61d6-41d3-a99c-c6a5bb05f1c8":
                        profile.Name = "Нормирование материалов";
                        break;
                    default:
                        continue;
                }
                profiles.Add(profile);
                // A second SECTION row with the same integer id would make Add throw.
                profileIdConvertTable.Add(reader.GetInt32(0), profile.Id);                
            }
        }
        using (NpgsqlCommand cmd = new("SELECT * FROM KEY", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.Default))
        {
            while (reader.Read())
            {
                // KEY rows whose section was skipped above are dropped here, so nodes belong only
                // to kept profiles.
                if (!profileIdConvertTable.ContainsKey(reader.GetInt32(1)))
                {
                    continue;
                }
                ProfileNodeModel node = new();
                node.Id = reader.GetInt32(0);
                node.ProfileId = profileIdConvertTable[reader.GetInt32(1)];
                node.Name = reader.GetString(2).Trim();
                // A NULL parent marks a root node, stored as -1 until the root handling below.
                node.ParentId = reader.IsDBNull(3) ? -1 : reader.GetInt32(3);
                profileNodes.Add(node);
            }
        }
        // One counter assigns parameter Ids across all four value tables in read order. For
        // example, 3 DWORD rows get 1 to 3, 2 QWORD rows get 4 and 5, and the first UTFSTR row
        // gets 6. Legacy column 0 is not read.
        int parameterId = 1;
        using (NpgsqlCommand cmd = new("SELECT * FROM DWORD_VALUE", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.Default))
        {
            while (reader.Read())
            {
                ProfileParameterModel parameter = new();
                parameter.Id = parameterId;
                // NodeId is taken as it is, without checking that the node was kept; parameters of
                // dropped nodes are filtered out later.
                parameter.NodeId = reader.GetInt32(1);
                parameter.Name = reader.GetString(2).Trim();                
                parameter.ValueType = ProfileParameterValueType.Int;
                if (!reader.IsDBNull(3))
                {
                    profileParameterValues.Add(parameter, reader.GetInt32(3));
                }
                profileParameters.Add(parameter);
                parameterId++;
            }
        }
        using (NpgsqlCommand cmd = new("SELECT * FROM QWORD_VALUE", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.Default))
        {
            while (reader.Read())
            {
                ProfileParameterModel parameter = new();
                parameter.Id = parameterId;
                parameter.NodeId = reader.GetInt32(1);
                parameter.Name = reader.GetString(2).Trim();                
                parameter.ValueType = ProfileParameterValueType.Long;
                if (!reader.IsDBNull(3))
                {
                    profileParameterValues.Add(parameter, reader.GetInt64(3));
                }
                profileParameters.Add(parameter);
                parameterId++;
            }
        }
        using (NpgsqlCommand cmd = new("SELECT * FROM UTFSTR_VALUE", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.Default))
        {
            while (reader.Read())
            {
                ProfileParameterModel parameter = new();
                parameter.Id = parameterId;
                parameter.NodeId = reader.GetInt32(1);
                parameter.Name = reader.GetString(2).Trim();                
                parameter.ValueType = ProfileParameterValueType.String;
                if (!reader.IsDBNull(3))
                {
                    profileParameterValues.Add(parameter, reader.GetString(3));
                }
                profileParameters.Add(parameter);
                parameterId++;
            }
        }
        using (NpgsqlCommand cmd = new("SELECT * FROM BYTESTR_VALUE", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.Default))
        {
            while (reader.Read())
            {
                ProfileParameterModel parameter = new();
                parameter.Id = parameterId;
                parameter.NodeId = reader.GetInt32(1);
                parameter.Name = reader.GetString(2).Trim();                
                parameter.ValueType = ProfileParameterValueType.Binary;

                string[] splitedName = parameter.Name.Split(':');
                if (splitedName.Length == 2)
                {
                    parameter.Name = splitedName[0];
                    parameter.ValueType = ProfileParameterValueType.Double;
                }

                if (!reader.IsDBNull(3))
                {
                    if (splitedName.Length == 2)
                    {
                        profileParameterValues.Add(parameter, BitConverter.ToDouble((byte[])reader.GetValue(3), 0));
                    }
                    else
                    {
                        profileParameterValues.Add(parameter, (byte[])reader.GetValue(3));
                    }
                }
                profileParameters.Add(parameter);
                parameterId++;
            }
        }

        // Profiles with an empty name are dropped, and their Ids are kept so the next loop can
        // remove their root nodes.
        List<Guid> unnamedProfilesIds = profiles.Where(item => string.IsNullOrEmpty(item.Name)).Select(item => item.Id).ToList();
        profiles.RemoveAll((item) => unnamedProfilesIds.Contains(item.Id));
        List<int> deletedNodesIds = new();
        // ToList takes a snapshot because the loop removes items from profileNodes. Only roots
        // (ParentId -1) are examined, and roots whose names match no case keep ParentId -1.
        foreach (ProfileNodeModel node in profileNodes.Where(item => item.ParentId == -1).ToList())
        {
            if (unnamedProfilesIds.Contains(node.ProfileId))
            {
                profileNodes.Remove(node);
                deletedNodesIds.Add(node.Id);
                continue;
            }
            switch (node.Name)
            {
                // This root is kept but renamed to an empty string, with ParentId 0.
                case "{3D03FA92-4F6E-40B1-9CCA-32BD7026A5AB}":
                    node.Name = string.Empty;
                    node.ParentId = 0;
                    break;
                case "{6E81ECD5-A6A7-48FC-ABAD-F4E16288006D}":
                // These roots are removed, and their Ids are recorded so their subtrees are
                // removed below.
                case "{92FD08AB-2633-4996-9079-B8C63E53536D}":
                    profileNodes.Remove(node);
                    deletedNodesIds.Add(node.Id);
                    break;
                // This root is removed and its direct children move up to ParentId 0. The children
                // are re-parented before the Remove, so the lazy Where still finds them in
                // profileNodes.
                case "{235E5373-2107-4089-BDC9-10138CF8848F}":
                    var childrenNodes = profileNodes.Where(item => item.ParentId == node.Id);
                    foreach (ProfileNodeModel childNode in childrenNodes)
                    {
                        childNode.ParentId = 0;
                    }
                    profileNodes.Remove(node);
                    deletedNodesIds.Add(node.Id);
                    break;
            }
        }
        // Removes the subtrees of deleted nodes one level per pass. If root 10 was deleted, its
        // child 11 goes in the first pass and grandchild 12 in the second. The loop stops once a
        // pass finds no node whose parent Id is in deletedNodesIds.
        List<ProfileNodeModel> nodesWithDeletedParents = profileNodes.Where(item => deletedNodesIds.Contains(item.ParentId)).ToList();
        while (nodesWithDeletedParents.Any())
        {
            foreach (ProfileNodeModel node in nodesWithDeletedParents)
            {
                profileNodes.Remove(node);
                deletedNodesIds.Add(node.Id);
            }
            nodesWithDeletedParents = profileNodes.Where(item => deletedNodesIds.Contains(item.ParentId)).ToList();
        }
        // A parameter is kept only if its node survived. This also drops parameters that point at
        // nodes of sections that were never loaded.
        HashSet<int> keptNodesIds = new(profileNodes.Select(item => item.Id));
        profileParameters.RemoveAll((item) => deletedNodesIds.Contains(item.NodeId) || !keptNodesIds.Contains(item.NodeId));

        // A profile whose Id is already in Profiles is skipped, so only missing profiles are
        // inserted.
        foreach (ProfileModel profile in profiles)
        {
            // The same variable supplies both the placeholder written into the SQL text and the
            // key passed to Parameters.Add, so the two match.
            string parameterNameId = Names.FormatParameterName("Id");
            string parameterNameName = Names.FormatParameterName("Name");

            StringBuilder commandText = new();
            commandText.AppendLine("SELECT COUNT(Id) FROM");
            commandText.AppendLine("Profiles");
            commandText.AppendLine($"WHERE {"Id"} = {parameterNameId}");
            using (NpgsqlCommand cmd = new(commandText.ToString(), connection))
            {
                cmd.Parameters.Add(parameterNameId, NpgsqlDbType.Uuid).Value = profile.Id;
                if ((long)cmd.ExecuteScalar() > 0)
                {
                    continue;
                }
            }

            StringBuilder commandText1 = new();
            commandText1.AppendLine("INSERT INTO");
            commandText1.AppendLine("Profiles");
            // The INSERT has no column list, so the two values fill the first two columns of
            // Profiles in table order.
            commandText1.AppendLine($"VALUES({parameterNameId}, {parameterNameName})");
            using (NpgsqlCommand cmd = new(commandText1.ToString(), connection))
            {
                cmd.Parameters.Add(parameterNameId, NpgsqlDbType.Uuid).Value = profile.Id;
                cmd.Parameters.Add(parameterNameName, NpgsqlDbType.Varchar).Value = profile.Name;
                cmd.ExecuteNonQuery();
            }
        }
        // Nodes are inserted with their legacy Ids and ParentIds, so the surviving parent links
        // keep pointing at the same Ids.
        foreach (ProfileNodeModel node in profileNodes)
        {
            string parameterNameId = Names.FormatParameterName("Id");
            string parameterNameName = Names.FormatParameterName("Name");
            string parameterNameParentId = Names.FormatParameterName("ParentId");
            string parameterNameProfileId = Names.FormatParameterName("ProfileId");

            StringBuilder commandText = new();
            commandText.AppendLine("INSERT INTO");
            commandText.AppendLine("Nodes(Id, Name, ParentId, ProfileId)");
            commandText.AppendLine($"VALUES({parameterNameId}, {parameterNameName}, {parameterNameParentId}, {parameterNameProfileId})");
            using (NpgsqlCommand cmd = new(commandText.ToString(), connection))
            {
                cmd.Parameters.Add(parameterNameId, NpgsqlDbType.Integer).Value = node.Id;
                cmd.Parameters.Add(parameterNameName, NpgsqlDbType.Varchar).Value = node.Name;
                cmd.Parameters.Add(parameterNameParentId, NpgsqlDbType.Integer).Value = node.ParentId;
                cmd.Parameters.Add(parameterNameProfileId, NpgsqlDbType.Uuid).Value = node.ProfileId;
                cmd.ExecuteNonQuery();
            }
        }
        // The Ids were inserted explicitly, so nodes_id_seq is restarted past the largest one so
        // that later sequence-generated Ids do not collide. For example, a largest Id of 57 gives
        // RESTART WITH 58.
        using (NpgsqlCommand cmd = new($"ALTER SEQUENCE nodes_id_seq RESTART WITH {profileNodes.Max(item => item.Id) + 1}", connection))
        {
            cmd.ExecuteNonQuery();
        }

        foreach (ProfileParameterModel parameter in profileParameters)
        {
            string parameterNameId = Names.FormatParameterName("Id");
            string parameterNameName = Names.FormatParameterName("Name");
            string parameterNameNodeId = Names.FormatParameterName("NodeId");
            string parameterValueTypeTableName = Names.FormatParameterName("ValueType");
            StringBuilder commandText1 = new();
            commandText1.AppendLine("INSERT INTO");
            commandText1.AppendLine("Parameters(Id, Name, NodeId, ValueType)");
            // ValueType is stored as the enum's integer value.
            commandText1.AppendLine($"VALUES({parameterNameId}, {parameterNameName}, {parameterNameNodeId}, {parameterValueTypeTableName})");
            using (NpgsqlCommand cmd = new(commandText1.ToString(), connection))
            {
                cmd.Parameters.Add(parameterNameId, NpgsqlDbType.Integer).Value = parameter.Id;
                cmd.Parameters.Add(parameterNameName, NpgsqlDbType.Varchar).Value = parameter.Name;
                cmd.Parameters.Add(parameterNameNodeId, NpgsqlDbType.Integer).Value = parameter.NodeId;
                cmd.Parameters.Add(parameterValueTypeTableName, NpgsqlDbType.Integer).Value = (int)parameter.ValueType;
                cmd.ExecuteNonQuery();
            }
            // Sets parameters_id_seq to one past the largest parameter Id, for the same reason as
            // nodes_id_seq.
            using (NpgsqlCommand cmd = new($"ALTER SEQUENCE parameters_id_seq RESTART WITH {profileParameters.Max(item => item.Id) + 1}", connection))
            {
                cmd.ExecuteNonQuery();
            }
            if (profileParameterValues.ContainsKey(parameter))
            {
                // The value table is named after the enum member plus "Values", so a Long
                // parameter goes to LongValues.
                string valueTableName = Enum.GetName(typeof(ProfileParameterValueType), parameter.ValueType) + "Values";
                NpgsqlDbType valueType = NpgsqlDbType.Integer;
                // Maps the parameter type to the Npgsql type of the Value column; a type not
                // listed keeps the Integer default.
                switch (parameter.ValueType)
                {
                    case ProfileParameterValueType.Int:
                        valueType = NpgsqlDbType.Integer;
                        break;
                    case ProfileParameterValueType.Long:
                        valueType = NpgsqlDbType.Bigint;
                        break;
                    case ProfileParameterValueType.Double:
                        valueType = NpgsqlDbType.Double;
                        break;
                    case ProfileParameterValueType.String:
                        valueType = NpgsqlDbType.Text;
                        break;
                    case ProfileParameterValueType.Binary:
                        valueType = NpgsqlDbType.Bytea;
                        break;
                }
                parameterNameId = Names.FormatParameterName("Id");
                string parameterNameValue = Names.FormatParameterName("Value");
                StringBuilder commandText = new();
                commandText.AppendLine("INSERT INTO");
                commandText.AppendLine($"{valueTableName}({"Id"}, {"Value"})");
                commandText.AppendLine($"VALUES({parameterNameId}, {parameterNameValue})");
                using (NpgsqlCommand cmd = new(commandText.ToString(), connection))
                {
                    cmd.Parameters.Add(parameterNameId, NpgsqlDbType.Integer).Value = parameter.Id;
                    cmd.Parameters.Add(parameterNameValue, valueType).Value = profileParameterValues[parameter];
                    cmd.ExecuteNonQuery();
                }
            }
        }
        // Legacy tables are dropped only after all kept rows are written. The value tables go
        // first, then KEY, then SECTION.
        using (NpgsqlCommand cmd = new("DROP TABLE BYTESTR_VALUE", connection))
        {
            cmd.ExecuteNonQuery();
        }
        using (NpgsqlCommand cmd = new("DROP TABLE UTFSTR_VALUE", connection))
        {
            cmd.ExecuteNonQuery();
        }
        using (NpgsqlCommand cmd = new("DROP TABLE QWORD_VALUE", connection))
        {
            cmd.ExecuteNonQuery();
        }
        using (NpgsqlCommand cmd = new("DROP TABLE DWORD_VALUE", connection))
        {
            cmd.ExecuteNonQuery();
        }
        using (NpgsqlCommand cmd = new("DROP TABLE KEY", connection))
        {
            cmd.ExecuteNonQuery();
        }
        using (NpgsqlCommand cmd = new("DROP TABLE SECTION", connection))
        {
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Brings a 3.x store to 3.1. It adds any of five fixed profiles that are missing, deletes two
    /// fixed profiles and sets the stored version to 3.1.0.0. It then removes the nodes named
    /// DataBase under one fixed profile, together with their parameters.
    /// </summary>
    private void UpdateFrom3To31(NpgsqlConnection connection)
    {
        // Existing profile Ids are read first so the script inserts only the fixed profiles not
        // yet present. The Guids are compared as parsed values, so the case of the hex digits does
        // not matter.
        HashSet<Guid> profileIds = new();
        using (NpgsqlCommand cmd = new("SELECT Id FROM Profiles", connection))
        using (NpgsqlDataReader reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                profileIds.Add(reader.GetGuid(0));
            }
        }
        // All statements are gathered into one script and sent as a single command after the
        // reader above is closed.
        StringBuilder script = new();
        if (!profileIds.Contains(new Guid("2199e8d6-5567-48e8-ac22-a70830571240")))
        {
            // The N prefix marks a national-character literal, which PostgreSQL accepts as an
            // ordinary string.
            script.AppendLine("INSERT INTO Profiles VALUES ('2199E8D6-5567-48E8-AC22-A70830571240', N'ВЕРТИКАЛЬ');");
        }
        if (!profileIds.Contains(new Guid("61632e66-61d6-41d3-a99c-c6a5bb05f1c8")))
        {
            script.AppendLine("INSERT INTO Profiles VALUES ('61632E66-61D6-41D3-A99C-C6A5BB05F1C8', N'Нормирование материалов');");
        }
        if (!profileIds.Contains(new Guid("bb5f24aa-3ab6-4dc0-8467-3bd77c0b9054")))
        {
            script.AppendLine("INSERT INTO Profiles VALUES ('BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054', N'Нормирование трудозатрат');");
        }
        if (!profileIds.Contains(new Guid("897e2db9-5c60-4485-a67d-ee6016c17c02")))
        {
            script.AppendLine("INSERT INTO Profiles VALUES ('897E2DB9-5C60-4485-A67D-EE6016C17C02', N'Расчет режимов резания');");
        }
        if (!profileIds.Contains(new Guid("cb8d39ab-8587-4931-9d2b-9b616c02d28a")))
        {
            script.AppendLine("INSERT INTO Profiles VALUES ('cb8d39ab-8587-4931-9d2b-9b616c02d28a', N'Расчет режимов сварки');");
        }
        script.AppendLine("DELETE FROM Profiles WHERE Id='8D315B68-0E56-43A6-8941-B9A269F4BB06';");
        script.AppendLine("DELETE FROM Profiles WHERE Id='EAAF6171-D100-424B-9877-F9C7CE73F053';");
        // The version is set in the same script, and GetVersion later reads it back from the
        // Metadata row named Version.
        script.AppendLine("UPDATE Metadata SET Value='3.1.0.0' WHERE Name='Version';");
        using (NpgsqlCommand cmd = new(script.ToString(), connection))
        {
            cmd.ExecuteNonQuery();
        }
        // An anonymous PL/pgSQL block loops over each node named DataBase under the fixed profile,
        // deleting that node's parameters before the node itself.
        using (NpgsqlCommand cmd = new(@"DO
        $body$
        DECLARE
          currentNodeId int;
        BEGIN
          FOR currentNodeId IN SELECT Id FROM Nodes WHERE ProfileId='61632E66-61D6-41D3-A99C-C6A5BB05F1C8' AND Name='DataBase'
          LOOP
            DELETE FROM Parameters WHERE Parameters.NodeId=currentNodeId;
            DELETE FROM Nodes WHERE Nodes.Id=currentNodeId;
          END LOOP;
        END;
        $body$
        LANGUAGE 'plpgsql';", connection))
        {
            cmd.ExecuteNonQuery();
        }
    }
}
