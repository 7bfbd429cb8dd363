using Microsoft.Data.SqlClient;
using System.Reflection;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.Profiles.Repositories.MsSQL;

/// <summary>
/// Manages the MS SQL profiles storage the same way as the PostgreSQL one: version detection, creation from the
/// embedded schema script and the 3.0 to 3.1 update. Existence checks and creation go through master.
/// </summary>
internal class RepositoryManager : IRepositoryManager
{
	private readonly string _ConnectionString;

	public RepositoryManager(string connectionString)
	{
		if (string.IsNullOrWhiteSpace(connectionString))
		{
			throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
		}

		_ConnectionString = connectionString;
	}

	public VersionInfo GetVersion()
	{
		var csb = new SqlConnectionStringBuilder(_ConnectionString);
		using (var con = new SqlConnection(new SqlConnectionStringBuilder(_ConnectionString) { InitialCatalog = "master" }.ConnectionString))
		{
			con.Open();
			using var cmd = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", con);
			cmd.Parameters.AddWithValue("@name", csb.InitialCatalog);
			if ((int)cmd.ExecuteScalar() == 0)
			{
				return new VersionInfo(-1, 0);
			}
		}

		using (var con = new SqlConnection(_ConnectionString))
		{
			con.Open();
			bool TableExists(string name)
			{
				using var cmd = new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name AND TABLE_TYPE = 'BASE TABLE'", con);
				cmd.Parameters.AddWithValue("@name", name);
				return (int)cmd.ExecuteScalar() > 0;
			}

			if (!TableExists("Profiles"))
			{
				return TableExists("SECTION") ? Versions.Release2018 : new VersionInfo();
			}

			if (!TableExists("Metadata"))
			{
				return new VersionInfo(-1, 0);
			}

			using var versionCmd = new SqlCommand("SELECT Value FROM Metadata WHERE Name='Version'", con);
			var result = versionCmd.ExecuteScalar() as string;
			return string.IsNullOrEmpty(result) ? new VersionInfo(0, 0) : VersionInfo.Parse(result);
		}
	}

	public void Create()
	{
		var csb = new SqlConnectionStringBuilder(_ConnectionString);
		using (var con = new SqlConnection(new SqlConnectionStringBuilder(_ConnectionString) { InitialCatalog = "master" }.ConnectionString))
		{
			con.Open();
			using var cmd = new SqlCommand("IF DB_ID(@name) IS NULL EXEC('CREATE DATABASE ' + @quoted)", con);
			cmd.Parameters.AddWithValue("@name", csb.InitialCatalog);
			cmd.Parameters.AddWithValue("@quoted", "[" + csb.InitialCatalog.Replace("]", "]]") + "]");
			cmd.ExecuteNonQuery();
		}

		using (var con = new SqlConnection(_ConnectionString))
		{
			con.Open();
			using var cmd = new SqlCommand(Assembly.GetExecutingAssembly().GetTextResource("Profiles\\Repositories\\MsSQL\\CreateSchema.sql"), con);
			cmd.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Only a 3.0 storage is updated (to 3.1); older ones can't be.
	/// </summary>
	public void Update()
	{
		VersionInfo version = GetVersion();
		if (version.CompareTo(Versions.Current) == 0)
		{
			return;
		}

		if (version.CompareTo(Versions.Release20182, 2) != 0)
		{
			throw new NotImplementedException();
		}

		using var con = new SqlConnection(_ConnectionString);
		con.Open();
		using var cmd = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Profiles WHERE Id='2199E8D6-5567-48E8-AC22-A70830571240') INSERT INTO Profiles VALUES ('2199E8D6-5567-48E8-AC22-A70830571240', N'ВЕРТИКАЛЬ');
IF NOT EXISTS (SELECT 1 FROM Profiles WHERE Id='61632E66-61D6-41D3-A99C-C6A5BB05F1C8') INSERT INTO Profiles VALUES ('61632E66-61D6-41D3-A99C-C6A5BB05F1C8', N'Нормирование материалов');
IF NOT EXISTS (SELECT 1 FROM Profiles WHERE Id='BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054') INSERT INTO Profiles VALUES ('BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054', N'Нормирование трудозатрат');
IF NOT EXISTS (SELECT 1 FROM Profiles WHERE Id='897E2DB9-5C60-4485-A67D-EE6016C17C02') INSERT INTO Profiles VALUES ('897E2DB9-5C60-4485-A67D-EE6016C17C02', N'Расчет режимов резания');
IF NOT EXISTS (SELECT 1 FROM Profiles WHERE Id='CB8D39AB-8587-4931-9D2B-9B616C02D28A') INSERT INTO Profiles VALUES ('CB8D39AB-8587-4931-9D2B-9B616C02D28A', N'Расчет режимов сварки');
DELETE FROM Profiles WHERE Id='8D315B68-0E56-43A6-8941-B9A269F4BB06';
DELETE FROM Profiles WHERE Id='EAAF6171-D100-424B-9877-F9C7CE73F053';
UPDATE Metadata SET Value='3.1.0.0' WHERE Name='Version';
DELETE FROM Parameters WHERE NodeId IN (SELECT Id FROM Nodes WHERE ProfileId='61632E66-61D6-41D3-A99C-C6A5BB05F1C8' AND Name='DataBase');
DELETE FROM Nodes WHERE ProfileId='61632E66-61D6-41D3-A99C-C6A5BB05F1C8' AND Name='DataBase';", con);
		cmd.ExecuteNonQuery();
	}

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
}
