using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.VisualBasic;
using MudBlazor;
using static MudBlazor.CategoryTypes;

namespace Welletec.GARVANEX.Console
{
	namespace ConsoleCommon
	{
#if CONSOLECOMMON_OTHER_VERSION // classes of another console version (IdentityServiceClient, RootProfile, CommonData settings); nothing calls them
		/// <summary>
		/// Tree node for one task, built either from actor data or from a TaskInfo. The guid and
		/// the state image are fixed at construction; only the name and description can change
		/// afterwards.
		/// </summary>
		public class TreeViewItemTask
		{
			public TreeViewItemTask(RootProfile profile, ActorData data)
			{
				rootProfile = profile;
				name = data.taskInfo.Displayname;
				description = data.taskInfo.Description;
				image = data.taskInfo.GetStateSvg();
				guid = data.taskInfo.TaskID;
				filterOptions = GetEmptyFilterOptios();
			}

			/// <summary>
			/// Unlike the ActorData constructor, this one leaves filterOptions at the field
			/// initializer's FilterOptions, without the CollectInformation rule.
			/// </summary>
			public TreeViewItemTask(RootProfile profile, TaskInfo info)
			{
				rootProfile = profile;
				name = info.Displayname;
				description = info.Description;
				image = info.GetStateSvg();
				guid = info.TaskID;
			}

			/// <summary>
			/// Only the name and description are refreshed, so a state change does not update the
			/// image.
			/// </summary>
			public void UpdateData(ActorData data)
			{
				name = data.taskInfo.Displayname;
				description = data.taskInfo.Description;
			}

			public void UpdateData(TaskInfo info)
			{
				name = info.Displayname;
				description = info.Description;
			}

			public string? GetGuid()
			{
				return guid.ToString();
			}

			public string? GetTaskName()
			{
				return name;
			}

			private readonly RootProfile? rootProfile;
			private readonly Guid guid;
			private string? name = string.Empty;
			private readonly string? image;
			public string? description = string.Empty;
			public FilterOptions? filterOptions = new();

			/// <summary>
			/// Despite the name, the result is not empty: it holds one rule keeping tasks whose
			/// CommandType equals CollectInformation.
			/// </summary>
			public FilterOptions? GetEmptyFilterOptios()
			{
				FilterOptions newFilters = new();
				newFilters.Filterdefinitions = new()
				{
					new FilterDefinition<TaskModel>
					{
						Column = new PropertyColumn<TaskModel, TaskCommandType> { Property = x => x.taskInfo.CommandType },
						Operator = "eq",
						Value = TaskCommandType.CollectInformation
					}
				};
				return newFilters;
			}

		}

		public class ActionMenuItem
		{
			public string? Caption { get; set; } = "";
			public Action? MenuAction { get; set; }
			public string? Icon { get; set; }
			public Func<bool>? CheckState { get; set; }
			/// <summary>
			/// Two gates in sequence. If allowedRoles is set, the user must hold at least one of
			/// those roles. Then any configured right whose role the user holds enables the item.
			/// </summary>
			public bool Enabled(RootProfile profile)
			{
				// A non-null but empty allowedRoles list, which is the default, makes the loop
				// find nothing, so Enabled returns false.
				if (allowedRoles != null)
				{
					bool res = false;
					foreach (var role in allowedRoles)
					{
						if (profile.User.IsInRole(role))
						{
							res = true;
							break;
						}
					}
					if (res == false) return false;
				}
				// The right checks are OR-ed. With no right configured, res stays false and the
				// item is disabled even when the role gate passed.
				if (profile != null)
				{
					bool res = false;
					if (ExecuteRight)
					{
						if (profile.User.IsInRole(Rights.ExecuteRights.RoleName))
						{
							res = true;
						}
					}

					if (ExportRight)
					{
						if (profile.User.IsInRole(Rights.ExportRights.RoleName))
						{
							res = true;
						}
					}

					if (ImportRight)
					{
						if (profile.User.IsInRole(Rights.ImportRights.RoleName))
						{
							res = true;
						}
					}

					if (CreateRight)
					{
						if (profile.User.IsInRole(Rights.CreateRights.RoleName))
						{
							res = true;
						}
					}

					if (DeleteRight)
					{
						if (profile.User.IsInRole(Rights.DeleteRights.RoleName))
						{
							res = true;
						}
					}

					if (GenerateRight)
					{
						if (profile.User.IsInRole(Rights.GenerateRights.RoleName))
						{
							res = true;
						}
					}

					if (ModifyRight)
					{
						if (profile.User.IsInRole(Rights.ModifyRights.RoleName))
						{
							res = true;
						}
					}

					return res;

				}
				else
				{
					return false;
				}
			}

