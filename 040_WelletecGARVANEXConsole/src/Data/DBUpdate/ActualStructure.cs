/*
 * Keeps a description of PostgreSQL schema objects and their fields in helper tables, and moves it
 * between those tables and an XML file. GetActualStructXML exports it: UpdateActualMetadata
 * creates the helper tables and functions, GetFromDatabase reads them into structureComponents,
 * and SerializeToXML produces the file text. UpdateActualDBStruct imports it: it reads the last
 * started version, recreates the metadata, runs versioned upto_before scripts, and reloads the
 * tables from the XML through DeserializeFromXMLToDatabase. It then calls update_db_struct, runs
 * upto_after and grant scripts, and judges success only by 'E' rows in actual_structure_report.
 * The shared state is those database tables, not fields of this class.
 */
namespace Welletec.GARVANEX.Console.Data.DBUpdate
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Xml.Serialization;
	using Welletec.GARVANEX.Common;
	using Microsoft.Extensions.Logging;
	using Npgsql;

	/// <summary>
	/// Описание структуры данных БД Postgre 
	/// </summary>
	public class ActualStructure
	{

		/// <summary>
		/// Public field, so XmlSerializer writes and reads it as the body of the XML.
		/// GetFromDatabase appends to it without clearing it first.
		/// </summary>
		public List<StructureComponent> structureComponents = new List<StructureComponent>();
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create the object while
		/// deserializing.
		/// </summary>
		public ActualStructure() { }

		/// <summary>
		/// Получить по описание структуры БД
		/// </summary>
		/// <param name="pgEngine">Соединение с БД</param> 
		public void GetFromDatabase(ConsolePGSQLEngine pgEngine)
		{
			List<object[]> lst;

			// выполняем процедуру обновления данных об актуальных объектах БД
			string sql = "SELECT * FROM get_actual_db_struct();";
			// Refreshes the actual_structure tables on the server before they are read below; its
			// result is not checked.
			pgEngine.ExecuteSQL(sql);

			//получаем заполненные данные об объектах БД			
			sql = "SELECT id, component_type, component_name, component_signature, table_name, depend_name, component_drop_sql, component_sql, " +
				  "component_md5, start_version FROM actual_structure;";

			// Each row is an object[] in the SELECT column order, so records[0] is id and
			// records[9] is start_version.
			lst = pgEngine.GetDBData(sql, "ActualStructure.GetFromDatabase");

			// With no rows, structureComponents is left as it was and the fields table is never
			// queried.
			if (lst != null && lst.Count > 0)
			{
				// если объекты обнаружены, то получаем их поля

				sql = "SELECT parent_id, field_name, field_type, field_length, field_default, field_nullable, field_collation, field_drop_sql, field_sql " +
					  "FROM public.actual_structure_fields;";

				// Fields of every component are read in one query and matched to components in
				// memory by parent_id.
				var lstAll = pgEngine.GetDBData(sql, "ActualStructure.GetFromDatabase");

				List<StructureField> fieldsList = new List<StructureField>();

				if (lstAll != null && lstAll.Count > 0)
				{					

					foreach (object[] objFld in lstAll)
					{
						StructureField fld = new StructureField();

						// NULL columns become the given defaults, so a field with no parent_id
						// gets 0 and matches no component unless one has id 0.
						fld.ParentId = CommonFunc.DBInt(objFld[0], 0);
						fld.FieldName = CommonFunc.DBString(objFld[1], "");
						fld.FieldType = CommonFunc.DBString(objFld[2],"");
						// A missing length becomes 0, which DeserializeFromXMLToDatabase writes
						// back as SQL null.
						fld.FieldLength = CommonFunc.DBInt(objFld[3], 0);
						fld.FieldDefault = CommonFunc.DBString(objFld[4], "");
						fld.IsNullable = CommonFunc.DBBool(objFld[5], false);
						fld.FieldCollation = CommonFunc.DBString(objFld[6], "");
						fld.DropSQL = CommonFunc.DBString(objFld[7], "");
						fld.FieldSQL = CommonFunc.DBString(objFld[8],"");						

						fieldsList.Add(fld);
					}
									
				}

				// формируем список объектов 	
				foreach (object[] records in lst)
				{						
					var comp = new StructureComponent();
					
					comp.Id = CommonFunc.DBInt(records[0], 0);
					comp.ComponentType = CommonFunc.DBString(records[1], "");
					comp.ComponentName = CommonFunc.DBString(records[2], "");
					comp.ComponentSignature = CommonFunc.DBString(records[3], "");
					comp.TableName = CommonFunc.DBString(records[4], "");
					comp.DependName = CommonFunc.DBString(records[5], "");
					comp.DropSQL = CommonFunc.DBString(records[6], "");
					comp.ComponentSQL = CommonFunc.DBString(records[7],"");
					comp.ComponentMd5 = CommonFunc.DBString(records[8],"");
					// start_version is read as a double, and the import writes it back with
					// invariant culture.
					comp.StartVersion = CommonFunc.DBDouble(records[9],0);

					// добавляме в список полей
					fieldsList.Where(f => f.ParentId == comp.Id).ToList().ForEach(fld => comp.Fields.Add(fld));
															
					// Before this add, the component's fields are picked by a full scan of
					// fieldsList, so work grows as components × fields, and fields whose parent_id
					// matches no component are dropped.
					structureComponents.Add(comp);
				}
				
			}		
		}


		/// <summary>
		/// Сериализоввать объект в XML
		/// </summary>
		/// <returns></returns>
		public string SerializeToXML()
		{

			XmlSerializer xsSubmit = new XmlSerializer(typeof(ActualStructure));
			string xml = "";

			using (var sww = new StringWriter())
			{
				using (XmlWriter writer = XmlWriter.Create(sww))
				{
					try
					{
						// Any serialization error is swallowed here and the method falls through
						// to return null.
						xsSubmit.Serialize(writer, this);
						xml = sww.ToString();
						return xml;
					}
					catch { }
				}
			}


			// Reached only when Serialize threw. GetActualStructXML treats null as "file not
			// created".
			return null;
		}


		/// <summary>
		/// Заполнить базу данных значениями структуры из XML-файла
		/// </summary>
		public static (bool, string) DeserializeFromXMLToDatabase(string xml, ConsolePGSQLEngine pgEngine)
		{
			ActualStructure objAstruct = new ActualStructure();

			bool retVal = false;
			string errMsg = "";


			// An exception from Deserialize on malformed XML is not inside the try below and
			// reaches the caller.
			XmlSerializer xsSubmit = new XmlSerializer(typeof(ActualStructure));


			using (var sww = new StringReader(xml))
			{
				using (XmlReader reader = XmlReader.Create(sww))
				{
					var o = xsSubmit.Deserialize(reader);

					// If the root is not an ActualStructure, nothing is changed and (false, "") is
					// returned with an empty message.
					if (o != null && ((objAstruct = o as ActualStructure) != null))
					{
						var sql = "DELETE FROM actual_structure_fields; DELETE FROM actual_structure;";

						// Both tables are emptied before any insert, fields first. The result of
						// this call is not checked.
						pgEngine.ExecuteSQL(sql);

						// mt becomes each component's new id, 1..N in order of the original Id.
						// For example, Ids 5, 9 and 12 are stored as 1, 2 and 3, and their fields
						// get parent_id 1, 2 and 3.
						int mt = 0;
						sql = "";

						try
						{
							foreach (StructureComponent component in objAstruct.structureComponents.OrderBy(c => c.Id))
							{
								mt++;

								// Text values are escaped with SQLEscape and inlined into the
								// script. StartVersion uses invariant culture, so 2.5 is written
								// as 2.5 and not 2,5.
								sql += "INSERT INTO actual_structure (id, component_type, component_name, component_signature, table_name, depend_name, component_drop_sql, component_sql, " +
									   "component_md5, start_version) " +
									   $"VALUES({mt},'{StringExtensions.SQLEscape(component.ComponentType)}','{StringExtensions.SQLEscape(component.ComponentName)}','{StringExtensions.SQLEscape(component.ComponentSignature)}','{StringExtensions.SQLEscape(component.TableName)}', '{StringExtensions.SQLEscape(component.DependName)}', " +
										$"'{StringExtensions.SQLEscape(component.DropSQL)}','{StringExtensions.SQLEscape(component.ComponentSQL)}','{StringExtensions.SQLEscape(component.ComponentMd5)}',{component.StartVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)}); \n";


								if (component.Fields.Count>0)
								{
									//если есть поля объекта БД, то также добавляем их

									foreach (StructureField fld in component.Fields)
									{
										// A length of 0 or less, an empty default or an empty
										// collation is written as null. Nullability is written as
										// a literal true or false.
										sql += "INSERT INTO actual_structure_fields (parent_id, field_name, field_type, field_length, field_default, field_nullable, field_collation, " +
												" field_drop_sql, field_sql ) " +
										$"VALUES({mt},'{StringExtensions.SQLEscape(fld.FieldName)}','{StringExtensions.SQLEscape(fld.FieldType)}',{(fld.FieldLength>0 ? fld.FieldLength.ToString() : "null")},{(fld.FieldDefault.Empty() ? "null" : "'" + StringExtensions.SQLEscape(fld.FieldDefault) + "'")}," +
												$"{(fld.IsNullable ? "true" : "false")}, {(fld.FieldCollation.Empty() ? "null" : "'" + StringExtensions.SQLEscape(fld.FieldCollation) + "'")},'{StringExtensions.SQLEscape(fld.DropSQL)}','{StringExtensions.SQLEscape(fld.FieldSQL)}'); \n";
									}

								}

								// каждые 1000 символов скрипта запускаем обновление БД
								if (sql.Length > 1000 || mt == objAstruct.structureComponents.Count)
								{
									// The batch runs once the text passes 1000 characters or the
									// last component is added. With three components of 400
									// characters each, one batch runs after the third (1200). The
									// size is only checked after a whole component, so one batch
									// can be far longer.
									pgEngine.ExecuteSQL(sql);

									// A database error shows up only through
									// PostgresExceptionMessage. Throwing turns it into errMsg in
									// the catch below.
									if (!pgEngine.PostgresExceptionMessage.Empty())
									{
										throw new Exception(pgEngine.PostgresExceptionMessage);
									}


									sql = "";
								}
							}


							// проверка загруженных данных

							sql = "SELECT COUNT(*) FROM actual_structure;";

							// A load that inserted no rows fails here. So does an XML with no
							// components, and one whose components have no fields fails at the
							// second check.
							var _t = pgEngine.GetInt(sql);

							if (_t <= 0)
							{
								return (false, "Ошибка в процедуре экспорта xml-файла актуальной структуры в БД");
							}

							sql = "SELECT COUNT(*) FROM actual_structure_fields;";

							_t = pgEngine.GetInt(sql);

							if (_t <= 0)
							{
								return (false, "Ошибка в процедуре экспорта xml-файла актуальной структуры в БД (fields)");
							}

							retVal = true;
						}
						catch (Exception ex)
						{
							errMsg = ex.Message;
						}
					}

					// retVal is true only when every batch ran and both tables have rows.
					return (retVal, errMsg);
				}
			}
		}


		/// <summary>
		/// Получить текст ошибок обновления структуры БД
		/// </summary>
		/// 
		public static string GetActualDBStructError(ConsolePGSQLEngine pgEngine)
		{
			if (pgEngine != null)
			{
				string sql = "SELECT error_code, report_message, object_name, object_type, report_date, actual_version, table_name, rsql " +
							 " FROM public.actual_structure_report WHERE report_type = 'E' ORDER BY id ";

				var lst = pgEngine.GetDBData(sql, "ActualStructure.GetActualDBStructError");
				// A failed query yields an empty string. Any non-null list, including an empty
				// one, goes through the loop below.
				if (lst == null) return string.Empty;
				if (lst.Count >= 0)
				{
					string msg = "";
					foreach (var records in lst)
					{
						if (!msg.Empty()) msg += "\n";

						// Each line is report_message, object_type and object_name, taken from
						// columns 1, 3 and 2.
						msg += $"{CommonFunc.DBString(records[1], "")} {CommonFunc.DBString(records[3], "")} {CommonFunc.DBString(records[2], "")}";

						// The length check runs after a row is appended, so the text can exceed
						// 150 characters before "\n...." ends it.
						if (msg.Length > 150)
						{
							msg += "\n....";
							break;
						}
					}

					return msg;
				}
			}
			return string.Empty;
		}


		/// <summary>
		/// Обновляем в БД структуры, которые создаются в процессе обновления структуры
		/// </summary>
		public static (bool, string) UpdateActualMetadata(ConsolePGSQLEngine pgEngine)
		{

			string retVal = string.Empty;

			string actual_structure_tablesSQL = string.Empty;
			string actual_structure_funcSQL = string.Empty;
			string dbsettingsSQL = string.Empty;

			// загрузка скриптов необходимых таблиц и процедур обновления структуры
			try
			{
				// A missing resource script stops the method before anything runs on the database,
				// and its message is returned.
				actual_structure_tablesSQL = ResourceService.GetScript("actual_structure_tables.sql");
				actual_structure_funcSQL = ResourceService.GetScript("actual_structure_func.sql");
				dbsettingsSQL = ResourceService.GetScript("dbsettings.sql");
			}
			catch (Exception e)
			{
				return (false, e.Message);
			}


			// создаём вспомогательные таблицы для алгоритма  обновления структуры Posgre

			string s = actual_structure_tablesSQL;
			// The %dbname% and %username% placeholders take the database and role of the current
			// connection.
			s = s.Replace("%dbname%", pgEngine.ConnectSettings.Database);
			s = s.Replace("%username%", pgEngine.ConnectSettings.Username);

			(int ret, bool success, string err, Exception ex) = pgEngine.ExecuteNoQuery(s, "", "");

			// The function script runs only if the table script succeeded.
			if (!success)
			{
				CommonData.LogError("Ошибка выполнения скрипта создания вспомогательных таблиц модуля обновления структуры БД: " + err);
				retVal = "Ошибка выполнения скрипта создания вспомогательных таблиц модуля обновления структуры БД: " + err;
				return (false, retVal);
			}

			s = actual_structure_funcSQL;
			s = s.Replace("%dbname%", pgEngine.ConnectSettings.Database);
			s = s.Replace("%username%", pgEngine.ConnectSettings.Username);

			// Logged as a warning so the role that owns the created functions is recorded.
			CommonData.LogWarning("Создание функций модуля обновления структуры БД выполняется ролью " + pgEngine.ConnectSettings.Username);

			// создаём процедуры заполнения и обновления таблиц с  описанием структуры Posgre
			(ret, success, err, ex) = pgEngine.ExecuteNoQuery(s, "", "");

			if (!success)
			{
				CommonData.LogError("Ошибка выполнения скрипта создания функций модуля обновления структуры БД: " + err);
				retVal = "Ошибка выполнения скрипта создания функций модуля обновления структуры БД: " + err;
				return (false, retVal);
			}

			// On success the message part is empty.
			return (true, retVal);
		}

		/// <summary>
		/// Нужно ли выполнить обновление структуры базы данных для текущей версии, определив версию последнего запуска приложения
		/// </summary>
		/// <param name="pgEngine"></param>
		/// <param name="appVersion"></param>
		/// <param name="logger"></param>   
		/// <returns></returns>
		public static bool NeedUpdateDBStructByVersion(ConsolePGSQLEngine pgEngine, VersionInfo appVersion,  ILogger logger = null)
		{
			// Collects the argument state so the catch below can log it.
			string s = $"pgEngine {(pgEngine == null ? "is null" : "not null")} enabled {pgEngine?.Enabled ?? false} appVersion {(appVersion == null ? "null" : appVersion.ToString())}";

			try
			{
				// A null EnvironmentMode is passed on as "???".
				string envMode =CommonData.EnvironmentMode ?? "???";

				s += " envMode " + envMode;

				VersionInfo lastVersion = null;

				if (pgEngine != null && appVersion != null)
				{
					(lastVersion, _) = GetLastVersion(pgEngine, appVersion, envMode, logger);					
				}
				else 
				{
					// A null argument throws here, but the catch below logs it and the method
					// returns true.
					if (pgEngine == null)
					{
						System.Console.WriteLine("ERROR!!! NeedUpdateDBStructByVersion: pgEngine is null");
						logger?.LogError("NeedUpdateDBStructByVersion: pgEngine is null");
						throw new Exception("NeedUpdateDBStructByVersion: pgEngine is null");
					}

					if (appVersion == null)
					{
						System.Console.WriteLine("ERROR!!! NeedUpdateDBStructByVersion: appVersion is null");
						logger?.LogError("NeedUpdateDBStructByVersion: appVersion is null");
						throw new Exception("NeedUpdateDBStructByVersion: appVersion is null");
					}
				}

				// No launch record or an empty version code leaves lastVersion null, which counts
				// as needing an update.
				if (lastVersion==null)
				{
					logger?.LogWarning("NeedUpdateDBStructByVersion: lastVersion is null => need update");
					return true; 
				}

				if (lastVersion > appVersion || lastVersion ==appVersion)
				{
					logger?.LogWarning($"NeedUpdateDBStructByVersion: lastVersion({lastVersion})  >= currentVersion ({appVersion}) => no need update");
					return false;
				}

				logger?.LogWarning($"NeedUpdateDBStructByVersion: lastVersion({lastVersion})  < currentVersion ({appVersion}) =>  need update");
				
				return true;
			}
			catch (Exception ex)
			{
				logger?.LogError("NeedUpdateDBStructByVersion error(" + s+ "): "+ex.Message);
			}

			// Reached only after an exception, so errors also mean "update needed".
			return true;
		}



		/// <summary>
		/// Определить дату и время последнего запуска приложения
		/// </summary>
		/// <param name="pgEngine"></param>
		/// <param name="appVersion"></param>
		/// <param name="current_environment_mode"></param>
		/// <param name="logger"></param>
		public static (VersionInfo, DateTime?) GetLastVersion(ConsolePGSQLEngine pgEngine, VersionInfo appVersion, string current_environment_mode, ILogger logger=null)
		{
			string stage = "Start";
			try
			{
				stage = "GetLastConnectVersion";
				// Only the first returned row is used, because the loop below ends with break.
				var lst = pgEngine.GetLastConnectVersion(appVersion, current_environment_mode);

				if (lst == null || lst.Count==0)
				{
					logger?.LogError("Не удалось получить из БД сведения о последней запущенной версии приложения");

					return (null, null);
				}

				VersionInfo lastVersion = null;
				DateTime? lastConnectDate=null;
				string envMode = string.Empty;

				foreach (object[] records in lst)
				{
					//Это первый выбранный запуск
					stage = "get currentVersionCode";

					// Column 2 holds the version code. When it is empty, lastVersion stays null
					// but the date from column 1 is still returned.
					string verCode = CommonFunc.DBString(records[2], "");

					if (!verCode.Empty())
					{
						// версия определена
						stage = "Decode " + verCode;

						logger?.LogInfo("Получаем информацию о последней запущенной версии приложения (код " + verCode + ")");

						lastVersion = VersionInfo.FromUnicode(verCode);

					}

					envMode = CommonFunc.DBString(records[4], "");
					lastConnectDate = CommonFunc.DBDate(records[1], null);

					break;

				}

				return (lastVersion, lastConnectDate);

			}
			catch (Exception ex)
			{
				logger?.LogError("GetLastVersion error: " + ex.Message);
			}

			// Any exception gives (null, null), which callers treat as no known previous version.
			return (null,null);

		}
		
			




		/// <summary>
		/// Обновить структуру БД
		/// </summary>
		/// <param name="pgEngine"></param>
		/// <param name="appVersion"></param>
		/// <param name="username"></param>
		/// <param name="atAppStart">TRUE - процедура вызывается в момент старта приложения</param>
		/// <param name="logger"></param>
		public static (bool?, string) UpdateActualDBStruct(ConsolePGSQLEngine pgEngine, VersionInfo appVersion, string username, bool atAppStart = false, ILogger logger = null)
		{

			string envMode = CommonData.EnvironmentMode;

			string locMsg = string.Empty;

			var (lastVersion, _) = GetLastVersion(pgEngine, appVersion, envMode, logger);

			// FULLLOAD == TRUE - нужно выполнить полную загрузку структуры

			var fullload = lastVersion == null || !(lastVersion > appVersion || lastVersion == appVersion);

			// выполняем процедуру обновления вспомогательных процедур и таблиц обновления структуры БД
			(bool bres, string err) = UpdateActualMetadata(pgEngine);


			// A metadata failure stops the method before any script runs or the XML file is
			// checked.
			if (!bres)
			{
				locMsg = "Не удалось обновить метаданные обновления БД: " + err;
				logger?.LogError(locMsg);
				return (false, locMsg);
			}

			// The structure description is always read from
			// startsettings/update/actual_structure.xml under WebRootPath.
			string path = Path.Combine(CommonData.WebRootPath, "startsettings", "update", "actual_structure.xml");


			if (!File.Exists(path))
			{

				locMsg = "Не найден файл описания структуры БД " + path;
				logger?.LogError(locMsg);
				return (false, locMsg);
			}

			string anonSQL = string.Empty;

			// загрузка скрипта обновления пользователей

			try
			{
				// The grant script is loaded before the import, so a missing resource returns
				// before structure tables are reloaded.
				anonSQL = ResourceService.GetScript("grantee.sql");
			}
			catch (Exception ex)
			{
				logger?.LogError(ex.Message);
				return (false, ex.Message);
			}


			// Each entry is (resource name, script text, version parsed from the name).
			var uptoSQLs = new List<(string, string, VersionInfo)>();
			var uptoAfterSQLs = new List<(string, string, VersionInfo)>();

			//если версия приложения больше, чем определённая из журнала запусков приложения, то
			//нужно выполнить обновление структуры БД перед обновлением самой структуры
			if (lastVersion != null)
			{
				var scriptNames = ResourceService.GetScripts("^upto_before_[\\d\\.]{7,}.sql$");

				foreach (string resName in scriptNames)
				{

					string ver = resName.Substring(12);
					ver = ver.Substring(0, ver.Length - 4);
					VersionInfo verSQL = new VersionInfo(ver);

					// Scripts are kept when newer than the last started version. They are not
					// compared against appVersion.
					if (verSQL > lastVersion)
					{

						try
						{
							//  ver содержит версию в формате #.#.#.#
							string sql = ResourceService.GetScript(resName);
							uptoSQLs.Add((resName, sql, verSQL));
						}
						catch (Exception ex)
						{
							return (false, "Не удалось получить дополнительный скрипт обновления БД " + resName + ": " + ex.Message);
						}
					}

				}

				scriptNames = ResourceService.GetScripts("^upto_after_[\\d\\.]{7,}.sql$");

				foreach (string resName in scriptNames)
				{

					// "upto_after_" is 11 characters, so Substring(11) leaves the version followed
					// by ".sql".
					string ver = resName.Substring(11);
					ver = ver.Substring(0, ver.Length - 4);
					VersionInfo verSQL = new VersionInfo(ver);

					if (verSQL > lastVersion)
					{

						try
						{
							//  ver содержит версию в формате #.#.#.#
							string sql = ResourceService.GetScript(resName);
							uptoAfterSQLs.Add((resName, sql, verSQL));
						}
						catch (Exception ex)
						{
							return (false, "Не удалось получить дополнительный скрипт обновления БД " + resName + ": " + ex.Message);
						}
					}

				}


				//выполняем обрхотчики обновления БД, если они есть для данной версии
				if (uptoSQLs.Count > 0)
				{
					// Before-scripts run in ascending version order with only %dbname% replaced.
					// Their returned status is not inspected.
					uptoSQLs.OrderBy(script => script.Item3).ToList()
						.ForEach(upto =>
						{
							string s = upto.Item2.Replace("%dbname%", pgEngine.ConnectSettings.Database);
							pgEngine.ExecuteNoQuery(s, "", "");
						});



				}
			}


			// импортируем описания структуры БД из Xml
			string xml = File.ReadAllText(path);

			(bool retb, string errImp) = DeserializeFromXMLToDatabase(xml, pgEngine);

			// A failed import stops before update_db_struct runs, but the before-scripts above
			// have already been executed.
			if (!retb)
			{
				locMsg = "Ошибка при экпорте файла описания структуры в БД: " + errImp;
				logger?.LogError(locMsg);
				return (false, locMsg);
			}

			CommonData.LogWarning(logger, "Обновление структуры БД выполняется ролью " + (pgEngine.ConnectSettings?.Username ?? "??"));

			// запускаем процедуру обновления структуры Postgre
			string SQL = $"SELECT FROM update_db_struct('{appVersion}');";

			// appVersion is formatted into the call by its ToString. update_db_struct comes from
			// the function script created by UpdateActualMetadata.
			var ncmd = new NpgsqlCommand(SQL);

			// The outcome of this call is not taken from its result but from the report table,
			// read later by GetUpdateStructureSuccess.
			pgEngine.ExecuteNoQuery(ncmd, "", "");

			//выполняем обработчики после обновления БД, если они есть для данной версии
			if (uptoAfterSQLs.Count > 0)
			{
				// After-scripts run in ascending version order once the server-side update has
				// been called.
				uptoAfterSQLs.OrderBy(script => script.Item3).ToList()
					.ForEach(upto =>
					{
						string s = upto.Item2.Replace("%dbname%", pgEngine.ConnectSettings.Database);
						pgEngine.ExecuteNoQuery(new NpgsqlCommand(s), "", "");
					});
			}

			// если нужно - создаём пользователя для работы с модулем (есть процедурная обработка)
			if (!pgEngine.ConnectSettings.Username.LikeAs(username))
			{
				// сначала пытаемся добавить
				anonSQL = anonSQL.Replace("%username%", username);

				// The grant script runs only when the connection role differs from username by
				// LikeAs, with %username% replaced first.
				ncmd = new NpgsqlCommand(anonSQL);

				pgEngine.ExecuteNoQuery(ncmd, "", "");
			}


			// Success means no 'E' rows in actual_structure_report. GetValueOrDefault turns a null
			// result into false.
			var bres1 = GetUpdateStructureSuccess(pgEngine);

			if (bres1.GetValueOrDefault())
			{
				// структура обновлена - сохраняем текущую версию

				logger?.LogInfo("Структура БД успешно обновлена или обновление не требуется.");

				// вносим событие в журнал о том, что выполняется вход в систему под определённой версией				
				pgEngine.UpdateVersion(appVersion);

				// Reached after UpdateVersion has run for appVersion, which only happens when no
				// errors were reported.
				return (true, locMsg);
			}

			// The returned message carries the error text read from the report.
			locMsg = "Обнаружены ошибки обновления структуры БД: " + pgEngine.GetActualStructureUpdateError();
			logger?.LogError(locMsg);

			return (false, locMsg);
		}

		/// <summary>
		///  Формирование файла Xml с актуальной структурой БД
		/// </summary>
		/// <param name="pgEngine"></param>
		/// <param name="xmlPath"></param>
		/// <returns></returns>	
		public static (bool, string) GetActualStructXML(ConsolePGSQLEngine pgEngine, string xmlPath)
		{
			try
			{
				// выполняем процедуру обновления вспомогательных процедур и таблиц обновления структуры БД
				(bool bres, string err) = UpdateActualMetadata(pgEngine);

				// The helper tables and functions must exist before GetFromDatabase calls
				// get_actual_db_struct.
				if (!bres)
				{
					return (false, err);
				}

				ActualStructure astruct = new ActualStructure();

				//загрузка структуры, которая сохранена в таблицах (структура актуальная)
				astruct.GetFromDatabase(pgEngine);

				// сериализация структуры в файл XML
				string xml = astruct.SerializeToXML();

				// SerializeToXML returns null when serialization failed.
				if (xml != null && !xml.Empty())
				{
					XmlDocument xmlDoc = new XmlDocument();
					// The text is loaded into an XmlDocument and saved from it, so the file is
					// written by XmlDocument.Save.
					xmlDoc.LoadXml(xml);
					xmlDoc.PreserveWhitespace = true;


					// сохраняем файл актуальной структуры
					xmlDoc.Save(xmlPath);

					// Success is confirmed only by the file existing at xmlPath after the save.
					if (File.Exists(xmlPath))
					{
						return (true, "Файл " + xmlPath + " успешно создан");
					}
				}
			}
			catch (Exception ex)
			{
				return (false, "Файл описания структуры НЕ создан: " + ex.Message);
			}

			// Reached when the XML is empty or the file is missing after saving.
			return (false, "Файл описания структуры НЕ создан. ");
		}


		/// <summary>
		/// Получить признак того, выполнилось ли обновление структуры без ошибок
		/// </summary>
		/// 
		public static bool? GetUpdateStructureSuccess(ConsolePGSQLEngine pgEngine)
		{
			// Counts only error rows of the last update report.
			string sql = "SELECT COUNT(*) as errCount FROM public.actual_structure_report WHERE report_type = 'E'";

			var lst = pgEngine.GetDBData(sql, "ActualStructure.GetUpdateStructureSuccess");

			if (lst != null && lst.Count > 0)
			{
				foreach (object[] records in lst)
				{
					// The first row decides the result: true only when the error count is 0.
					return (CommonFunc.DBInt(records[0], 0) == 0);
				}
			}

			// A failed or empty query gives false, so this method never actually returns null.
			return (false);
		}


		/// <summary>
		/// Получить лог об обновления структура БД
		/// </summary>
		/// <returns></returns>
		public static (bool success, string err) GetUpdateStructureReport(ConsolePGSQLEngine pgEngine, ref List<ActualStructureReport> reports)
		{

			// Reads every report row whatever its type, in id order. report_type is column 6 here,
			// unlike the query in GetActualDBStructError.
			string sql = "SELECT error_code, report_message, object_name, object_type, report_date, actual_version, report_type, table_name, rsql " +
						 "FROM public.actual_structure_report ORDER BY id;";

			var lst = pgEngine.GetDBData(sql, "ActualStructure.GetUpdateStructureReport");

			if (lst == null)
			{
				// The caller's list is untouched on failure.
				return (false, "Не удалось получить отчет об изменениях структуре БД");
			}

			if (lst.Count == 0)
			{
				// No rows counts as success, with an informational message and no items added.
				return (true, "Нет данных об изменении структуры БД");
			}

			foreach (var records in lst)
			{
				ActualStructureReport report = new ActualStructureReport();

				report.ErrorCode = CommonFunc.DBString(records[0], "");
				report.ReportMessage = CommonFunc.DBString(records[1], "");
				report.ObjectName = CommonFunc.DBString(records[2], "");
				report.ObjectType = CommonFunc.DBString(records[3], "");
				report.ReportDate = CommonFunc.DBDate(records[4], null);
				report.ActualVersion = CommonFunc.DBString(records[5], "");
				report.ReportType = CommonFunc.DBString(records[6], "");
				report.TableName = CommonFunc.DBString(records[7], "");
				report.SQL = CommonFunc.DBString(records[8], "");


				// Rows are appended to the caller's list, which is not cleared first.
				reports.Add(report);
			}

			return (true, string.Empty);
		}





	}
}
