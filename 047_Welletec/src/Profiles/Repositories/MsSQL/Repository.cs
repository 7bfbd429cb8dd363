/*
 * Stores profiles, their node trees, node parameters and typed parameter values in SQL Server,
 * with one method per create, read, update or delete. Each method opens its own connection from
 * the stored connection string, builds query text from the Names constants, binds every input as a
 * typed parameter and disposes the connection on return. Nodes link to a profile by ProfileId and
 * to each other by ParentId, and parameters link to a node by NodeId. Each value sits in a table
 * chosen by its value type and keyed by an integer Id. Readers map columns by position, so the
 * column order of each table is part of the contract.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.SqlClient;

namespace Welletec.Profiles.Repositories.MsSQL;
internal class Repository : IRepository
{
	/// <summary>
	/// Kept for the object's lifetime; each call creates a new SqlConnection from it instead of
	/// holding one open.
	/// </summary>
	private readonly string _ConnectionString;

	/// <summary>
	/// Rejects null, empty or whitespace input here, so a bad string fails at construction and not
	/// on the first query.
	/// </summary>
	public Repository(string connectionString)
	{
		if (string.IsNullOrWhiteSpace(connectionString))
		{
			throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
		}

		_ConnectionString = connectionString;
	}

	/// <summary>
	/// Writes the profile row and then two nodes for it, as three separate commands over one open
	/// connection.
	/// </summary>
	public void CreateProfile(ProfileModel data)
	{
		if(data is null)
			throw new ArgumentNullException(nameof(data));

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string idParamName = Names.FormatParameterName(Names.PROFILES_ID_NAME);
			string nameParamName = Names.FormatParameterName(Names.PROFILES_NAME_NAME);

			StringBuilder sb = new();
			// The INSERT names no columns, so Id and Name must be the first two columns of
			// Profiles, in that order.
			sb.AppendLine("INSERT INTO");
			sb.AppendLine($"{Names.PROFILES_TABLE_NAME}");
			sb.AppendLine($"VALUES({idParamName}, {nameParamName})");
			
			using (var command = new SqlCommand(sb.ToString(), connection))
			{
				command.Parameters.Add(idParamName, System.Data.SqlDbType.UniqueIdentifier).Value = data.Id;
				command.Parameters.Add(nameParamName, System.Data.SqlDbType.NVarChar).Value = data.Name;
				command.ExecuteNonQuery();
			}

			// The name parameter is rebuilt for the Nodes column; both tables call it Name, so the
			// text stays @Name but the binding below is fresh.
			string profileParamName = Names.FormatParameterName(Names.NODES_PROFILEID_NAME);
			
			nameParamName = Names.FormatParameterName(Names.NODES_NAME_NAME);

			sb.Clear();
			sb.AppendLine("INSERT INTO");
			sb.AppendLine($"{Names.NODES_TABLE_NAME}({Names.NODES_NAME_NAME}, {Names.NODES_PARENTID_NAME}, {Names.NODES_PROFILEID_NAME})");
			// ParentId is written as the literal 0, which is the value ReadProfileNodes filters on
			// to find a profile's top-level nodes.
			sb.AppendLine($"VALUES({nameParamName}, 0, {profileParamName})");

			// Insert Root node
			using (var command = new SqlCommand(sb.ToString(), connection))
			{
				// Bound as an empty string, so this node's name is blank but not NULL.
				command.Parameters.Add(nameParamName, System.Data.SqlDbType.NVarChar).Value = string.Empty;
				command.Parameters.Add(profileParamName, System.Data.SqlDbType.UniqueIdentifier).Value = data.Id;
				command.ExecuteNonQuery();
			}

			// Insert UserName node
			using (var command = new SqlCommand(sb.ToString(), connection))
			{
				// The second node is named after the account running the process, read at call
				// time. It also gets ParentId 0, so both nodes sit side by side at the top level.
				command.Parameters.Add(nameParamName, System.Data.SqlDbType.NVarChar).Value = Environment.UserName;
				command.Parameters.Add(profileParamName, System.Data.SqlDbType.UniqueIdentifier).Value = data.Id;
				command.ExecuteNonQuery();
			}
		}
	}

	/// <summary>
	/// Returns null when no row has the id. Name is read from column 1, which assumes the column
	/// order Id, Name, and Id is echoed from the argument instead of the row.
	/// </summary>
	public ProfileModel? ReadProfile(Guid id)
	{
		using(SqlConnection connection = new(_ConnectionString)) {

			connection.Open();

			string paramName = Names.FormatParameterName(Names.PROFILES_ID_NAME);
			string text = $"SELECT * FROM {Names.PROFILES_TABLE_NAME} WHERE {Names.PROFILES_ID_NAME}={paramName}";

			using SqlCommand command = new(text, connection);

			command.Parameters.Add(paramName, System.Data.SqlDbType.UniqueIdentifier).Value = id;

			using SqlDataReader reader = command.ExecuteReader();
			if (reader.Read()) {

				return new ProfileModel() {
					Id = id,
					Name = reader.GetString(1)
				};
			}
		}

		return null;
	}

	/// <summary>
	/// Returns an empty list, not null, when the table has no rows; columns 0 and 1 are read as
	/// Guid and string.
	/// </summary>
	public List<ProfileModel> ReadAllProfiles()
	{
		List<ProfileModel> result = new();

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string text = $"SELECT * FROM {Names.PROFILES_TABLE_NAME}";

			using SqlCommand command = new(text, connection);

			using SqlDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{

				result.Add(new ProfileModel()
				{
					Id = reader.GetGuid(0),
					Name = reader.GetString(1)
				});
			}
		}

		return result;
	}

	/// <summary>
	/// Changes only Name for the matching Id; an unknown id affects no row and raises no error.
	/// </summary>
	public void UpdateProfile(ProfileModel data)
	{
		if (data is null)
			throw new ArgumentNullException(nameof(data));

		using SqlConnection connection = new(_ConnectionString);
		
		connection.Open();

		string idParamName = Names.FormatParameterName(Names.PROFILES_ID_NAME);
		string valueParamName = Names.FormatParameterName(Names.PROFILES_NAME_NAME);

		StringBuilder sb = new();
		sb.AppendLine($"UPDATE {Names.PROFILES_TABLE_NAME}");
		sb.AppendLine($"SET {Names.PROFILES_NAME_NAME}={valueParamName}");
		sb.AppendLine($"WHERE {Names.PROFILES_ID_NAME}={idParamName}");

		using var command = new SqlCommand(sb.ToString(), connection);

		command.Parameters.Add(idParamName, System.Data.SqlDbType.UniqueIdentifier).Value = data.Id;
		command.Parameters.Add(valueParamName, System.Data.SqlDbType.NVarChar).Value = data.Name;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Deletes only the Profiles row; Nodes rows that carry this profile's id are not touched here.
	/// </summary>
	public void DeleteProfile(Guid id)
	{
		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string paramName = Names.FormatParameterName(Names.PROFILES_ID_NAME);
		string text =
			$"DELETE FROM {Names.PROFILES_TABLE_NAME} WHERE {Names.PROFILES_ID_NAME}={paramName}";

		using var command = new SqlCommand(text, connection);

		command.Parameters.Add(paramName, System.Data.SqlDbType.UniqueIdentifier).Value = id;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Inserts one node and writes the key the database generated back into data.Id, so the
	/// caller's object is updated in place.
	/// </summary>
	public void CreateNode(ProfileNodeModel data)
	{
		if(data is null)
			throw new ArgumentNullException(nameof(data));

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string nameParamName = Names.FormatParameterName(Names.NODES_NAME_NAME);
			string parentParamName = Names.FormatParameterName(Names.NODES_PARENTID_NAME);
			string profileParamName = Names.FormatParameterName(Names.NODES_PROFILEID_NAME);

			StringBuilder sb = new();
			sb.AppendLine("INSERT INTO");
			sb.AppendLine($"{Names.NODES_TABLE_NAME}({Names.NODES_NAME_NAME}, {Names.NODES_PARENTID_NAME}, {Names.NODES_PROFILEID_NAME})");
			// OUTPUT Inserted.Id makes the INSERT return the new key as a one-row result, which
			// ExecuteScalar picks up.
			sb.AppendLine($"OUTPUT Inserted.{Names.NODES_ID_NAME}");
			sb.AppendLine($"VALUES({nameParamName}, {parentParamName}, {profileParamName})");

			using var command = new SqlCommand(sb.ToString(), connection);

			command.Parameters.Add(nameParamName, System.Data.SqlDbType.NVarChar).Value = data.Name;
			command.Parameters.Add(parentParamName, System.Data.SqlDbType.Int).Value = data.ParentId;
			command.Parameters.Add(profileParamName, System.Data.SqlDbType.UniqueIdentifier).Value = data.ProfileId;
			// The cast expects the Id column to come back as a 32-bit int; any other type throws
			// InvalidCastException here.
			data.Id = (int)command.ExecuteScalar();
		}
	}

	/// <summary>
	/// Maps columns by position: 0 Id, 1 ParentId, 2 ProfileId, 3 Name. ReadChildNodes and
	/// ReadProfileNodes repeat the same mapping, so a change to the Nodes layout must touch all
	/// three.
	/// </summary>
	public ProfileNodeModel? ReadNode(int id)
	{
		using (SqlConnection connection = new(_ConnectionString))
		{

			connection.Open();

			string paramName = Names.FormatParameterName(Names.NODES_ID_NAME);
			string text = $"SELECT * FROM {Names.NODES_TABLE_NAME} WHERE {Names.NODES_ID_NAME}={paramName}";

			using var command = new SqlCommand(text, connection);

			command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = id;

			using SqlDataReader reader = command.ExecuteReader();
			if (reader.Read())
			{

				return new ProfileNodeModel()
				{
					Id = reader.GetInt32(0),
					ParentId = reader.GetInt32(1),
					ProfileId = reader.GetGuid(2),
					Name = reader.GetString(3)
				};
			}
		}

		return null;
	}

	/// <summary>
	/// Returns only the direct children of parentId, one level deep. Passing 0 returns top-level
	/// nodes of every profile, because ProfileId is not filtered.
	/// </summary>
	public List<ProfileNodeModel> ReadChildNodes(int parentId)
	{
		List<ProfileNodeModel> result = new();

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string paramName = Names.FormatParameterName(Names.NODES_PARENTID_NAME);
			string text = $"SELECT * FROM {Names.NODES_TABLE_NAME} WHERE {Names.NODES_PARENTID_NAME}={paramName}";

			using var command = new SqlCommand(text, connection);

			command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = parentId;

			using SqlDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{

				result.Add(new ProfileNodeModel()
				{
					Id = reader.GetInt32(0),
					ParentId = reader.GetInt32(1),
					ProfileId = reader.GetGuid(2),
					Name = reader.GetString(3)
				});
			}
		}

		return result;
	}

	/// <summary>
	/// Filters on ParentId=0 as well as the profile id, so it returns just the profile's top-level
	/// nodes, such as the two written by CreateProfile, and none of their descendants.
	/// </summary>
	public List<ProfileNodeModel> ReadProfileNodes(Guid profileId)
	{
		List<ProfileNodeModel> result = new();

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string paramName = Names.FormatParameterName(Names.NODES_PROFILEID_NAME);
			StringBuilder sb = new();
			// The builder puts line breaks between clauses, which SQL Server reads as whitespace.
			sb.AppendLine($"SELECT * FROM ");
			sb.AppendLine($"{Names.NODES_TABLE_NAME} ");
			sb.AppendLine($"WHERE {Names.NODES_PARENTID_NAME}=0 AND {Names.NODES_PROFILEID_NAME}={paramName}");

			using var command = new SqlCommand(sb.ToString(), connection);

			command.Parameters.Add(paramName, System.Data.SqlDbType.UniqueIdentifier).Value = profileId;

			using SqlDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{

				result.Add(new ProfileNodeModel()
				{
					Id = reader.GetInt32(0),
					ParentId = reader.GetInt32(1),
					ProfileId = reader.GetGuid(2),
					Name = reader.GetString(3)
				});
			}
		}

		return result;
	}

	/// <summary>
	/// Renames the node only; ParentId and ProfileId keep their stored values, so this cannot move
	/// a node.
	/// </summary>
	public void UpdateNode(ProfileNodeModel data)
	{
		if (data is null)
			throw new ArgumentNullException(nameof(data));

		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string idParamName = Names.FormatParameterName(Names.NODES_ID_NAME);
		string valueParamName = Names.FormatParameterName(Names.NODES_NAME_NAME);

		StringBuilder sb = new();
		sb.AppendLine($"UPDATE {Names.NODES_TABLE_NAME}");
		sb.AppendLine($"SET {Names.NODES_NAME_NAME}={valueParamName}");
		sb.AppendLine($"WHERE {Names.NODES_ID_NAME}={idParamName}");

		using var command = new SqlCommand(sb.ToString(), connection);

		command.Parameters.Add(idParamName, System.Data.SqlDbType.Int).Value = data.Id;
		command.Parameters.Add(valueParamName, System.Data.SqlDbType.NVarChar).Value = data.Name;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Removes the single node row; its children and parameters are not removed here, and
	/// DeleteChildNodes and DeleteAllParameters handle those.
	/// </summary>
	public void DeleteNode(int id)
	{
		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string paramName = Names.FormatParameterName(Names.NODES_ID_NAME);
		string text =
			$"DELETE FROM {Names.NODES_TABLE_NAME} WHERE {Names.NODES_ID_NAME}={paramName}";

		using var command = new SqlCommand(text, connection);

		command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = id;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Deletes only the direct children of parentId. Grandchildren keep their rows, so clearing a
	/// subtree takes repeated calls working down the levels found by ReadChildNodes.
	/// </summary>
	public void DeleteChildNodes(int parentId)
	{
		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string paramName = Names.FormatParameterName(Names.NODES_PARENTID_NAME);
		string text =
			$"DELETE FROM {Names.NODES_TABLE_NAME} WHERE {Names.NODES_PARENTID_NAME}={paramName}";

		using var command = new SqlCommand(text, connection);

		command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = parentId;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Follows the same pattern as CreateNode: the generated Id comes back through OUTPUT and is
	/// stored in data.Id.
	/// </summary>
	public void CreateParameter(ProfileParameterModel data)
	{
		if(data is null)
			throw new ArgumentNullException(nameof(data));

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string nameParamName = Names.FormatParameterName(Names.PARAMS_NAME_NAME);
			string parentParamName = Names.FormatParameterName(Names.PARAMS_PARENTID_NAME);
			string typeParamName = Names.FormatParameterName(Names.PARAMS_VALUETYPE_NAME);

			StringBuilder sb = new();
			sb.AppendLine("INSERT INTO");
			sb.AppendLine($"{Names.PARAMS_TABLE_NAME}({Names.PARAMS_NAME_NAME}, {Names.PARAMS_PARENTID_NAME}, {Names.PARAMS_VALUETYPE_NAME})");
			sb.AppendLine($"OUTPUT Inserted.{Names.PARAMS_ID_NAME}");
			sb.AppendLine($"VALUES({nameParamName}, {parentParamName}, {typeParamName})");

			using var command = new SqlCommand(sb.ToString(), connection);

			command.Parameters.Add(nameParamName, System.Data.SqlDbType.NVarChar).Value = data.Name;
			command.Parameters.Add(parentParamName, System.Data.SqlDbType.Int).Value = data.NodeId;
			// The enum is stored as its integer value and ReadParameter casts it back the same
			// way, so renumbering the enum members would change the meaning of stored rows.
			command.Parameters.Add(typeParamName, System.Data.SqlDbType.Int).Value = (int)data.ValueType;
			data.Id = (int)command.ExecuteScalar();
		}
	}

	/// <summary>
	/// Id comes from the argument, and columns 1 to 3 are read as Name, NodeId and ValueType. This
	/// assumes Parameters holds Id, Name, NodeId, ValueType in that order.
	/// </summary>
	public ProfileParameterModel? ReadParameter(int id)
	{
		using (SqlConnection connection = new(_ConnectionString))
		{

			connection.Open();

			string paramName = Names.FormatParameterName(Names.PARAMS_ID_NAME);
			string text = $"SELECT * FROM {Names.PARAMS_TABLE_NAME} WHERE {Names.PARAMS_ID_NAME}={paramName}";

			using var command = new SqlCommand(text, connection);

			command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = id;

			using SqlDataReader reader = command.ExecuteReader();
			if (reader.Read())
			{

				return new ProfileParameterModel()
				{
					Id = id,
					Name = reader.GetString(1),
					NodeId = reader.GetInt32(2),
					ValueType = (ProfileParameterValueType)reader.GetInt32(3)
				};
			}
		}

		return null;
	}

	/// <summary>
	/// Lists every parameter of one node, or returns an empty list when the node has none.
	/// </summary>
	public List<ProfileParameterModel> ReadNodeParameters(int nodeId)
	{
		List<ProfileParameterModel> result = new();

		using (SqlConnection connection = new(_ConnectionString))
		{
			connection.Open();

			string paramName = Names.FormatParameterName(Names.PARAMS_PARENTID_NAME);
			string text = $"SELECT * FROM {Names.PARAMS_TABLE_NAME} WHERE {Names.PARAMS_PARENTID_NAME}={paramName}";

			using var command = new SqlCommand(text, connection);

			command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = nodeId;

			using SqlDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{

				result.Add(new ProfileParameterModel()
				{
					Id = reader.GetInt32(0),
					Name = reader.GetString(1),
					NodeId = reader.GetInt32(2),
					ValueType = (ProfileParameterValueType)reader.GetInt32(3)
				});
			}
		}

		return result;
	}

	/// <summary>
	/// Updates only Name; NodeId and ValueType stay as first inserted.
	/// </summary>
	public void UpdateParameter(ProfileParameterModel data)
	{
		if (data is null)
			throw new ArgumentNullException(nameof(data));

		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string idParamName = Names.FormatParameterName(Names.PARAMS_ID_NAME);
		string valueParamName = Names.FormatParameterName(Names.PARAMS_NAME_NAME);

		StringBuilder sb = new();
		sb.AppendLine($"UPDATE {Names.PARAMS_TABLE_NAME}");
		sb.AppendLine($"SET {Names.PARAMS_NAME_NAME}={valueParamName}");
		sb.AppendLine($"WHERE {Names.PARAMS_ID_NAME}={idParamName}");

		using var command = new SqlCommand(sb.ToString(), connection);

		command.Parameters.Add(idParamName, System.Data.SqlDbType.Int).Value = data.Id;
		command.Parameters.Add(valueParamName, System.Data.SqlDbType.NVarChar).Value = data.Name;
		command.ExecuteNonQuery();
	}

	public void DeleteParameter(int id)
	{
		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string paramName = Names.FormatParameterName(Names.PARAMS_ID_NAME);
		string text =
			$"DELETE FROM {Names.PARAMS_TABLE_NAME} WHERE {Names.PARAMS_ID_NAME}={paramName}";

		using var command = new SqlCommand(text, connection);

		command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = id;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Clears every parameter row of a node; values stored in the per-type value tables are not
	/// deleted here.
	/// </summary>
	public void DeleteAllParameters(int nodeId)
	{
		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string paramName = Names.FormatParameterName(Names.PARAMS_PARENTID_NAME);
		string text =
			$"DELETE FROM {Names.PARAMS_TABLE_NAME} WHERE {Names.PARAMS_PARENTID_NAME}={paramName}";

		using var command = new SqlCommand(text, connection);

		command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = nodeId;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Looks up one value in the table named after the value type, e.g. ValueType String reads from
	/// StringValues.
	/// </summary>
	public object? ReadParameterValue(int id, ProfileParameterValueType valueType)
	{
		// Enum.GetName gives null for a value outside the enum, and the concatenation then yields
		// just Values as the table name.
		string tableName = Enum.GetName(typeof(ProfileParameterValueType), valueType) + "Values";

		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string paramName = Names.FormatParameterName(Names.VALUES_ID_NAME);
		string text = $"SELECT TOP 1 {Names.VALUES_VALUE_NAME} FROM {tableName} WHERE {Names.VALUES_ID_NAME}={paramName}";

		using var command = new SqlCommand(text, connection);

		command.Parameters.Add(paramName, System.Data.SqlDbType.Int).Value = id;
		// ExecuteScalar returns null when no row matches and DBNull.Value when the stored value is
		// NULL.
		return command.ExecuteScalar();
	}

	/// <summary>
	/// Upserts a value: it counts rows with the id in the type's table, then runs UPDATE if one
	/// exists and INSERT otherwise.
	/// </summary>
	public void UpdateParameterValue(int id, ProfileParameterValueType valueType, object value)
	{
		if(value is null)
			throw new ArgumentNullException(nameof(value));

		string tableName = Enum.GetName(typeof(ProfileParameterValueType), valueType) + "Values";

		// Maps each value type to the SqlDbType used to bind the value, e.g. Double binds as Float
		// and Binary as VarBinary; any other enum value falls back to Int.
		System.Data.SqlDbType dbType = System.Data.SqlDbType.Int;
		switch (valueType)
		{
			case ProfileParameterValueType.Int: dbType = System.Data.SqlDbType.Int; break;
			case ProfileParameterValueType.Long: dbType = System.Data.SqlDbType.BigInt; break;
			case ProfileParameterValueType.Double: dbType = System.Data.SqlDbType.Float; break;
			case ProfileParameterValueType.String: dbType = System.Data.SqlDbType.NVarChar; break;
			case ProfileParameterValueType.Binary: dbType = System.Data.SqlDbType.VarBinary; break;
			default: dbType = System.Data.SqlDbType.Int; break;
		}

		using SqlConnection connection = new(_ConnectionString);

		connection.Open();

		string idParamName = Names.FormatParameterName(Names.VALUES_ID_NAME);
		string valueParamName = Names.FormatParameterName(Names.VALUES_VALUE_NAME);

		StringBuilder sb = new();
		sb.AppendLine("SELECT COUNT(Id)");
		sb.AppendLine($"FROM {tableName}");
		sb.AppendLine($"WHERE {Names.VALUES_ID_NAME}={idParamName}");

		// True when at least one row already has this id. COUNT returns 0 rather than an empty
		// result when none do, so ExecuteScalar always yields an int to cast.
		bool updateValue = false;
		using (var command = new SqlCommand(sb.ToString(), connection))
		{
			command.Parameters.Add(idParamName, System.Data.SqlDbType.Int).Value = id;
			command.Parameters.Add(valueParamName, dbType).Value = value;
			updateValue = (int)command.ExecuteScalar() != 0;
		}

		sb.Clear();
		// Both branches use the same two parameter names, so the bindings below fit either
		// statement.
		if (updateValue)
		{
			sb.AppendLine($"UPDATE {tableName}");
			sb.AppendLine($"SET {Names.VALUES_VALUE_NAME}={valueParamName}");
			sb.AppendLine($"WHERE {Names.VALUES_ID_NAME}={idParamName}");
		}
		else
		{
			sb.AppendLine("INSERT INTO");
			sb.AppendLine($"{tableName}({Names.VALUES_ID_NAME}, {Names.VALUES_VALUE_NAME})");
			sb.AppendLine($"VALUES({idParamName}, {valueParamName})");
		}

		using var command2 = new SqlCommand(sb.ToString(), connection);

		command2.Parameters.Add(idParamName, System.Data.SqlDbType.Int).Value = id;
		command2.Parameters.Add(valueParamName, dbType).Value = value;
		command2.ExecuteNonQuery();
	}
}