			public class Right
			{
				public Right(string roleName, ObjectAccessRights right)
				{
					RoleName = roleName;
					AccessRight = right;
				}

				public string RoleName { get; set; } = string.Empty;
				public ObjectAccessRights AccessRight { get; set; }
			}

			/// <summary>
			/// Rights is rebuilt from scratch on every call, so it reflects only the current
			/// allowedRoles. Call this after filling allowedRoles, or every right property reads
			/// false.
			/// </summary>
			public void CreateActionStructure()
			{
				Rights = new Welletec.GARVANEX.Console.ConsoleCommon.ActionMenuItem.ObjectRights();
				if (allowedRoles != null)
				{
					if (allowedRoles.Contains(UserRights.RIGHT_PROJECT_ADMINISTRATION))
					{
						Rights.CreateRights = new(UserRights.RIGHT_PROJECT_ADMINISTRATION,
							ObjectAccessRights.Create);
						Rights.ModifyRights = new(UserRights.RIGHT_PROJECT_ADMINISTRATION,
							ObjectAccessRights.Modify);
						Rights.DeleteRights = new(UserRights.RIGHT_PROJECT_ADMINISTRATION,
							ObjectAccessRights.Delete);
					}

					if (allowedRoles.Contains(UserRights.RIGHT_TEMPLATE_ADMINISTRATION))
					{
						Rights.ImportRights = new(UserRights.RIGHT_TEMPLATE_ADMINISTRATION,
							ObjectAccessRights.Import);
						Rights.ExportRights = new(UserRights.RIGHT_TEMPLATE_ADMINISTRATION,
							ObjectAccessRights.Export);
					}
					if (allowedRoles.Contains(UserRights.RIGHT_RESULTS_GENERATION))
					{
						Rights.GenerateRights = new(UserRights.RIGHT_RESULTS_GENERATION,
							ObjectAccessRights.Generate);
					}
					// This block runs after the project and template blocks. When those roles are
					// also present, it overwrites their Create, Modify, Delete, Import and Export
					// entries, and Enabled then checks the task-administration role name instead.
					if (allowedRoles.Contains(UserRights.RIGHT_TASK_ADMINISTRATION))
					{
						Rights.CreateRights = new(UserRights.RIGHT_TASK_ADMINISTRATION,
							ObjectAccessRights.Create);
						Rights.ModifyRights = new(UserRights.RIGHT_TASK_ADMINISTRATION,
							ObjectAccessRights.Modify);
						Rights.DeleteRights = new(UserRights.RIGHT_TASK_ADMINISTRATION,
							ObjectAccessRights.Delete);
						Rights.ImportRights = new(UserRights.RIGHT_TASK_ADMINISTRATION,
							ObjectAccessRights.Import);
						Rights.ExportRights = new(UserRights.RIGHT_TASK_ADMINISTRATION,
							ObjectAccessRights.Export);
					}
					if (allowedRoles.Contains(UserRights.RIGHT_TASK_EXECUTION))
					{
						Rights.ExecuteRights = new(UserRights.RIGHT_TASK_EXECUTION,
							ObjectAccessRights.Execute);
					}
				}
			}

