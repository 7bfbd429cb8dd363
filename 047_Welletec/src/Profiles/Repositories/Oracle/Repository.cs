/*
 * Stores profiles, a tree of nodes per profile, parameters attached to nodes, and each parameter's
 * typed value in Oracle tables. Every public method opens its own connection from the stored
 * connection string and runs one or more parameterized commands. It disposes the commands and
 * connection before returning, so the connection string is the only state shared between calls.
 * Profile ids are stored as strings and parsed back into Guid on read, while node and parameter
 * ids are integers the database returns on insert. Nodes with ParentId 0 are the top level of a
 * profile's tree, and values live in a separate table per value type, keyed by the parameter id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace Welletec.Profiles.Repositories.Oracle
{
	/// <summary>
	/// Репозиторий для взаимодействия с Oracle
	/// </summary>
	class Repository : IRepository
	{
		#region Fields

		/// <summary>
		/// Строка подключения к БД
		/// </summary>
		private readonly string _ConnectionString;

		#endregion Fields


		#region Constructors

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="connectionString">Строка подключения к БД</param>
		/// <exception cref="ArgumentException">Не задана строка подключения</exception>
		public Repository(string connectionString)
		{
			// Only blank input is rejected here; a malformed connection string is first noticed
			// when a method calls Open.
			if (string.IsNullOrWhiteSpace(connectionString))
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));

			_ConnectionString = connectionString;
		}

		#endregion Constructors


		#region IRepository

		/// <summary>
		/// Inserts the profile row and then two top-level nodes for it, in that order, on one
		/// connection. Each insert is a separate statement, and no transaction is opened around the
		/// three.
		/// </summary>
		public void CreateProfile(ProfileModel data)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				#region SAVE PROFILE

				string profileId = Names.FormatParameterName("Id");
				string profileName = Names.FormatParameterName("Name");

				StringBuilder query = new StringBuilder();
				query.AppendLine("INSERT INTO");
				query.AppendLine("Profiles");
				// VALUES without a column list depends on the Profiles columns being in Id, Name
				// order, the same order ReadProfile and ReadAllProfiles assume when they read
				// columns 0 and 1.
				query.AppendLine($"VALUES({profileId}, {profileName})");

				OracleCommand command = new OracleCommand(query.ToString(), connection);
				command.BindByName = true;
				using (command)
				{
					// The Guid id goes into a string column; ReadAllProfiles and the node readers
					// turn it back into a Guid with new Guid(string).
					command.Parameters.Add(profileId, OracleDbType.Varchar2).Value = data.Id;
					command.Parameters.Add(profileName, OracleDbType.NVarchar2).Value = data.Name;
					command.ExecuteNonQuery();
				}

				#endregion SAVE PROFILE

				#region SAVE HOME NODE

				string nodeProfileId = Names.FormatParameterName("ProfileId");
				// Recomputing from the same input gives the same placeholder, which the node
				// insert reuses for its Name column.
				profileName = Names.FormatParameterName("Name");

				query.Clear();
				query.AppendLine("INSERT INTO");
				query.AppendLine("Nodes(Name, ParentId, ProfileId)");
				// ParentId is the literal 0, which makes both nodes inserted here top-level nodes
				// of the profile; ReadProfileNodes finds them by that value.
				query.AppendLine($"VALUES({profileName}, 0, {nodeProfileId})");

				using (OracleCommand command2 = new OracleCommand(query.ToString(), connection))
				{
					command2.BindByName = true;
					// The first node gets an empty name; Oracle stores an empty string as NULL,
					// which the node readers turn back into string.Empty.
					command2.Parameters.Add(profileName, OracleDbType.NVarchar2).Value = string.Empty;
					command2.Parameters.Add(nodeProfileId, OracleDbType.Varchar2).Value = data.Id;
					command2.ExecuteNonQuery();
				}

				#endregion SAVE HOME NODE

				#region SAVE ROOT NODE

				// Runs the same INSERT text again with the current user name as the node name,
				// giving the profile its second top-level node.
				using (OracleCommand command3 = new OracleCommand(query.ToString(), connection))
				{
					command3.BindByName = true;
					command3.Parameters.Add(profileName, OracleDbType.NVarchar2).Value = Environment.UserName;
					command3.Parameters.Add(nodeProfileId, OracleDbType.Varchar2).Value = data.Id;
					command3.ExecuteNonQuery();
				}
				#endregion SAVE ROOT NODE
			}
		}

		/// <summary>
		/// Returns the profile whose stored id matches, or null when no row is found. The returned
		/// Id is the argument itself rather than a value read from the row, and Name is column 1 of
		/// SELECT *.
		/// </summary>
		public ProfileModel ReadProfile(Guid id)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string profileId = Names.FormatParameterName("Id");
				// With a single placeholder, positional binding already lines up, so BindByName is
				// not set here or in the other single-parameter commands.
				using (OracleCommand command = new OracleCommand($"SELECT * FROM Profiles WHERE Id={profileId}", connection))
				{
					command.Parameters.Add(profileId, OracleDbType.Varchar2).Value = id;
					using (OracleDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							return new ProfileModel()
							{
								Id = id,
								Name = reader.GetString(1)
							};
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Loads every profile; an empty table yields an empty list, and a stored id not in a Guid
		/// format makes new Guid throw FormatException.
		/// </summary>
		public List<ProfileModel> ReadAllProfiles()
		{
			List<ProfileModel> list = new List<ProfileModel>();
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				using (OracleCommand command = new OracleCommand("SELECT * FROM Profiles", connection))
				{
					using (OracleDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var model = new ProfileModel()
							{
								Id = new Guid(reader.GetString(0)),
								Name = reader.GetString(1)
							};
							list.Add(model);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Changes only the name of the profile with data.Id; when no row matches, the statement
		/// affects nothing and raises no error.
		/// </summary>
		public void UpdateProfile(ProfileModel data)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string profileId = Names.FormatParameterName("Id");
				string profileName = Names.FormatParameterName("Name");

				StringBuilder query = new StringBuilder();
				query.AppendLine("UPDATE Profiles");
				query.AppendLine($"SET Name={profileName}");
				query.AppendLine($"WHERE Id={profileId}");

				OracleCommand command = new OracleCommand(query.ToString(), connection);
				// The parameters are added with Id first, but the text uses Name first, so binding
				// by name keeps each value on its own placeholder; positional binding would swap
				// them.
				command.BindByName = true;
				using (command)
				{
					command.Parameters.Add(profileId, OracleDbType.Varchar2).Value = data.Id;
					command.Parameters.Add(profileName, OracleDbType.NVarchar2).Value = data.Name;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// The statement matches only the Profiles row; nodes carrying this profile id are not
		/// removed by this method's SQL.
		/// </summary>
		public void DeleteProfile(Guid id)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string profileId = Names.FormatParameterName("Id");

				string query = $"DELETE FROM Profiles WHERE Id={profileId}";
				using (OracleCommand command = new OracleCommand(query, connection))
				{
					command.Parameters.Add(profileId, OracleDbType.Varchar2).Value = id;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Inserts a node under data.ParentId, where 0 means top level, and writes the id the
		/// database returns into data.Id, so the caller's model is changed on success.
		/// </summary>
		public void CreateNode(ProfileNodeModel data)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string nodeName = Names.FormatParameterName("Name");
				string nodeParentId = Names.FormatParameterName("ParentId");
				string nodeProfileId = Names.FormatParameterName("ProfileId");
				string nodeId = Names.FormatParameterName("Id");

				StringBuilder query = new StringBuilder();
				query.AppendLine("INSERT INTO");
				query.AppendLine("Nodes(Name, ParentId, ProfileId)");
				query.AppendLine($"VALUES({nodeName}, {nodeParentId}, {nodeProfileId})");
				query.AppendLine($"RETURNING Id INTO {nodeId}");

				OracleCommand command = new OracleCommand(query.ToString(), connection);
				command.BindByName = true;
				using (command)
				{
					// A null or empty name is sent as a single space, so this insert never passes
					// an empty string, which Oracle would store as NULL.
					command.Parameters.Add(nodeName, OracleDbType.NVarchar2).Value = !string.IsNullOrEmpty(data.Name) ? data.Name : " ";
					command.Parameters.Add(nodeParentId, OracleDbType.Int32).Value = data.ParentId;
					command.Parameters.Add(nodeProfileId, OracleDbType.Varchar2).Value = data.ProfileId;
					// The RETURNING clause fills this output parameter. Its value arrives as an
					// OracleDecimal, hence the cast and ToInt32 when copying it into data.Id.
					var retId = new OracleParameter(nodeId, OracleDbType.Int32, System.Data.ParameterDirection.Output);
					command.Parameters.Add(retId);
					command.ExecuteNonQuery();
					data.Id = ((global::Oracle.ManagedDataAccess.Types.OracleDecimal)retId.Value).ToInt32();
				}
			}
		}

		/// <summary>
		/// Maps the row by position as Id, ParentId, ProfileId, Name, the same layout
		/// ReadChildNodes and ReadProfileNodes use. A NULL name, such as the one from the
		/// empty-named node, becomes string.Empty. Returns null when no node has the id.
		/// </summary>
		public ProfileNodeModel ReadNode(int id)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string nodeId = Names.FormatParameterName("Id");
				using (OracleCommand command = new OracleCommand($"SELECT * FROM Nodes WHERE Id={nodeId}", connection))
				{
					command.Parameters.Add(nodeId, OracleDbType.Int32).Value = id;
					using (OracleDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							return new ProfileNodeModel()
							{
								Id = reader.GetInt32(0),
								ParentId = reader.GetInt32(1),
								ProfileId = new Guid(reader.GetString(2)),
								Name = (reader.IsDBNull(3) == true) ? string.Empty : reader.GetString(3)
							};
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns only the direct children of parentId, not deeper descendants. Passing 0 matches
		/// top-level nodes of every profile, because ProfileId is not filtered here.
		/// </summary>
		public List<ProfileNodeModel> ReadChildNodes(int parentId)
		{
			List<ProfileNodeModel> list = new List<ProfileNodeModel>();
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string nodeParentId = Names.FormatParameterName("ParentId");
				using (OracleCommand command = new OracleCommand($"SELECT * FROM Nodes WHERE ParentId={nodeParentId}", connection))
				{
					command.Parameters.Add(nodeParentId, OracleDbType.Int32).Value = parentId;
					using (OracleDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var model = new ProfileNodeModel()
							{
								Id = reader.GetInt32(0),
								ParentId = reader.GetInt32(1),
								ProfileId = new Guid(reader.GetString(2)),
								Name = (reader.IsDBNull(3) == true) ? string.Empty : reader.GetString(3)
							};
							list.Add(model);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the top-level nodes of one profile. Right after CreateProfile that is two nodes:
		/// the empty-named one and the one named after the user.
		/// </summary>
		public List<ProfileNodeModel> ReadProfileNodes(Guid profileId)
		{
			List<ProfileNodeModel> list = new List<ProfileNodeModel>();
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string nodeProfileId = Names.FormatParameterName("ProfileId");

				StringBuilder query = new StringBuilder();
				query.AppendLine("SELECT * FROM ");
				query.AppendLine("Nodes ");
				query.AppendLine($"WHERE ParentId=0 AND ProfileId={nodeProfileId}");

				using (OracleCommand command = new OracleCommand(query.ToString(), connection))
				{
					command.Parameters.Add(nodeProfileId, OracleDbType.Varchar2).Value = profileId;
					using (OracleDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var model = new ProfileNodeModel()
							{
								Id = reader.GetInt32(0),
								ParentId = reader.GetInt32(1),
								ProfileId = new Guid(reader.GetString(2)),
								Name = (reader.IsDBNull(3) == true) ? string.Empty : reader.GetString(3)
							};
							list.Add(model);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Updates only the name, so ParentId and ProfileId keep their values. Binding by name is
		/// needed for the same reason as in UpdateProfile, since Id is added before Name.
		/// </summary>
		public void UpdateNode(ProfileNodeModel data)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string nodeId = Names.FormatParameterName("Id");
				string nodeName = Names.FormatParameterName("Name");

				StringBuilder query = new StringBuilder();
				query.AppendLine("UPDATE Nodes");
				query.AppendLine($"SET Name={nodeName}");
				query.AppendLine($"WHERE Id={nodeId}");

				OracleCommand command = new OracleCommand(query.ToString(), connection);
				command.BindByName = true;
				using (command)
				{
					command.Parameters.Add(nodeId, OracleDbType.Int32).Value = data.Id;
					command.Parameters.Add(nodeName, OracleDbType.NVarchar2).Value = data.Name;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// The statement matches only this node's row; children and parameters of the node are not
		/// removed by it.
		/// </summary>
		public void DeleteNode(int id)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string nodeId = Names.FormatParameterName("Id");
				string query = $"DELETE FROM Nodes WHERE Id={nodeId}";
				using (OracleCommand command = new OracleCommand(query, connection))
				{
					command.Parameters.Add(nodeId, OracleDbType.Int32).Value = id;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Matches only rows whose ParentId equals the argument, which is a single level of the
		/// tree.
		/// </summary>
		public void DeleteChildNodes(int parentId)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string nodeParentId = Names.FormatParameterName("ParentId");
				string query = $"DELETE FROM Nodes WHERE ParentId={nodeParentId}";
				using (OracleCommand command = new OracleCommand(query, connection))
				{
					command.Parameters.Add(nodeParentId, OracleDbType.Int32).Value = parentId;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Inserts a parameter on data.NodeId, storing the value type as the enum's integer, then
		/// writes the returned id into data.Id as CreateNode does. The value itself is written
		/// separately by UpdateParameterValue.
		/// </summary>
		public void CreateParameter(ProfileParameterModel data)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string paramName = Names.FormatParameterName("Name");
				string paramNodeId = Names.FormatParameterName("NodeId");
				string paramType = Names.FormatParameterName("ValueType");
				string paramId = Names.FormatParameterName("Id");

				StringBuilder query = new StringBuilder();
				query.AppendLine("INSERT INTO");
				query.AppendLine("Parameters(Name, NodeId, ValueType)");
				query.AppendLine($"VALUES({paramName}, {paramNodeId}, {paramType})");
				query.AppendLine($"RETURNING Id INTO {paramId}");

				OracleCommand command = new OracleCommand(query.ToString(), connection);
				command.BindByName = true;
				using (command)
				{
					command.Parameters.Add(paramName, OracleDbType.NVarchar2).Value = data.Name;
					command.Parameters.Add(paramNodeId, OracleDbType.Int32).Value = data.NodeId;
					command.Parameters.Add(paramType, OracleDbType.Int32).Value = (int)data.ValueType;
					var retId = new OracleParameter(paramId, OracleDbType.Int32, System.Data.ParameterDirection.Output);
					command.Parameters.Add(retId);
					command.ExecuteNonQuery();
					data.Id = ((global::Oracle.ManagedDataAccess.Types.OracleDecimal)retId.Value).ToInt32();
				}
			}
		}

		/// <summary>
		/// Reads columns by position as Id, Name, NodeId, ValueType, and casts the integer type
		/// code straight back to the enum. Returns null when no row matches.
		/// </summary>
		public ProfileParameterModel ReadParameter(int id)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string fieldId = Names.FormatParameterName("Id");
				using (OracleCommand command = new OracleCommand($"SELECT * FROM Parameters WHERE Id={fieldId}", connection))
				{
					command.Parameters.Add(fieldId, OracleDbType.Int32).Value = id;
					using (OracleDataReader reader = command.ExecuteReader())
					{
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
				}
			}
			return null;
		}

		/// <summary>
		/// Lists every parameter of one node, or returns an empty list when it has none.
		/// </summary>
		public List<ProfileParameterModel> ReadNodeParameters(int nodeId)
		{
			List<ProfileParameterModel> list = new List<ProfileParameterModel>();
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string profileNodeId = Names.FormatParameterName("NodeId");
				using (OracleCommand command = new OracleCommand($"SELECT * FROM Parameters WHERE NodeId={profileNodeId}", connection))
				{
					command.Parameters.Add(profileNodeId, OracleDbType.Int32).Value = nodeId;
					using (OracleDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var model = new ProfileParameterModel()
							{
								Id = reader.GetInt32(0),
								Name = reader.GetString(1),
								NodeId = reader.GetInt32(2),
								ValueType = (ProfileParameterValueType)reader.GetInt32(3)
							};
							list.Add(model);
						}
					}
				}
			}
			return list;
		}

		public void UpdateParameter(ProfileParameterModel data)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string paramId = Names.FormatParameterName("Id");
				string paramName = Names.FormatParameterName("Name");

				StringBuilder query = new StringBuilder();
				query.AppendLine("UPDATE Parameters");
				query.AppendLine($"SET Name={paramName}");
				query.AppendLine($"WHERE Id={paramId}");

				OracleCommand command = new OracleCommand(query.ToString(), connection);
				command.BindByName = true;
				using (command)
				{
					command.Parameters.Add(paramId, OracleDbType.Int32).Value = data.Id;
					command.Parameters.Add(paramName, OracleDbType.NVarchar2).Value = data.Name;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// The statement matches only the Parameters row; a row with the same id in a values table
		/// is not touched by it.
		/// </summary>
		public void DeleteParameter(int id)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string paramId = Names.FormatParameterName("Id");
				string query = $"DELETE FROM Parameters WHERE Id={paramId}";
				using (OracleCommand command = new OracleCommand(query, connection))
				{
					command.Parameters.Add(paramId, OracleDbType.Int32).Value = id;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Removes all parameters of one node in a single statement; values stored under those
		/// parameter ids are not touched by it.
		/// </summary>
		public void DeleteAllParameters(int nodeId)
		{
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string profileNodeId = Names.FormatParameterName("NodeId");
				string query = $"DELETE FROM Parameters WHERE NodeId={profileNodeId}";
				using (OracleCommand command = new OracleCommand(query, connection))
				{
					command.Parameters.Add(profileNodeId, OracleDbType.Int32).Value = nodeId;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Reads a value from the table for the given type, then converts it to the matching .NET
		/// type. The caller must pass the type the value was written with, since each type has its
		/// own table.
		/// </summary>
		public object ReadParameterValue(int id, ProfileParameterValueType valueType)
		{
			// The table name is the enum member name plus "Values"; for example, Double gives
			// DoubleValues. It is built into the SQL text because a table name cannot be a bind
			// parameter.
			string tableName = System.Enum.GetName(typeof(ProfileParameterValueType), valueType) + "Values";
			object val;
			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();
				string paramId = Names.FormatParameterName("Id");
				// rownum = 1 keeps at most one row, so ExecuteScalar sees a single value even if
				// the id occurs more than once.
				using (OracleCommand command = new OracleCommand($"SELECT Value FROM {tableName} WHERE Id={paramId} AND rownum = 1", connection))
				{
					command.Parameters.Add(paramId, OracleDbType.Int32).Value = id;
					val = command.ExecuteScalar();
				}
			}

			// ExecuteScalar returns null when no row exists, and that null is passed back to the
			// caller unchanged.
			if (val != null)
			{
				switch (valueType)
				{
					case ProfileParameterValueType.Int: return Convert.ToInt32(val);
					case ProfileParameterValueType.Long: return Convert.ToInt64(val);
					case ProfileParameterValueType.Double: return Convert.ToDouble(val);
					case ProfileParameterValueType.String: return val.ToString();
					// The as cast yields null instead of throwing when the stored value is not a
					// byte array.
					case ProfileParameterValueType.Binary: return val as byte[];
				}
			}

			return val;
		}

		/// <summary>
		/// Writes the value for a parameter id into the table for its type, updating an existing
		/// row or inserting one when none exists. A null value is rejected before any connection is
		/// opened.
		/// </summary>
		public void UpdateParameterValue(int id, ProfileParameterValueType valueType, object value)
		{
			if (value == null) throw new ArgumentNullException(nameof(value));

			string tableName = System.Enum.GetName(typeof(ProfileParameterValueType), valueType) + "Values";
			// Int32 is also what remains when valueType matches none of the cases below.
			OracleDbType oracleDbType = OracleDbType.Int32;
			switch (valueType)
			{
				case ProfileParameterValueType.Int: oracleDbType = OracleDbType.Int32; break;
				case ProfileParameterValueType.Long: oracleDbType = OracleDbType.Int64; break;
				case ProfileParameterValueType.Double: oracleDbType = OracleDbType.Double; break;
				case ProfileParameterValueType.String: oracleDbType = OracleDbType.NClob; break;
				case ProfileParameterValueType.Binary: oracleDbType = OracleDbType.Blob; break;
			}

			using (OracleConnection connection = new OracleConnection(_ConnectionString))
			{
				connection.Open();

				string paramId = Names.FormatParameterName("Id");
				string paramValue = Names.FormatParameterName("Value");

				StringBuilder query = new StringBuilder();
				query.AppendLine("SELECT COUNT(Id)");
				query.AppendLine($"FROM {tableName}");
				query.AppendLine($"WHERE Id={paramId}");

				bool exists = false;
				using (OracleCommand command = new OracleCommand(query.ToString(), connection))
				{
					command.Parameters.Add(paramId, OracleDbType.Int32).Value = id;
					// A count above zero means a row exists. For example, a first call for id 7
					// sees 0 and inserts, and a second call sees 1 and updates.
					exists = Convert.ToInt32(command.ExecuteScalar()) != 0;
				}

				query.Clear();
				if (exists)
				{
					query.AppendLine($"UPDATE {tableName}");
					query.AppendLine($"SET Value={paramValue}");
					query.AppendLine($"WHERE Id={paramId}");
				}
				else
				{
					query.AppendLine("INSERT INTO");
					query.AppendLine($"{tableName}(Id, Value)");
					query.AppendLine($"VALUES({paramId}, {paramValue})");
				}

				// In the UPDATE text Value comes before Id while the parameters are added Id
				// first, so binding by name keeps each value on the right placeholder in that
				// branch.
				OracleCommand command2 = new OracleCommand(query.ToString(), connection);
				command2.BindByName = true;
				using (command2)
				{
					command2.Parameters.Add(paramId, OracleDbType.Int32).Value = id;
					command2.Parameters.Add(paramValue, oracleDbType).Value = value;
					command2.ExecuteNonQuery();
				}
			}
		}

		#endregion IRepository
	}
}
