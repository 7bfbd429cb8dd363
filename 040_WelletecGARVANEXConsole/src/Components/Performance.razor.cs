using CPUMetrics = Welletec.GARVANEX.Console.Data.CPUMetrics;
using CPUMetricsClient = Welletec.GARVANEX.Console.Data.CPUMetricsClient;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.PGSQL.PgHealth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Показатели производительности системы
	/// </summary>
	[Route("/console/performance")]
	public partial class Performance : ComponentPlus
	{
		[Inject]
		private IDialogService DialogService { get; set; } = null!;
		[Inject]
		private IJSRuntime JS { get; set; } = null!;
		[Inject]
		private HttpClient Http { get; set; } = null!;
		[Inject]
		private NavigationManager navigator { get; set; } = null!;

		/// <summary>
		/// This must be one of the pager options 10, 20, 30, 50 or 100.
		/// </summary>
		private int rowsPerPage { get; set; } = 20;

		private string infoFormat = "{first_item}-{last_item} из {all_items}";

		//словарь с запросами к pg_stat_statements для показателей производительности pgssql
		private Dictionary<string, (string query, string result)> _pgStatQuery = new Dictionary<string, (string, string)>();

		private string _pgConfigEstimateReport;

		List<PgHealthReport> _pgHealthMetrics = new List<PgHealthReport>();
		private PgStat _pgStat { get; set; }

		private PgHealthReport _pgHealthReport
		{
			get
			{
				return workSpace._dbe.PgEngine.ConnectionManager.PgHealthReport;
			}
		}

		//Есть ли привилегии на доступ к pg_stat_statements
		private bool PgStatPriveleges { get; set; } = false;

		//запрос для отображения в отдельно на таблице постгрес в виде полного текста
		private string FullQuery { get; set; } = "";

		/// <summary>
		/// Обработчик загрузки страницы
		/// </summary>
		protected override async Task OnInitializedAsync()
		{

			//строка к НАШЕМУ svg-файлу с метриками для проода ПО
			svgPath = "PERFDATA/cpudata.svg";

			await ReadSadfLogData();

			// This is false when the session has no PostgreSQL engine. That hides the diagnostic
			// and problems tabs and skips loading statistics.
			PgStatPriveleges = session.pgEngine?.GetPgStatPriveleges() ?? false;

			//если есть доступ на pg_stat_statements,заходим в словарь, берем из него запросы и передаем их в PgStat
			if (PgStatPriveleges)
			{
				_pgStat = new PgStat(session.pgEngine!.ConnectionManager);
				await _pgStat.CheckPgStatAsync();

				// Each key is passed to PgStat.GetQuery and shown as the title of one card on the
				// problems tab.
				_pgStatQuery.Add("cache_hit_ratio", ("", ""));
				_pgStatQuery.Add("one_time", ("", ""));
				_pgStatQuery.Add("common_time", ("", ""));
				_pgStatQuery.Add("read", ("", ""));
				_pgStatQuery.Add("dead_tuples", ("", ""));
				_pgStatQuery.Add("seq_scan", ("", ""));
				_pgStatQuery.Add("table_size", ("", ""));
				_pgStatQuery.Add("often", ("", ""));
				_pgStatQuery.Add("connections", ("", ""));

				await GetPgStatQuery();

				_pgHealthMetrics = await workSpace._dbe.PgEngine.ConnectionManager.GetPgHealthMetrics();
			}

			_pgConfigEstimateReport = workSpace._dbe.PgEngine.ConnectionManager.PgConfigEstimateReport;

			// читаем Grafana-параметры,если есть

			if (session.area.ConsoleSettings is { } csSo)
			{
				// Stored settings are used only when their value object is a GrafanaParams;
				// otherwise the defaults remain.
				if (csSo.GetParameter("grafana_parameters") is ConsoleParam param && param.ValueObject is GrafanaParams graparams)
				{
					grafanaParams = graparams;
				}
			}

			//полписываемся на все оповещения сервера 
			workSpace._dbe.PgEngine.ConnectionManager.PgConfigEstimateNotify += OnPgConfigEstimateNotify;
			workSpace._dbe.PgEngine.ConnectionManager.PgHealthNotify += OnPgHealthNotify;

			await base.OnInitializedAsync();
		}

		/// <summary>
		/// Метод для открытия запроса в отдельном всплывающем виджете
		/// </summary>
		/// <param name="key"></param>
		private void OpenFullQuery(string key)
		{
			FullQuery = key;
			Refresh("", false);
		}

		/// <summary>
		/// Метод для получения данных по запросам вкладки 'cpu по времени'
		/// </summary>
		private async Task GetPgStatQuery()
		{
			// Without the pg_stat_statements extension, every card gets the same message and no
			// connection is taken.
			if (!_pgStat.IsAlive)
			{
				foreach (var key in _pgStatQuery.Keys.ToList())
				{
					_pgStatQuery[key] = ("", "Не включено расширение pg_stat_statements");
				}

				return;
			}

			// One connection serves every query. The finally block returns it even if the loop
			// throws.
			var connResult = await session.pgEngine!.GetConnectionAsync(nameof(GetPgStatQuery));

			if (connResult.IsSuccess)
			{
				try
				{
					// The loop runs over a copy of the keys, so the dictionary is not enumerated
					// while its values are replaced.
					foreach (var key in _pgStatQuery.Keys.ToList())
					{
						string resultText = "";

						try
						{
							var query = _pgStat.GetQuery(key);
							var result = session.pgEngine.GetDataSet(query, connResult);

							if (result.Success)
								resultText = session.pgEngine.DataSetToText(result.DS);
							else
								resultText = result.ErrorMessage;

							_pgStatQuery[key] = (query, resultText);
						}
						catch (Exception ex)
						{
							resultText = ex.Message;
						}
					}

				}
				finally
				{
					session.pgEngine.ReturnConnection(connResult, nameof(GetPgStatQuery));
				}
			}

			Refresh("", false);
		}

		/// <summary>
		/// Диспоуз
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			try
			{
				// The handlers are removed so the connection manager stops calling into this page.
				// Any exception here is swallowed so Dispose still completes.
				workSpace._dbe.PgEngine.ConnectionManager.PgConfigEstimateNotify -= OnPgConfigEstimateNotify;
				workSpace._dbe.PgEngine.ConnectionManager.PgHealthNotify -= OnPgHealthNotify;
			}
			catch
			{
			}
		}

		private void OnPgConfigEstimateNotify(object? sender, EventArgs eargs)
		{
			_pgConfigEstimateReport = workSpace._dbe.PgEngine.ConnectionManager.PgConfigEstimateReport;
		}

		private async void OnPgHealthNotify(object? sender, EventArgs eargs)
		{
			// Each health notification reloads the full history list and then re-renders.
			_pgHealthMetrics = await workSpace._dbe.PgEngine.ConnectionManager.GetPgHealthMetrics();
			Refresh("", false);
		}

		/// <summary>
		/// Метод получения запроса для отображения на вкладке 'PostgreSQL по времени'
		/// </summary>
		private void GetPgHealthQuery(string target)
		{
			string result = "";
			//если есть доступ к pg_stat_statements
			if (_pgStat.IsAlive)
			{
				try
				{
					//формируем запрос ys помощи pgstat
					var query = _pgStat.GetQuery(target);

					//выполняем запрос и возвращаем датасет с результатами
					var dsResult = session.pgEngine!.GetDataSet(query);

					//если удачно,то формируем текст, Если не удачно - формируем информацию об ошибке
					if (dsResult.Success)
						result = session.pgEngine.DataSetToText(dsResult.DS);
					else
						result = dsResult.ErrorMessage;
				}
				catch (Exception ex)
				{
					result = $"{ex.Message}";
				}
			}
			else
				result = "Не включено расширение pg_stat_statements";
		}

		/// <summary>
		/// Обновление самого svg
		/// </summary>
		public async Task UpdateSVG()
		{
			// GetSVG runs through the component's dispatcher before the page re-renders.
			await InvokeAsync(() =>
			{
				workSpace.GetSVG();
			});

			await RefreshAsync("", false);
		}

		/// <summary>
		/// Открыть/закрыть настройки графаны
		/// </summary>
		MudBlazor.Color ButtonColor = MudBlazor.Color.Default;
		private async Task GrafanaSettings()
		{
			GrafanaSettingsVisible = !GrafanaSettingsVisible;

			await RefreshAsync("", false);
		}

		/// <summary>
		/// Загрузка графа из файла
		/// </summary>
		private void LoadImage()
		{
			if (File.Exists(svgPath))
			{
				// для файла .svg находим имя (расширение)
				string ext = Path.GetExtension(svgPath).ToLower();

				ext = ext.Substring(1);

				if (ext == "png" || ext == "svg")
				{
					try
					{
						// открываем файл
						using (var fs = new FileStream(svgPath, FileMode.Open, FileAccess.Read))
						{
							// считываем содержимое в байтовый массив
							using (var ms = new MemoryStream())
							{
								fs.CopyTo(ms);

								// преобразуем в base64
								string arrStr = Convert.ToBase64String(ms.ToArray());

								// формируем данные для рисунка
								if (ext == "png")
								{
									imageDataURL = string.Format("Data:image/png;base64,{0}", arrStr);
								}
								else if (ext == "svg")
								{
									int eq_ind = arrStr.IndexOf("==");
									if (eq_ind >= 0)
										arrStr = arrStr.Substring(0, eq_ind + 2);

									imageDataURL = string.Format("Data:image/svg+xml;base64,{0}", arrStr);
								}

								ms.Close();
							}  // using ms

							fs.Close();
						}  // using fs
					}
					catch (Exception ex)
					{
					}
				}
			}
		}

		/// <summary>
		/// Ссылочка на svg-файл с НАШЕЙ метрикой
		/// </summary>
		private string svgPath { get; set; } = "";

		/// <summary>
		/// Параметры сервера визуализации Grafana
		/// </summary>
		private bool GrafanaSettingsVisible { get; set; } = false;

		/// <summary>
		/// Ссылочка на картинку
		/// </summary>
		private string imageDataURL { get; set; } = "";

		private bool ReallyRefresh = false;

		/// <summary>
		/// The markup maps 0 to memory, 1 to diagnostic, 2 to config check, 3 to problems and 4 to
		/// CPU.
		/// </summary>
		private int TabIdx { get; set; } = 0;

		private GrafanaParams grafanaParams = new GrafanaParams();

		private string _currentTab { get; set; } = string.Empty;

		//класс хлебных крошек
		private List<BreadcrumbItem> _items = new List<BreadcrumbItem>
		{
			new BreadcrumbItem("","#",false,"i-xl i-home-2"),
			new BreadcrumbItem("Показатели производительности",null,true,null)
		};

		/// <summary>
		/// Метод таб-бара для привязки индекса вкладки
		/// </summary>
		public async void OnTabSelect(int tabIdx)
		{
			TabIdx = tabIdx;
			await RefreshAsync("", false);
		}

		/// <summary>
		/// Сохранение настроек графаны
		/// </summary>
		/// <returns></returns>
		private bool SaveGrafanaParams()
		{
			// Only the port is required. Address, user name and password are saved as entered.
			if (grafanaParams.Port == null)
			{
				Snackbar.Add("Не указан ПОРТ", Severity.Error);
				return false;
			}

			var param = session.area.ConsoleSettings?.GetParameter("grafana_parameters");

			if (param == null)
			{
				// The parameter is created under the same key that OnInitialized reads, so a first
				// save is picked up on the next load.
				param = new ConsoleParam("grafana_parameters", typeof(GrafanaParams), "Параметры сервера Grafana", false, null,
					false, true);
			}

			param.ValueObject = grafanaParams;

			// On false the edited values stay on the page and only an error is shown.
			var res = param.ToDB(session.pgEngine!, session.Username);

			if (res)
			{
				Snackbar.Add("Параметры сохранены", Severity.Success);
				Refresh("", false);
			}
			else
			{
				Snackbar.Add("Параметры НЕ сохранены", Severity.Error);
			}

			return res;
		}

		public class SadfLogData
		{
			public DateTime logDate { get; set; } = DateTime.Today;
			public string filePath { get; set; } = "";
		}

		private SadfLogData? currentSadfLogData { get; set; }
		private bool Todays { get; set; } = true;
		private string svgFileName = "cpudata.svg"; //файл, в котором лежат данные для графика
		private List<SadfLogData> sadfLogData = new List<SadfLogData>();

		private CPUMetrics cpuMetrics;

		public async Task OnSelectSadfLogData(SadfLogData? logData)
		{
			currentSadfLogData = logData;
			//если выбираем логи за сегодняшнее число,то идем по обычному классическому пути
			if (currentSadfLogData == null || (currentSadfLogData != null && currentSadfLogData.logDate == DateTime.Today))
			{
				Snackbar.Add("Сегодня", Severity.Info);
				Todays = true;
				svgFileName = "cpudata.svg";
			}
			//если за любой другой период, идем по ссылкам.Имя файла уже привязывается при получении данных по силам файлов на сервере
			else
			{
				Todays = false;
				// The name holds only the day of month, so a log for the 7th is drawn into
				// cpuday7.svg. The same day in different months writes to one name.
				svgFileName = $"cpuday{currentSadfLogData.logDate.Day}.svg";

				cpuMetrics = new CPUMetrics
				{
					sadfCommand = "sadf -g -T " + currentSadfLogData.filePath + " -O autoscale",
					svgFile = svgFileName
				};

				CPUMetricsClient cpuMetricsClient = new CPUMetricsClient(loggerFactory);

				await cpuMetricsClient.GetSVG(cpuMetrics);
			}

			//меняем путь к рисунку только ПОСЛЕ получения на сервере svg file
			svgPath = "PERFDATA/" + svgFileName;
			Refresh("", false);
		}

		private async Task ReadSadfLogData()
		{
			//читаем историю по SADF
			//берем имя папки с логами - /var/log/sa'
			//tar -xvjf - распаковка файла
			//tar -cjf - запаковка. запаковывается ВСЯ директория, в которой лежит файл (*.tar будет лежать рядом с sadfLogfiles)
			string path = "/var/log/sysstat";

			//если такая папка существует,блин, то читаем ее содержимое
			if (Directory.Exists(path))
			{
				var logDir = new DirectoryInfo(path);

				//метод getfiles возвращает массив fileInfo, в котором лежат файлы которые начинаются на 'sa'
				var files = logDir.GetFiles("sa*");

				//если имеются файлы
				if (files != null && files.Count() > 0)
				{
					//переменая для дня
					int day = 0;

					foreach (var file in files)
					{
						try
						{
							//сравнение полного пути и проверка на то, что вывод содержит 'sa' и только одно какое-то число (день месяца)
							//или на то,что SA - единственные символы в названии
							if (Regex.IsMatch(file.Name, @"^sa\d*$", RegexOptions.IgnoreCase))
							{
								//если получилось распарсить fileInfnameo в интец(типо '22.txt' get с '22')
								if (int.TryParse(file.Name.Substring(2), out day))
								{
									DateTime? fileDate = null;

									//обработка случая, когда у нас начинается новый месяц,а мы пытаемся получать файлы с днем предыдущего месяца
									try
									{
										//если сегодня первое число января, а в названии файлаь написано "8" -
										//декабрь(предыдущий год) а ты ищешь январь, понимать
										//строим дату
										fileDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, day);
										//если полученная дата больше чем сегодня,то ищем соответствующую дату в прошлом месяце
										if (fileDate > DateTime.Today)
										{
											fileDate = fileDate.Value.AddMonths(-1);
											if (fileDate.Value.Day != day)
												fileDate = null;
										}
									}
									//устанавливаем дату вручную
									catch (Exception)
									{
										// This path runs when the day does not exist in the
										// current month. For example, sa31 on 10 April gives 31
										// March, and in January the previous month is December of
										// last year.
										var yr = DateTime.Today.Year;
										var mn = DateTime.Today.Month - 1;

										if (mn == 0)
										{
											mn = 12;
											//если у нас вообще декабрь месяц, это значит, что мы стоим на первом кабря,понимать  и получается
											//следующая штука: yr - (Year - 1) 2025 -1 = 2024
											yr--;
										}

										//блин, мы уже знаем, что если час у нас стоит 00:00 01.01.2025,нам нужно заменить час
										try
										{
											// A day that fits neither month, such as 0, leaves
											// fileDate null and the file is skipped.
											fileDate = new DateTime(yr, mn, day);
										}
										//просто нет у нас даты за 55 число декабря
										catch { }
									}

									if (fileDate != null)
									{
										sadfLogData.Add(new SadfLogData
										{
											logDate = fileDate.Value,
											filePath = file.FullName
										});
									}
								}
							}
						}
						catch
						{

						}
					}
				}
			}
			//если так ничего и не добавилось,то добавь текущую дату
			if (sadfLogData.Count() == 0)
			{
				// This keeps at least today's entry in the date selector when the folder is
				// missing or holds no usable files.
				sadfLogData.Add(new SadfLogData { logDate = DateTime.Today, filePath = string.Empty });
			}

			// This is null when no entry has today's date. If several files map to today, the
			// first one found is used.
			currentSadfLogData = sadfLogData.Find(d => d.logDate == DateTime.Today);
		}
	}
}