			/// <summary>
			/// Each member is a single bit. The right properties below compare for equality, so a
			/// Right holding a combined value such as Create | Modify reads as false for both.
			/// </summary>
			[Flags]
			public enum ObjectAccessRights
			{
				Execute = 0x0001,
				Create = 0x0002,
				Modify = 0x0004,
				Delete = 0x0008,
				Import = 0x0010,
				Export = 0x0020,
				Generate = 0x0040,
				Nope = 0x0080,
			}

			public class ObjectRights
			{
				public Right? CreateRights { get; set; }
				public Right? ModifyRights { get; set; }
				public Right? DeleteRights { get; set; }
				public Right? ExecuteRights { get; set; }
				public Right? ImportRights { get; set; }
				public Right? ExportRights { get; set; }
				public Right? GenerateRights { get; set; }
				public Right? NopeRights { get; set; }
			}

			/// <summary>
			/// True only when the matching Right exists and its AccessRight is exactly the one
			/// expected flag.
			/// </summary>
			public bool GenerateRight => Rights == null ? false :
				(((Rights as ObjectRights)?.GenerateRights) == null ||
				((Rights as ObjectRights)?.GenerateRights.AccessRight != ObjectAccessRights.Generate))
				? false : true;

			public bool CreateRight => Rights == null ? false :
				(((Rights as ObjectRights)?.CreateRights) == null ||
				((Rights as ObjectRights)?.CreateRights.AccessRight != ObjectAccessRights.Create))
				? false : true;

			public bool ModifyRight => Rights == null ? false :
				(((Rights as ObjectRights)?.ModifyRights) == null ||
				((Rights as ObjectRights)?.ModifyRights.AccessRight != ObjectAccessRights.Modify))
				? false : true;

			public bool DeleteRight => Rights == null ? false :
				(((Rights as ObjectRights)?.DeleteRights) == null ||
				((Rights as ObjectRights)?.DeleteRights.AccessRight != ObjectAccessRights.Delete))
				? false : true;

			public bool ExecuteRight => Rights == null ? false :
				(((Rights as ObjectRights)?.ExecuteRights) == null ||
				((Rights as ObjectRights)?.ExecuteRights.AccessRight != ObjectAccessRights.Execute))
				? false : true;

			public bool ImportRight => Rights == null ? false :
				(((Rights as ObjectRights)?.ImportRights) == null ||
				((Rights as ObjectRights)?.ImportRights.AccessRight != ObjectAccessRights.Import))
				? false : true;

			public bool ExportRight => Rights == null ? false :
				(((Rights as ObjectRights)?.ExportRights) == null ||
				((Rights as ObjectRights)?.ExportRights.AccessRight != ObjectAccessRights.Export))
				? false : true;

			public ObjectRights Rights { get; set; } = new();
			public List<string> allowedRoles = new();
		}

		/// <summary>
		/// Summary of a collection run, used for the result text and the host counters.
		/// </summary>
		public class DoneObjectInfo
		{
			/// <summary>
			/// This constructor leaves HostsReaded, HostsWithError, HasBlobError and FirstBlobError
			/// at their field defaults, and FilterDataSizeLimit at zero.
			/// </summary>
			public DoneObjectInfo(float filterDataSizeInfo, float dataObjectCount,
				int emptyCount, CommandResult result)
			{
				DataProcessed_ = dataObjectCount;
				EmptyCount_ = emptyCount;
				Result = result;
				FilterDataSizeInfo = filterDataSizeInfo;
				FilterDataSizeLimit = 0;
			}

			public DoneObjectInfo()
			{
				DataProcessed_ = 0;
				EmptyCount_ = 0;
				Result = CommandResult.Success;
				FilterDataSizeInfo = 0;
				FilterDataSizeLimit = 0;
				HostsReaded = 0;
				HostsWithError = 0;
				HasBlobError = false;
				FirstBlobError = BlobError.None;
			}

