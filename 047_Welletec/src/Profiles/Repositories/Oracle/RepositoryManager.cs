using System;
using System.Collections.Generic;
using System.Linq;


using Welletec.Data;

using Welletec.Extensions;


namespace Welletec.Profiles.Repositories.Oracle
{
  internal class RepositoryManager : IRepositoryManager
  {
    private readonly string _ConnectionString;


    public RepositoryManager(string connectionString)
    {
      if (string.IsNullOrWhiteSpace(connectionString))
        throw new ArgumentException($"Value cannot be null or whitespace.", nameof(connectionString));

      _ConnectionString = connectionString;
    }


    /// <summary>
    /// Outcomes: (-1,0) when the named schema user is missing, or when Profiles exists but Metadata
    /// does not; Release2018 when only SECTION exists; default when neither Profiles nor SECTION
    /// exists; (0,0) for an empty Version value; otherwise the parsed Version string.
    /// </summary>
    public VersionInfo GetVersion()
    {
      DbConnectionStringBuilder builder = DbConnectionStringBuilder.Parse("oracle://" + _ConnectionString);

      DbConnectionStringBuilder connectionBuilder = new DbConnectionStringBuilder();
      connectionBuilder.Provider = "oracle";
      connectionBuilder.DataSource = builder.DataSource;
      connectionBuilder.UserId = builder.UserId;
      connectionBuilder.Password = builder.Password;

      string schemaName = null;
      if (builder.Parameters.ContainsKey("schema"))
      {
        schemaName = builder.Parameters["schema"];
      }


      using global::Oracle.ManagedDataAccess.Client.OracleConnection connection = new global::Oracle.ManagedDataAccess.Client.OracleConnection(connectionBuilder.ToRepositoryLocation().Parameters);

      connection.Open();

      // An explicit schema must exist as a database user. Without one, the login user's own schema
      // is inspected.
      if (!string.IsNullOrEmpty(schemaName))
      {
        bool exists = false;
        using (global::Oracle.ManagedDataAccess.Client.OracleCommand command = new global::Oracle.ManagedDataAccess.Client.OracleCommand("SELECT Count(1) FROM DBA_USERS WHERE USERNAME = upper(:userName)", connection))
        {
          command.Parameters.Add(new global::Oracle.ManagedDataAccess.Client.OracleParameter("userName", schemaName));
          exists = (Convert.ToInt32(command.ExecuteScalar()) > 0);
        }

        if (!exists)
        {
          return new VersionInfo(-1, 0);
        }
      }
      else
      {
        schemaName = connectionBuilder.UserId;
      }

      bool metadataExists = false;
      using (global::Oracle.ManagedDataAccess.Client.OracleCommand command = new global::Oracle.ManagedDataAccess.Client.OracleCommand("SELECT COUNT(1) FROM ALL_TABLES WHERE TABLE_NAME = upper('Metadata') AND OWNER = upper(:owner)", connection))
      {
        // If UserId is also null, the owner binds to DBNull, upper(NULL) matches nothing, and all
        // counts are 0, so the method returns default.
        command.Parameters.Add(new global::Oracle.ManagedDataAccess.Client.OracleParameter("owner", schemaName ?? (object)DBNull.Value));
        metadataExists = (Convert.ToInt32(command.ExecuteScalar()) > 0);
      }

      bool profilesExists = false;
      using (global::Oracle.ManagedDataAccess.Client.OracleCommand command = new global::Oracle.ManagedDataAccess.Client.OracleCommand("SELECT COUNT(1) FROM ALL_TABLES WHERE TABLE_NAME = upper('Profiles') AND OWNER = upper(:owner)", connection))
      {
        command.Parameters.Add(new global::Oracle.ManagedDataAccess.Client.OracleParameter("owner", schemaName ?? (object)DBNull.Value));
        profilesExists = (Convert.ToInt32(command.ExecuteScalar()) > 0);
      }


      // Profiles is tested before Metadata, so a schema with neither table is treated as empty or
      // as the older SECTION-based layout, not as (-1,0).
      if (!profilesExists)
      {
        bool sectionExists = false;
        using (global::Oracle.ManagedDataAccess.Client.OracleCommand command = new global::Oracle.ManagedDataAccess.Client.OracleCommand("SELECT COUNT(1) FROM ALL_TABLES WHERE TABLE_NAME = upper('SECTION') AND OWNER = upper(:owner)", connection))
        {
          command.Parameters.Add(new global::Oracle.ManagedDataAccess.Client.OracleParameter("owner", schemaName ?? (object)DBNull.Value));
          sectionExists = (Convert.ToInt32(command.ExecuteScalar()) > 0);
        }


        if (sectionExists)
        {
          return Versions.Release2018;
        }

        return default;
      }

      if (!metadataExists)
      {
        return new VersionInfo(-1, 0);
      }

      // Metadata is qualified with the schema name because this method never changes
      // CURRENT_SCHEMA.
      using (global::Oracle.ManagedDataAccess.Client.OracleCommand command = new global::Oracle.ManagedDataAccess.Client.OracleCommand($"SELECT Value FROM {schemaName + "."}Metadata WHERE Name='Version'", connection))
      {
        string versionString = command.ExecuteScalar() as string;

        if (string.IsNullOrEmpty(versionString))
        {
          return new VersionInfo(0, 0);
        }

        return VersionInfo.Parse(versionString);
      }
    }


