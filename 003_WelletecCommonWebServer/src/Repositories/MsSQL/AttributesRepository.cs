/*
 * Stores and queries attribute definitions in an SQL Server Attributes table. Each method opens
 * its own connection through the shared Repository, runs one parameterized statement, and disposes
 * the reader, command and connection before returning, so calls keep no state between them and
 * need no particular order. Rows are turned into Attribute objects by ReadAttribute, which reads
 * columns by position as Name, Description, Applicability; the SELECT * queries therefore depend
 * on the table's column order.
 */
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;
using System.Data;
using Attribute = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Repositories.MsSQL;

/// <inheritdoc />
internal class AttributesRepository : IAttributesRepository
{
	/// <summary>
	/// Source of opened connections for every method; the constructor guarantees it is not null.
	/// </summary>
	private readonly Repository _Repository;

	public AttributesRepository(Repository repository)
	{
		_Repository = repository ?? throw new ArgumentNullException(nameof(repository));
	}

	public async Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		string sql =
			@"SELECT TOP 1 Name FROM Attributes
                     WHERE Name = @Name";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using (SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				// The selected value is never read: the result is true as soon as one matching row
				// exists.
				return await reader.ReadAsync(cancellationToken);
			}
		}
	}

	public async Task CreateAsync(Attribute attr, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		// With no column list, the VALUES order must match the table's columns exactly: Name,
		// Description, Applicability.
		string sql =
			@"INSERT INTO Attributes 
                     VALUES(@Name, @Description, @Applicability)";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = attr.Name;
			// A null Description is sent as DBNull so the column receives SQL NULL; a parameter
			// whose Value is plain null counts as not supplied.
			command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)attr.Description ?? DBNull.Value;
			command.Parameters.Add("@Applicability", SqlDbType.TinyInt).Value = attr.Applicability;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}
	}

	public async Task<Attribute?> ReadAsync(string name, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		string sql =
			@"SELECT * FROM Attributes
                     WHERE Name = @Name";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using (SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				// Returns null when no row has this Name; if several rows match, only the first is
				// mapped.
				if (!await reader.ReadAsync(cancellationToken)) return null;
				return reader.ReadAttribute();
			}
		}
	}

	public async Task<int?> ReadApplicabilityAsync(string name, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		string sql =
			@"SELECT Applicability FROM Attributes
                     WHERE Name = @Name";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using (SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				if (!await reader.ReadAsync(cancellationToken)) return null;
				// GetByte matches the TinyInt column; the byte is widened to int, and null means
				// the Name was not found.
				return reader.GetByte(0);
			}
		}
	}

	public async Task<List<Attribute>> ReadAllAsync(CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		string sql =
			@"SELECT * FROM Attributes";
		using (SqlCommand command = new(sql, dbConnection))
		{
			// Stays empty, not null, when the table has no rows.
			List<Attribute> result = [];
			using (SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				while (await reader.ReadAsync(cancellationToken))
				{
					result.Add(reader.ReadAttribute());
				}
				return result;
			}
		}
	}

	public async Task<List<Attribute>> ReadAllByApplicabilityAsync(byte applicability, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		string sql =
			@"SELECT * FROM Attributes
                     WHERE Applicability & @Applicability > 0";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Applicability", SqlDbType.TinyInt).Value = applicability;
			List<Attribute> result = [];
			using (SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				while (await reader.ReadAsync(cancellationToken))
				{
					result.Add(reader.ReadAttribute());
				}
				return result;
			}
		}
	}

	public async Task UpdateAsync(Attribute attr, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		// Name acts as the key and is not changed; only Description and Applicability are
		// overwritten.
		string sql =
			@"UPDATE Attributes
                     SET Description = @Description,
                         Applicability = @Applicability 
                     WHERE Name = @Name";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = attr.Name;
			command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)attr.Description ?? DBNull.Value;
			command.Parameters.Add("@Applicability", SqlDbType.TinyInt).Value = attr.Applicability;
			// The affected row count is ignored, so an unknown Name updates nothing and raises no
			// error.
			await command.ExecuteNonQueryAsync(cancellationToken);
		}
	}

	public async Task DeleteAsync(string name, CancellationToken cancellationToken)
	{
		using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		string sql =
			@"DELETE FROM Attributes
                     WHERE Name = @Name";
		using (SqlCommand command = new(sql, dbConnection))
		{
			command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			// Deleting a Name that does not exist completes without error, because the affected
			// row count is not checked.
			await command.ExecuteNonQueryAsync(cancellationToken);
		}
	}
}