			/// <summary>
			/// Example: Success, 10 objects, 2 empty, 3 hosts, 1 error gives "Обработано объектов
			/// :10\nВСЕГО Пустых :2\nХосты:\n\tВсего: 3\n\tОшибки: 1". The counts are floats, but
			/// whole values print without decimals.
			/// </summary>
			public override string ToString()
			{
				string? result;
				result = "Обработано объектов :" + DataProcessed_.ToString() + "\n" +
						"ВСЕГО Пустых :" + EmptyCount_.ToString();
				if (Result != CommandResult.Success)
				{
					result += "\nРезультат: " + Result.ToName();
				}
				// The host block is left out only for NoRightsToExecute, because host counts mean
				// nothing when nothing ran.
				if (Result != CommandResult.NoRightsToExecute)
					result += "\nХосты:\n\t" + "Всего: " + HostsReaded.ToString() +
						"\n\t" + "Ошибки: " + HostsWithError.ToString() + "";

				return result;
			}

			public string HostInfo()
			{
				string? result;
				result = "Хосты:\n\t" + "Всего: " + HostsReaded.ToString() +
					"\n\t" + "Ошибки: " + HostsWithError.ToString() + "";
				return result;
			}

			/// <summary>
			/// Обработано Объектов Данных
			/// </summary>
			private float DataProcessed_;

			/// <summary>
			/// ВСЕГО пустых полей
			/// </summary>
			private float EmptyCount_;

			/// <summary>
			/// Результат выполнения задания
			/// </summary>
			public CommandResult Result;

			/// <summary>
			/// Количество обработанных хостов
			/// </summary>
			public int HostsReaded;

			/// <summary>
			/// Количество хостов с ошибкой
			/// </summary>
			public int HostsWithError;
			/// <summary>
			/// Размер данных отбора
			/// </summary>
			public float FilterDataSizeInfo;
			/// <summary>
			/// Ограничение на размер данных отбора
			/// </summary>
			public float FilterDataSizeLimit; // Если был получен CommandResul.DataSizeExeed

			/// <summary>
			/// Был в логах ошибка WCF DataContract
			/// </summary>
			public bool HasBlobError;
			/// <summary>
			/// Первая ошибка из обнаруженных логов
			/// </summary>
			public BlobError FirstBlobError;

			/// <summary>
			/// Возвращает количество обработанных объектов
			/// </summary>
			public float ObjectCount => DataProcessed_;

			/// <summary>
			/// Возвращает количество пустых объектов
			/// </summary>
			public float EmptyCount => EmptyCount_;
		}

		/// <summary>
		/// Thin wrapper over the static CommonData, so every instance reads and writes the same
		/// shared settings.
		/// </summary>
		public class SettingsController
		{
			public bool ReadConfiguration()
			{
				return Common.CommonData.ReadConfiguration();
			}

			public void Save()
			{
				CommonData.SaveConfiguration();
			}

			public bool WindowsAuthentication
			{
				get => CommonData.WindowsAuthentication;
				set => CommonData.WindowsAuthentication = value;
			}

			/// <summary>
			/// Отладчик запущен
			/// </summary>
			public bool DebuggerIsActive => CommonData.DebuggerIsActive;

			/// <summary>
			/// Идет процесс регистрации хоста
			/// </summary>
			public bool HostRegistrationInProceess => CommonData.HostRegistrationInProceess;

			/// <summary>
			/// Максимальная численность зарегистрированных хостов
			/// </summary>
			public int MaxHostCount => CommonData.MaxHostCount;

			/// <summary>
			/// Максимальное количество хостов опрашиваемых одновременно
			/// </summary>
			public int MaxAllHostSimultaneousCount => CommonData.MaxAllHostSimultaneousCount;