    /// <summary>
    /// Requires a "schema" parameter. Creates that schema user from the embedded CreateSchema.sql
    /// when absent, with {0} replaced by the schema name, then runs CreateMetadata.sql inside it.
    /// </summary>
    public void Create()
    {
      DbConnectionStringBuilder builder = DbConnectionStringBuilder.Parse("oracle://" + _ConnectionString);

      DbConnectionStringBuilder connectionBuilder = new DbConnectionStringBuilder();
      connectionBuilder.Provider = "oracle";
      connectionBuilder.DataSource = builder.DataSource;
      connectionBuilder.UserId = builder.UserId;
      connectionBuilder.Password = builder.Password;

      using (global::Oracle.ManagedDataAccess.Client.OracleConnection connection = new global::Oracle.ManagedDataAccess.Client.OracleConnection(connectionBuilder.ToRepositoryLocation().Parameters))
      {
        connection.Open();

        string schemaName = null;

        if (builder.Parameters.ContainsKey("schema"))
        {
          schemaName = builder.Parameters["schema"];
        }

        if (string.IsNullOrEmpty(schemaName))
        {
          throw new ArgumentNullException(schemaName);
        }


        bool userExists = false;
        using (global::Oracle.ManagedDataAccess.Client.OracleCommand schemaCommand = new global::Oracle.ManagedDataAccess.Client.OracleCommand("SELECT Count(1) FROM DBA_USERS WHERE USERNAME = upper(:userName)", connection))
        {
          schemaCommand.Parameters.Add(new global::Oracle.ManagedDataAccess.Client.OracleParameter("userName", schemaName));
          userExists = (Convert.ToInt32(schemaCommand.ExecuteScalar()) > 0);
        }

        if (!userExists)
        {
          string createSchemaString = System.Reflection.Assembly.GetExecutingAssembly().GetTextResource("Profiles\\Repositories\\Oracle\\CreateSchema.sql");
          using (global::Oracle.ManagedDataAccess.Client.OracleCommand schemaCommand = new global::Oracle.ManagedDataAccess.Client.OracleCommand(string.Format(createSchemaString, schemaName), connection))
          {
            schemaCommand.ExecuteNonQuery();
          }
        }

        // Switching CURRENT_SCHEMA makes the unqualified objects in CreateMetadata.sql land in the
        // target schema, not the login user's.
        using (global::Oracle.ManagedDataAccess.Client.OracleCommand schemaCommand = new global::Oracle.ManagedDataAccess.Client.OracleCommand($"ALTER SESSION SET CURRENT_SCHEMA={schemaName}", connection))
        {
          schemaCommand.ExecuteNonQuery();
        }


        string createDatabaseString = System.Reflection.Assembly.GetExecutingAssembly().GetTextResource("Profiles\\Repositories\\Oracle\\CreateMetadata.sql");

        using (global::Oracle.ManagedDataAccess.Client.OracleCommand command = new global::Oracle.ManagedDataAccess.Client.OracleCommand(createDatabaseString, connection))
        {
          command.ExecuteNonQuery();
        }
      }
    }


    public void Update()
    {
      // GetVersion uses its own connection and is closed before the upgrade connection below is
      // opened.
      VersionInfo builtInVersion = this.GetVersion();

      if (builtInVersion.CompareTo(Versions.Current) == 0)
        return;


      DbConnectionStringBuilder builder = DbConnectionStringBuilder.Parse("oracle://" + _ConnectionString);

      DbConnectionStringBuilder connectionBuilder = new DbConnectionStringBuilder();
      connectionBuilder.Provider = "oracle";
      connectionBuilder.DataSource = builder.DataSource;
      connectionBuilder.UserId = builder.UserId;
      connectionBuilder.Password = builder.Password;

      using (global::Oracle.ManagedDataAccess.Client.OracleConnection connection = new global::Oracle.ManagedDataAccess.Client.OracleConnection(connectionBuilder.ToRepositoryLocation().Parameters))
      {
        connection.Open();

        string schemaName = builder.Parameters.ContainsKey("schema") ? builder.Parameters["schema"] : null;
        if (!string.IsNullOrEmpty(schemaName))
        {
          // Without a schema parameter, the upgrade runs in the login user's default schema.
          using (global::Oracle.ManagedDataAccess.Client.OracleCommand schemaCommand = new global::Oracle.ManagedDataAccess.Client.OracleCommand($"ALTER SESSION SET CURRENT_SCHEMA={schemaName}", connection))
          {
            schemaCommand.ExecuteNonQuery();
          }
        }

        // Versions below Release20182 in this comparison, including the (-1,0) result, throw
        // NotImplementedException. A version above it that is not Current leaves the database
        // untouched.
        if (builtInVersion.CompareTo(Versions.Release20182, 2) < 0)
          throw new NotImplementedException();

        if (builtInVersion.CompareTo(Versions.Release20182, 2) == 0)
          this.UpdateFrom3To31(connection);
      }
    }

