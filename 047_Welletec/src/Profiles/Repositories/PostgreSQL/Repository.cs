/*
 * Stores and reads profiles, their tree of nodes and the parameters attached to nodes in a
 * PostgreSQL database, opening a fresh connection inside each method call. Profiles are keyed by a
 * Guid. Nodes carry a parent id and a profile id, where a parent id of 0 marks a top-level node.
 * Parameters hang on a node id and keep a value-type code, and that code selects which per-type
 * table holds their value. Rows are read back by column ordinal, so the column order of each table
 * is part of what the code relies on. Parameter values are written and read apart from parameter
 * rows, through table names built from the value type.
 */
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Welletec.Profiles.Repositories.PostgreSQL
{
    /// <summary>
    /// Данный класс открывает доступ к хранилищу данных, в котором хранятся профили, узлы и параметры, на уровне PostgreSQL.
    /// </summary>
    /// <seealso cref="Welletec.Profiles.IRepository" />
    internal class Repository : IRepository
    {
        /// <summary>
        /// Строка подключения для работы с данными.
        /// </summary>
        private readonly string _ConnectionString;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Repository"/>.
        /// </summary>
        /// <param name="connectionString">Строка подключения для работы с данными.</param>
        /// <exception cref="ArgumentException">Возникает в случае, если строка подключения пуста.</exception>
        public Repository(string connectionString)
        {
            // Rejects null, empty and whitespace-only strings at construction, so later methods
            // can open connections without checking again. The string is not parsed here, so a
            // malformed one only fails at the first Open.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
            }

            // Kept for the object's lifetime. Each method builds, opens and disposes its own
            // NpgsqlConnection from it, so no connection state is shared between calls.
            _ConnectionString = connectionString;
        }

        #region IRepository Members (Profiles)

        /// <summary>
        /// Создает новый профиль.
        /// </summary>
        /// <param name="data">Данные о профиле.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void CreateProfile(ProfileModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The three inserts below run in sequence on this one open connection, and disposing
            // it at the end of the using block closes it.
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                #region create profile query

                // The same placeholder string must appear both in the SQL text and in
                // Parameters.Add, so each name is computed once and used in both places.
                string profileIdParam = Names.FormatParameterName("Id");
                string profileNameParam = Names.FormatParameterName("Name");

                StringBuilder commandText = new ();
                commandText.AppendLine("INSERT INTO");
                commandText.AppendLine(Names.Profiles);
                // No column list is given, so the values bind by position: the profile table's
                // columns must be Id then Name, the same order ReadAllProfiles reads by ordinal.
                commandText.AppendLine($"VALUES({profileIdParam}, {profileNameParam})");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    // The profile Guid comes from the caller, not from the database. It is also
                    // bound as ProfileId for both node inserts below.
                    command.Parameters.Add(profileIdParam, NpgsqlDbType.Uuid).Value = data.Id;
                    command.Parameters.Add(profileNameParam, NpgsqlDbType.Varchar).Value = data.Name;
                    command.ExecuteNonQuery();
                }

                #endregion

                #region create root node query

                string nodeProfileIdParam = Names.FormatParameterName("ProfileId");
                string nodeNameParam = Names.FormatParameterName("Name");

                // Clears the builder so it can be reused. The text built next is also reused
                // unchanged by the second node insert.
                commandText.Clear();
                commandText.AppendLine("INSERT INTO");
                // Unlike CreateNode, this column list is literal text rather than Names constants,
                // so renaming columns through Names does not change this statement.
                commandText.AppendLine("Nodes(Name, ParentId, ProfileId)");
                // ParentId is the literal 0, so the node lands at the top level of the profile,
                // where ReadProfileNodes' ParentId=0 filter finds it.
                commandText.AppendLine($"VALUES({nodeNameParam}, 0, {nodeProfileIdParam})");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    // The first node inserted for a profile has an empty string as its name.
                    command.Parameters.Add(nodeNameParam, NpgsqlDbType.Varchar).Value = string.Empty;
                    command.Parameters.Add(nodeProfileIdParam, NpgsqlDbType.Uuid).Value = data.Id;
                    command.ExecuteNonQuery();
                }

                #endregion

                #region create owner query

                // Runs the exact text of the previous insert again, so the profile gets a second
                // node with ParentId 0. A new command object is created and the parameters are
                // bound again, because the earlier command and its parameters were disposed.
                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    // The node name is the user name of the process running this code, taken from
                    // Environment.UserName.
                    command.Parameters.Add(nodeNameParam, NpgsqlDbType.Varchar).Value = Environment.UserName;
                    command.Parameters.Add(nodeProfileIdParam, NpgsqlDbType.Uuid).Value = data.Id;
                    command.ExecuteNonQuery();
                }

                #endregion
            }
        }

        /// <summary>
        /// Читает и возвращает данные о профиле по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор профиля.</param>
        /// <returns>Данные профиля, если он был найден; в противном случае, возвращает null.</returns>
        public ProfileModel ReadProfile(Guid id)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");

                // Table and column names are interpolated into the text, because SQL identifiers
                // cannot be passed as parameters. The id value itself goes through a typed Uuid
                // parameter.
                using (NpgsqlCommand command = new ($"SELECT * FROM {Names.Profiles} WHERE {Names.Id}={idParam}", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Uuid).Value = id;

                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is used. Id is taken from the argument rather than
                        // from the row, and Name is read from ordinal 1.
                        if (reader.Read())
                        {
                            return new ProfileModel
                            {
                                Id = id,
                                Name = reader.GetString(1)
                            };
                        }
                    }
                }
            }

            // Reached when no row matched, so callers must handle a null result.
            return null;
        }

        /// <summary>
        /// Читает и возвращает данные о всех профилях.
        /// </summary>
        /// <returns>Список данных о всех профилях; в противном случае, пустой список.</returns>
        public List<ProfileModel> ReadAllProfiles()
        {
            // Created before connecting, so a table with no rows yields an empty list rather than
            // null.
            List<ProfileModel> profiles = new ();

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                using (NpgsqlCommand command = new ($"SELECT * FROM {Names.Profiles}", connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        // The query has no ORDER BY, so the list order is whatever PostgreSQL
                        // returns.
                        while (reader.Read())
                        {
                            profiles.Add(new ProfileModel
                            {
                                Id = reader.GetGuid(0),
                                Name = reader.GetString(1)
                            });
                        }
                    }
                }
            }

            return profiles;
        }

        /// <summary>
        /// Обновляет данные о профиле.
        /// </summary>
        /// <param name="data">Данные о профиле.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void UpdateProfile(ProfileModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");
                string nameParam = Names.FormatParameterName("Name");

                StringBuilder commandText = new ();
                commandText.AppendLine($"UPDATE {Names.Profiles}");
                commandText.AppendLine($"SET {Names.Name}={nameParam}");
                // Only Name is changed. If no row has that Id, the UPDATE affects zero rows, and
                // no error follows because the affected count from ExecuteNonQuery is discarded.
                commandText.AppendLine($"WHERE {Names.Id}={idParam}");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Uuid).Value = data.Id;
                    command.Parameters.Add(nameParam, NpgsqlDbType.Varchar).Value = data.Name;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Удаляет данные о профиле по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор профиля.</param>
        public void DeleteProfile(Guid id)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");

                // The statement targets rows of the profile table only. Nodes carrying this
                // ProfileId are not named in it.
                using (NpgsqlCommand command = new ($"DELETE FROM {Names.Profiles} WHERE {Names.Id}={idParam}", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Uuid).Value = id;
                    command.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region IRepository Members (Nodes)

        /// <summary>
        /// Создает новый узел.
        /// </summary>
        /// <param name="data">Данные об узле.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void CreateNode(ProfileNodeModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string nameParam = Names.FormatParameterName("Name");
                string parentParam = Names.FormatParameterName("ParentId");
                string profileParam = Names.FormatParameterName("ProfileId");

                StringBuilder commandText = new ();
                commandText.AppendLine("INSERT INTO");
                // The column list uses the Names constants, and the row's Id is left for the
                // database to assign.
                commandText.AppendLine($"{Names.Nodes}({Names.Name}, {Names.ParentId}, {Names.ProfileId})");
                commandText.AppendLine($"VALUES({nameParam}, {parentParam}, {profileParam})");
                // RETURNING makes the INSERT produce the new row's Id as a one-column result,
                // which ExecuteScalar below picks up.
                commandText.AppendLine($"RETURNING {Names.Id}");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(nameParam, NpgsqlDbType.Varchar).Value = data.Name;
                    command.Parameters.Add(parentParam, NpgsqlDbType.Integer).Value = data.ParentId;
                    command.Parameters.Add(profileParam, NpgsqlDbType.Uuid).Value = data.ProfileId;
                    // The caller's model is modified in place. After the call, data.Id holds the
                    // database id, so the same object can supply a NodeId to CreateParameter or a
                    // ParentId to another CreateNode.
                    data.Id = (int)command.ExecuteScalar(); //Возвращает идентификатор созданной записи
                }
            }
        }

        /// <summary>
        /// Читает и возвращает данные о узле по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор узла.</param>
        /// <returns>Данные узла, если он был найден; в противном случае, возвращает null.</returns>
        public ProfileNodeModel ReadNode(int id)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");
                
                using (NpgsqlCommand command = new ($"SELECT * FROM {Names.Nodes} WHERE {Names.Id}={idParam}", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;

                    using (var reader = command.ExecuteReader())
                    {
                        // Ordinals 0 to 3 map to Id, ParentId, ProfileId and Name. ReadChildNodes
                        // and ReadProfileNodes use the same mapping, so a change to the node
                        // table's column order must be matched in all three.
                        if (reader.Read())
                        {
                            return new ProfileNodeModel
                            {
                                Id = reader.GetInt32(0),
                                ParentId = reader.GetInt32(1),
                                ProfileId = reader.GetGuid(2),
                                Name = reader.GetString(3)
                            };
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Читает и возвращает данные о дочерних узлах - их идентификаторы совпадают с указанным родительским идентификатором.
        /// </summary>
        /// <param name="parentId">Идентификатор родительского узла.</param>
        /// <returns>Список данных о дочерних узлах; в противном случае, пустой список.</returns>
        public List<ProfileNodeModel> ReadChildNodes(int parentId)
        {
            List<ProfileNodeModel> nodes = new ();

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string parentParam = Names.FormatParameterName("ParentId");

                // Matches direct children only; grandchildren are not returned. Passing 0 returns
                // the top-level nodes of every profile, because ProfileId is not filtered here.
                using (NpgsqlCommand command = new ($"SELECT * FROM {Names.Nodes} WHERE {Names.ParentId}={parentParam}", connection))
                {
                    command.Parameters.Add(parentParam, NpgsqlDbType.Integer).Value = parentId;

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            nodes.Add(new ProfileNodeModel
                            {
                                Id = reader.GetInt32(0),
                                ParentId = reader.GetInt32(1),
                                ProfileId = reader.GetGuid(2),
                                Name = reader.GetString(3)
                            });
                        }
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Читает и возвращает данные обо всех узлах профиля, которые являются дочерними для корневого узла.
        /// </summary>
        /// <param name="profileId">Идентификатор профиля.</param>
        /// <returns>Список данных обо всех узлах профиля, которые являются дочерними для корневого узла; в противном случае, пустой список.</returns>
        public List<ProfileNodeModel> ReadProfileNodes(Guid profileId)
        {
            List<ProfileNodeModel> nodes = new ();

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string profileIdParam = Names.FormatParameterName("ProfileId");

                StringBuilder commandText = new ();
                commandText.AppendLine("SELECT * FROM ");
                commandText.AppendLine($"{Names.Nodes} ");
                // Selects the profile's nodes whose ParentId is 0. After CreateProfile, these are
                // the empty-named node and the node named by the user name, plus any node created
                // through CreateNode with ParentId 0. Each AppendLine adds a line break, which
                // keeps the tokens apart.
                commandText.AppendLine($"WHERE {Names.ParentId}=0 AND {Names.ProfileId}={profileIdParam}");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(profileIdParam, NpgsqlDbType.Uuid).Value = profileId;

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            nodes.Add(new ProfileNodeModel
                            {
                                Id = reader.GetInt32(0),
                                ParentId = reader.GetInt32(1),
                                ProfileId = reader.GetGuid(2),
                                Name = reader.GetString(3)
                            });
                        }
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Обновляет данные об узле.
        /// </summary>
        /// <param name="data">Данные об узле.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void UpdateNode(ProfileNodeModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");
                string nameParam = Names.FormatParameterName("Name");

                StringBuilder commandText = new ();
                commandText.AppendLine($"UPDATE {Names.Nodes}");
                // Only Name is updated. ParentId and ProfileId stay as stored, so this method
                // cannot move a node to another parent or profile.
                commandText.AppendLine($"SET {Names.Name}={nameParam}");
                commandText.AppendLine($"WHERE {Names.Id}={idParam}");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = data.Id;
                    command.Parameters.Add(nameParam, NpgsqlDbType.Varchar).Value = data.Name;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Удаляет данные об узле по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор узла.</param>
        public void DeleteNode(int id)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");

                // Removes only this node's row. Its child nodes and its parameters are left in
                // place unless DeleteChildNodes and DeleteAllParameters are called for them.
                using (NpgsqlCommand command = new ($"DELETE FROM {Names.Nodes} WHERE {Names.Id}={idParam}", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Удаляет дочерние узлы - их идентификаторы совпадают с указанным родительским идентификатором.
        /// </summary>
        /// <param name="parentId">The parent identifier.</param>
        public void DeleteChildNodes(int parentId)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string parentParam = Names.FormatParameterName("ParentId");

                // Removes one level only. For a chain 5 → 7 → 9, DeleteChildNodes(5) removes node
                // 7 but leaves node 9, whose ParentId is 7.
                using (NpgsqlCommand command = new ($"DELETE FROM {Names.Nodes} WHERE {Names.ParentId}={parentParam}", connection))
                {
                    command.Parameters.Add(parentParam, NpgsqlDbType.Integer).Value = parentId;
                    command.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region IRepository Members (Parameters)

        /// <summary>
        /// Создает новый параметр.
        /// </summary>
        /// <param name="data">Данные о параметре.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void CreateParameter(ProfileParameterModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string nameParam = Names.FormatParameterName("Name");
                string nodeParam = Names.FormatParameterName("NodeId");
                string typeParam = Names.FormatParameterName("ValueType");

                StringBuilder commandText = new ();
                commandText.AppendLine("INSERT INTO");
                // Unlike the node and profile tables, the inserted columns are Name, NodeId and
                // ValueType, while the select mapping reads Id, Name, NodeId, ValueType at
                // ordinals 0 to 3.
                commandText.AppendLine($"{Names.Parameters}({Names.Name}, {Names.NodeId}, {Names.ValueType})");
                commandText.AppendLine($"VALUES({nameParam}, {nodeParam}, {typeParam})");
                commandText.AppendLine($"RETURNING {Names.Id}");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(nameParam, NpgsqlDbType.Varchar).Value = data.Name;
                    command.Parameters.Add(nodeParam, NpgsqlDbType.Integer).Value = data.NodeId;
                    // The enum is stored as its integer value. ReadParameter and
                    // ReadNodeParameters cast it back with (ProfileParameterValueType).
                    command.Parameters.Add(typeParam, NpgsqlDbType.Integer).Value = (int)data.ValueType;
                    // As in CreateNode, the new id is written back into the caller's model.
                    data.Id = (int)command.ExecuteScalar(); //Возвращает идентификатор созданной записи
                }
            }
        }

        /// <summary>
        /// Читает и возвращает данные о параметре по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <returns>Данные о параметре, если он был найден; в противном случае, возвращает null.</returns>
        public ProfileParameterModel ReadParameter(int id)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");

                using (NpgsqlCommand command = new ($"SELECT * FROM {Names.Parameters} WHERE {Names.Id}={idParam}", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;

                    using (var reader = command.ExecuteReader())
                    {
                        // Id is taken from the argument. The int-to-enum cast is not checked, so
                        // an integer with no defined member still becomes a
                        // ProfileParameterValueType value.
                        if (reader.Read())
                        {
                            return new ProfileParameterModel
                            {
                                Id = id,
                                Name = reader.GetString(1),
                                NodeId = reader.GetInt32(2),
                                ValueType = (ProfileParameterValueType)(reader.GetInt32(3))
                            };
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Читает и возвращает данные обо всех параметрах узла:
        /// </summary>
        /// <param name="nodeId">Идентификатор узла.</param>
        /// <returns>Список данных обо всех параметрах узла; в противном случае, пустой список.</returns>
        public List<ProfileParameterModel> ReadNodeParameters(int nodeId)
        {
            List<ProfileParameterModel> parameters = new ();

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string nodeParam = Names.FormatParameterName("NodeId");

                // Returns every parameter row whose NodeId matches, in the order the database
                // returns them. A node with no parameters gives an empty list.
                using (NpgsqlCommand command = new ($"SELECT * FROM {Names.Parameters} WHERE {Names.NodeId}={nodeParam}", connection))
                {
                    command.Parameters.Add(nodeParam, NpgsqlDbType.Integer).Value = nodeId;

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            parameters.Add(new ProfileParameterModel
                            {
                                Id = reader.GetInt32(0),
                                Name = reader.GetString(1),
                                NodeId = reader.GetInt32(2),
                                ValueType = (ProfileParameterValueType)(reader.GetInt32(3))
                            });
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Обновляет данные о параметре.
        /// </summary>
        /// <param name="data">Данные о параметре.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void UpdateParameter(ProfileParameterModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");
                string nameParam = Names.FormatParameterName("Name");

                StringBuilder commandText = new ();
                commandText.AppendLine($"UPDATE {Names.Parameters}");
                commandText.AppendLine($"SET {Names.Name}={nameParam}");
                // Only Name is updated. NodeId and ValueType stay, so the per-type value table
                // that holds this parameter's value is unchanged.
                commandText.AppendLine($"WHERE {Names.Id}={idParam}");

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = data.Id;
                    command.Parameters.Add(nameParam, NpgsqlDbType.Varchar).Value = data.Name;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Удаляет данные о параметре по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        public void DeleteParameter(int id)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");

                // Removes the parameter row only. Its value row in the per-type table is not part
                // of this statement.
                using (NpgsqlCommand command = new ($"DELETE FROM {Names.Parameters} WHERE {Names.Id}={idParam}", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes all parameters of the node.
        /// </summary>
        /// <param name="nodeId">Node's identifier.</param>
        public void DeleteAllParameters(int nodeId)
        {
            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string nodeParam = Names.FormatParameterName("NodeId");

                // Removes all parameter rows of one node in a single statement. Their value rows
                // in the per-type tables are not touched.
                using (NpgsqlCommand command = new ($"DELETE FROM {Names.Parameters} WHERE {Names.NodeId}={nodeParam}", connection))
                {
                    command.Parameters.Add(nodeParam, NpgsqlDbType.Integer).Value = nodeId;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Читает и возвращает значение параметра по его идентификатору и типу значения.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <param name="valueType">Тип значения параметра.</param>
        /// <returns>Значение параметра.</returns>
        public object ReadParameterValue(int id, ProfileParameterValueType valueType)
        {
            // The table name is the enum member's name plus "Values", for example Double gives
            // "DoubleValues". Enum.GetName returns null for an undefined value, and null +
            // "Values" yields just "Values".
            string tableName = Enum.GetName(typeof(ProfileParameterValueType), valueType) + "Values";

            object value;

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");

                // Value rows are keyed by the parameter's Id, and LIMIT 1 caps the result at a
                // single row.
                using (NpgsqlCommand command = new ($"SELECT {Names.Value} FROM {tableName} WHERE {Names.Id}={idParam} LIMIT 1", connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;
                    // ExecuteScalar returns null when no row matched and DBNull.Value when the
                    // column holds SQL NULL. Callers can therefore get either of these as well as
                    // a stored value.
                    value = command.ExecuteScalar();
                }
            }

            return value;
        }

        /// <summary>
        /// Обновляет значение параметра.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <param name="valueType">Тип значения параметра.</param>
        /// <param name="value">Новое значение параметра.</param>
        /// <exception cref="ArgumentNullException">Возникает в случае, если входной параметр равен null.</exception>
        public void UpdateParameterValue(int id, ProfileParameterValueType valueType, object value)
        {
            // A null value is rejected before any connection is opened.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Built by the same rule as in ReadParameterValue, so both methods address the same
            // table for a given value type.
            string tableName = Enum.GetName(typeof(ProfileParameterValueType), valueType) + "Values";

            // Picks the NpgsqlDbType used to bind the value. Integer remains for any valueType
            // that no case below matches.
            NpgsqlDbType paramType = NpgsqlDbType.Integer; //(по умолчанию)

            switch (valueType)
            {
                case ProfileParameterValueType.Int:
                    paramType = NpgsqlDbType.Integer;   //4-х байтовое целое с учетом знака
                    break;

                case ProfileParameterValueType.Long:
                    paramType = NpgsqlDbType.Bigint;    //8-го байтовое целое с учетом знака
                    break;

                case ProfileParameterValueType.Double:
                    paramType = NpgsqlDbType.Double;    //8-го байтовое число с плавающей запятой
                    break;

                case ProfileParameterValueType.String:
                    paramType = NpgsqlDbType.Text;      //Строка переменной длины, не ограничена
                    break;

                case ProfileParameterValueType.Binary:
                    paramType = NpgsqlDbType.Bytea;     //Двоичная строка, последовательность октетов
                    break;
            }

            using (NpgsqlConnection connection = new (_ConnectionString))
            {
                connection.Open();

                string idParam = Names.FormatParameterName("Id");
                string valueParam = Names.FormatParameterName("Value");

                #region check value query

                StringBuilder commandText = new ();
                // COUNT gives how many value rows exist for this parameter id. The result decides
                // below whether the value row is updated or inserted.
                commandText.AppendLine($"SELECT COUNT({Names.Id})");
                commandText.AppendLine($"FROM {tableName}");
                commandText.AppendLine($"WHERE {Names.Id}={idParam}");

                bool valueExisted = false;

                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;
                    command.Parameters.Add(valueParam, paramType).Value = value;
                    // PostgreSQL's COUNT yields bigint, which Npgsql returns as long, hence the
                    // cast to long. Any nonzero count marks the value as existing.
                    valueExisted = (((long) command.ExecuteScalar()) != 0);
                }

                #endregion

                #region update value query

                // The builder is emptied and reused for the write statement.
                commandText.Clear();

                // Completes a two-step upsert. For example, the first call for id 12 with type Int
                // finds a count of 0 and inserts (12, value) into IntValues. A later call with the
                // same id and type counts 1 and updates that row instead.
                if (valueExisted)
                {
                    commandText.AppendLine($"UPDATE {tableName}");
                    commandText.AppendLine($"SET {Names.Value}={valueParam}");
                    commandText.AppendLine($"WHERE {Names.Id}={idParam}");
                }
                else
                {
                    commandText.AppendLine("INSERT INTO");
                    commandText.AppendLine($"{tableName}({Names.Id}, {Names.Value})");
                    commandText.AppendLine($"VALUES({idParam}, {valueParam})");
                }

                // A new command is built for the second statement, and both placeholders are bound
                // again under the same names used in its text.
                using (NpgsqlCommand command = new (commandText.ToString(), connection))
                {
                    command.Parameters.Add(idParam, NpgsqlDbType.Integer).Value = id;
                    command.Parameters.Add(valueParam, paramType).Value = value;
                    command.ExecuteNonQuery();
                }

                #endregion
            }
        }

        #endregion
    }
}