			/// <summary>
			/// Хосты выполняют команду
			/// </summary>
			public bool HostsExecuteSomeCommand
			{
				// The only value held per instance; it is not stored in CommonData and is not
				// saved.
				get;
				set;
			} = false;

			/// <summary>
			/// Авторегистрация хоста разрешена
			/// </summary>
			public bool AllowAutoRegistration
			{
				get => CommonData.AllowAutoRegistration;
				set => CommonData.AllowAutoRegistration = value;
			}

			/// <summary>
			/// Каталог для экспорта
			/// </summary>
			public string ExportDirectory
			{
				get => CommonData.ExportDirectory;
				set => CommonData.ExportDirectory = value;
			}

			/// <summary>
			/// Каталог для импорта
			/// </summary>
			public string ImportDirectory
			{
				get => CommonData.ImportDirectory;
				set => CommonData.ImportDirectory = value;
			}

			/// <summary>
			/// Удалять временные файлы
			/// </summary>
			public bool DeleteTempFiles
			{
				get => CommonData.DeleteTempFiles;
				set => CommonData.DeleteTempFiles = value;
			}

			/// <summary>
			/// Лимит размера файла данных отбора
			/// </summary>
			public int FilterDataSizeLimit
			{
				get => CommonData.FilterDataSizeLimit;
				set => CommonData.FilterDataSizeLimit = value;
			}
		}

		public class PersonInfo()
		{
			public string AccountName { get; set; } = string.Empty;
			public string DisplayName { get; set; } = string.Empty;
			public Guid Id { get; set; }

			/// <summary>
			/// The access key is split on '_'. A key with fewer than two parts yields "NA" names
			/// and Guid.Empty, so IsEmpty becomes true.
			/// </summary>
			public PersonInfo(string accessKey) : this()
			{
				string[] localAccessKey = accessKey.Split('_');

				// Keys starting with "1" need a third part. Guid parsing of the second and third
				// parts throws FormatException on malformed input.
				if ((localAccessKey[0] == "1") && (localAccessKey.Length > 2))
				{
					IdentityServiceClient idClient =
						new IdentityServiceClient(ServiceManager.Instance.Channel);
					Guid thiTenantId = new Guid(localAccessKey[2]);
					idClient.GetTenantParam(out var idParams, thiTenantId);

					// AccountName combines the second part with the tenant Guid in its default "D"
					// format.
					AccountName = localAccessKey[1] + ":" + thiTenantId.ToString();
					DisplayName = localAccessKey[1];
					Id = Guid.Parse(localAccessKey[1]);
				}
				else
				{
					if (localAccessKey.Length < 2)
					{
						AccountName = "NA";
						DisplayName = "NA";
						Id = Guid.Empty;
					}
					else
					{
						IdentityServiceClient idClient =
							new IdentityServiceClient(ServiceManager.Instance.Channel);
						PersonAccountsResponse? response =
							idClient.GetPersonAccounts(Guid.Parse(localAccessKey[1]), "");

						bool findTanantError = false;
						if ((response != null))
						{
							findTanantError = false;
							// Accounts are matched case-insensitively on "TENANT" and then
							// case-sensitively on the third key part. When several match, the last
							// one wins.
							foreach (var item in response.Person.Accounts.Where
								(t => t.Name.ToUpper().Contains("TENANT")))
							{
								if (localAccessKey.Length > 2)
								{// Для предыдущих функций
									if (item.Name.Contains(localAccessKey[2]))
									{
										AccountName = item.Name;
										if (response.Person.DisplayName != null)
											DisplayName = response.Person.DisplayName;
										else
											DisplayName = response.Person.FullName;
										Id = response.Person.Id;
									}
								}
							}
						}
						CommonData.LogInformation("PERSON IS ACTIVE : " + response?.Person.IsActive.ToString(), this);
						// The fallback runs when no account matched, including when the lookup
						// returned null. Its results replace the fields even when the call reports
						// failure.
						if ((string.IsNullOrEmpty(AccountName)) || (findTanantError))
						{
							string? resAccountName;
							string? resDisplayName;
							Guid resId;
							bool result = IdentityServiceClient.API_CHECK_CLIENT_ACCESS(accessKey,
																 out resAccountName,
																 out resDisplayName,
																 out resId);
							if (result == false)
								CommonData.LogError("PERSON DATA RECEIVE ERROR : " + result.ToString(), this);
							AccountName = resAccountName;
							DisplayName = resDisplayName;
							Id = resId;
						}
					}
				}
			}