    /// <summary>
    /// A null location is reported as ArgumentNullException before the NotImplementedException.
    /// </summary>
    public void Import(RepositoryLocation location)
    {
      if (location == null) throw new ArgumentNullException(nameof(location));
      throw new NotImplementedException();
    }


    public void Export(RepositoryLocation location)
    {
      if (location == null) throw new ArgumentNullException(nameof(location));
      throw new NotImplementedException();
    }

    private void UpdateFrom3To31(global::Oracle.ManagedDataAccess.Client.OracleConnection connection)
    {
      HashSet<Guid> guids = new HashSet<Guid>();
      using (var command = new global::Oracle.ManagedDataAccess.Client.OracleCommand("SELECT Id FROM Profiles", connection))
      {
        using (var reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            // Ids are compared as Guids, not strings, so case differences in the stored text do
            // not matter. Ids that do not parse are skipped.
            if (Guid.TryParse(reader.GetString(0), out var guid))
            {
              guids.Add(guid);
            }
          }
        }
      }

      var script = new List<string>();
      // Each fixed profile row is inserted only when its Id is absent, so a repeated run does not
      // duplicate these rows.
      if (!guids.Contains(new Guid("2199E8D6-5567-48E8-AC22-A70830571240"))) script.Add("INSERT INTO Profiles VALUES ('2199e8d6-5567-48e8-ac22-a70830571240', N'ВЕРТИКАЛЬ')");
      if (!guids.Contains(new Guid("61632E66-61D6-41D3-A99C-C6A5BB05F1C8"))) script.Add("INSERT INTO Profiles VALUES ('61632e66-61d6-41d3-a99c-c6a5bb05f1c8', N'Нормирование материалов')");
      if (!guids.Contains(new Guid("BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054"))) script.Add("INSERT INTO Profiles VALUES ('bb5f24aa-3ab6-4dc0-8467-3bd77c0b9054', N'Нормирование трудозатрат')");
      if (!guids.Contains(new Guid("897E2DB9-5C60-4485-A67D-EE6016C17C02"))) script.Add("INSERT INTO Profiles VALUES ('897e2db9-5c60-4485-a67d-ee6016c17c02', N'Расчет режимов резания')");
      if (!guids.Contains(new Guid("cb8d39ab-8587-4931-9d2b-9b616c02d28a"))) script.Add("INSERT INTO Profiles VALUES ('cb8d39ab-8587-4931-9d2b-9b616c02d28a', N'Расчет режимов сварки')");

      script.Add("DELETE FROM Profiles WHERE Id='8d315b68-0e56-43a6-8941-b9a269f4bb06'");
      script.Add("DELETE FROM Profiles WHERE Id='eaaf6171-d100-424b-9877-f9c7ce73f053'");

      // Both triggers fill id from the matching sequence only when an insert leaves id NULL, so
      // explicit ids are kept.
      script.Add(@"CREATE OR REPLACE TRIGGER nodes_before_insert
                   BEFORE INSERT ON Nodes
                   FOR EACH ROW
                   WHEN (new.id IS NULL)
                   BEGIN
                    SELECT Gen_Nodes_Id.NEXTVAL
                    INTO   :new.id
                    FROM   dual;
                   END;");

      script.Add(@"CREATE OR REPLACE TRIGGER parameters_before_insert
                   BEFORE INSERT 
	                 ON Parameters
	                 FOR EACH ROW
                   WHEN (new.id IS NULL)
                   BEGIN
                    SELECT Gen_Parameters_Id.NEXTVAL
                    INTO   :new.id
                    FROM   dual;
                   END;");

      script.Add("UPDATE Metadata SET Value='3.1.0.0' WHERE Name='Version'");

      foreach (string sql in script)
      {
        using (var command = new global::Oracle.ManagedDataAccess.Client.OracleCommand(sql, connection))
        {
          command.ExecuteNonQuery();
        }
      }

      // For every Nodes row named 'DataBase' under one fixed profile, the node's Parameters rows
      // are deleted before the node itself.
      using (var command = new global::Oracle.ManagedDataAccess.Client.OracleCommand(@"BEGIN
          FOR currentNode IN (SELECT Id FROM Nodes WHERE Nodes.ProfileId='61632E66-61D6-41D3-A99C-C6A5BB05F1C8' AND Nodes.Name='DataBase')
          LOOP
            DELETE FROM Parameters WHERE Parameters.NodeId=currentNode.Id;
            DELETE FROM Nodes WHERE Nodes.Id=currentNode.Id;
          END LOOP;
        END;", connection))
      {
        command.ExecuteNonQuery();
      }

    }
  }
}