			public override string ToString()
			{
				if (!string.IsNullOrEmpty(DisplayName))
					return DisplayName;
				else if (!string.IsNullOrEmpty(AccountName))
					return AccountName;
				else
					return "UNKNOWN_PERSON";
			}

			/// <summary>
			/// Empty means only that Id is Guid.Empty; the names may still be set.
			/// </summary>
			public bool IsEmpty()
			{
				return (Id == Guid.Empty) ? true : false;
			}
		}

		public class InfoLog
		{
			public InfoLog(List<string> info)
			{
				PreProcessingInfo(info);
			}

			/// <summary>
			/// Drops null and empty lines and lines containing "Local variables". If nothing is
			/// left, a single "Нет данных" line is stored, so PreProcessed is never empty after
			/// construction.
			/// </summary>
			public void PreProcessingInfo(List<string> info)
			{
				List<string> preInfo = new();

				for (int i = 0; i < info.Count; i++)
				{
					if ((info[i] is not null) && (info[i] != ""))
					{
						if (!info[i].Contains("Local variables"))
						{
							preInfo.Add(info[i]);
						}
					}
				}

				if (preInfo.Count == 0)
				{
					preInfo.Add("Нет данных");
				}
				PreProcessed = preInfo.ToList();
			}

			public bool IsContainsError(out string description)
			{
				description = string.Empty;
				// Only logs of 2 to 9 lines are scanned. A one-line log, including the "Нет
				// данных" placeholder, returns false.
				if ((PreProcessed?.Count > 1) && (PreProcessed?.Count < 10))
				{
					for (int i = 0; i < PreProcessed.Count; i++)
					{
						description = PreProcessed[i];
						// Lines are scanned in order and the first marker found wins. Example:
						// "System error trace: Disk full." becomes " Disk full"; only the marker
						// and one trailing dot are removed, and the leading space stays.
						if (description.IndexOf("System error trace:") != -1)
						{
							description = description.Replace("System error trace:", "");
							if (description[description.Length - 1] == '.')
							{
								description = description.Substring(0, description.Length - 1);
							}
							return true;
						}
						// The match accepts any code starting with 0x80040E, but only the
						// "(0x80040E14)" text is removed. For other codes the marker text stays in
						// the description.
						if (description.IndexOf("System.Data.OleDb.OleDbException (0x80040E") != -1)
						{
							description = description.Replace("System.Data.OleDb.OleDbException (0x80040E14)", "");
							if (description[0] == ':')
							{
								description = description.TrimStart(':');
								description = description.TrimStart();
							}
							return true;
						}
						if (description.IndexOf("System.Data.Common.DbException (0x80040E09)") != -1)
						{
							description = description.Replace("System.Data.Common.DbException (0x80040E09)", "");
							if (description[0] == ':')
							{
								description = description.TrimStart(':');
								description = description.TrimStart();
							}
							return true;
						}
						if (description.IndexOf("System.Data.Common.DbException (0x80040DA0)") != -1)
						{
							description = description.Replace("System.Data.Common.DbException (0x80040DA0)", "");
							if (description[0] == ':')
							{
								description = description.TrimStart(':');
								description = description.TrimStart();
							}
							return true;
						}
						// The line is returned whole as the description.
						if (description.IndexOf("An exception occurred while") != -1)
						{

							return true;
						}
						if (description.IndexOf("HResult=0x80040DA0") != -1)
						{
							description = "Ошибка доступа к данным хоста";
							return true;
						}
					}
					description = PreProcessed[0];
					if (description.IndexOf("System error trace:") != -1)
					{
						description = description.Replace("System error trace:", "");
						if (description[description.Length - 1] == '.')
						{
							description = description.Substring(0, description.Length - 1);
						}
						return true;
					}
				}
				description = "";
				return false;
			}

			/// <summary>
			/// Index of the first "System error trace:" line. It needs at least two lines but has
			/// no upper limit, unlike the string overload.
			/// </summary>
			public bool IsContainsError(out int index)
			{
				index = -1;
				if (PreProcessed?.Count > 1)
				{
					for (int i = 0; i < PreProcessed.Count; i++)
					{
						string preInfo = PreProcessed[i];
						if (preInfo.IndexOf("System error trace:") != -1)
						{
							index = i;
							return true;
						}
					}
				}
				return false;
			}

			public int DescriptionCount()
			{
				if (PreProcessed is null) return 0;
				return PreProcessed.Count;
			}

			public List<string>? PreProcessed { get; private set; } = null;
		}

		/// <summary>
		/// Powers of two, so events can be combined and tested as flags.
		/// </summary>
#endif
#if CONSOLECOMMON_FLAGS_EVENT // ConsoleCommon/INTERNAL_EVENT.cs holds the INTERNAL_EVENT the code uses
		[Flags]public enum INTERNAL_EVENT : int
		{
			TASKRESULT_STATE_CHANGED = 1,
            TASK_STATE_CHANGED = 2,
            HOST_TASK_RESULT_STATUS_CHANGED = 4,
			HOST_TASK_RESULT_DELETED = 8,
			TASK_START = 16,
			TASKS_UPDATE = 32,
			FILES_TO_SERVER_READY = 64,
			LIC_INFO = 128,
			PRODUCTION_TYPE = 256,
            HOST_RESULT_COUNT_CHANGED = 512,
            TASK_RESULT_COUNT_CHANGED = 1024,
			CLIENT_REGISTER = 2048,
			TASK_DELETED = 4096,
			INVALIDATE_TASKS = 8192,
			SWITCH_ON_TAB = 16384,
        }
#endif

		public class DataEventArgs : EventArgs
		{
			/// <summary>
			/// Data is never null here: an empty object is used when no payload is given.
			/// NeedShowByUserSession can be true only through the five-argument constructor.
			/// </summary>
			public DataEventArgs(INTERNAL_EVENT e, bool showerror = true) 
			{ 
				InternalEvent = e; EventData = new object();
				Username = null;
				ErrorWhenShowByUserSession = showerror;
				NeedShowByUserSession = false;
			}

			public DataEventArgs(INTERNAL_EVENT e, object data) : this(e, data, null) { }

			public DataEventArgs(INTERNAL_EVENT e, object data, string? name, bool showerror = true)
			{
				InternalEvent = e; EventData = data; Username = name;
				ErrorWhenShowByUserSession = showerror;
				NeedShowByUserSession = false;
			}

            public DataEventArgs(INTERNAL_EVENT e, object data, string? name, 
				bool showerror, bool needshowsession)
            {
                InternalEvent = e; EventData = data; Username = name;
                ErrorWhenShowByUserSession = showerror;
                NeedShowByUserSession = needshowsession;
            }

            public INTERNAL_EVENT InternalEvent { get; set; }
			public object EventData { get; set; }
			public string? Username { get; set; }
			/// <summary>
			/// Показывать или нет ошибку сервера
			/// </summary>
			public bool ErrorWhenShowByUserSession { get; set; }

			/// <summary>
			/// Отображать ли абстрактное событие в оболочке сессии пользователя
			/// </summary>
			public bool NeedShowByUserSession { get; set; }
        }
	}
}
