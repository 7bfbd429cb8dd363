/*
 * Wraps parsed measurement data in a directory of natures and units, with a shared instance that
 * is built from default data on the first read of Instance and can be replaced by Initialize.
 * InitializeAsync asks the server named by WELLETEC_CAS_URL for product kits and fetches
 * measurement data from each distinct address and database pair of one product. It merges the
 * results and passes them, serialized to JSON, to Initialize. The Find methods look entities up by
 * uppercased id and map between a nature and its units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Measurements.DataModels;
using static System.Environment;

namespace Welletec.Measurements
{
	/// <summary>
	/// Представляет справочник единиц измерений.
	/// </summary>
	public sealed class UnitsDirectory
	{
		/// <summary>
		/// Создаёт новый экземпляр <see cref="UnitsDirectory"/> на основе данных по умолчанию.
		/// </summary> 
		public UnitsDirectory()
		{
			_Data = DataHolder.LoadDefault();
		}

		/// <summary>
		/// Создаёт новый экземпляр <see cref="UnitsDirectory"/> и инициализирует его свойства переданными значениями.
		/// </summary>
		/// <param name="data">Данные для инициализации свойств экземпляра.</param>
		public UnitsDirectory(string data)
		{
			_Data = DataHolder.Parse(data);
		}

		/// <summary>
		/// Единственный экземпляр справочника единиц измерений.
		/// </summary>
		public static UnitsDirectory Instance
		{
			get
			{
				// Once an instance exists it is read without the lock; the second check inside the
				// lock keeps racing first readers from building more than one default instance.
				if (_Instance is not null)
				{
					return _Instance;
				}
				lock (_Locker)
				{
					if (_Instance is null)
					{
						_Instance = new();
					}
				}
				return _Instance;
			}
		}
	    
		/// <summary>
		/// Природы величин.
		/// </summary>
	    public NatureCollection Natures => _Data.Natures;

		/// <summary>
		/// Инициализирует справочник единиц измерений данными <paramref name="data"/>.
		/// </summary>
		/// <param name="data">Данные для инициализации экземпляра <see cref="UnitsDirectory"/>.</param>
		public static void Initialize(string data)
		{
			// The new directory is parsed before the lock is taken, so a parse failure leaves the
			// current instance in place and readers are not blocked while parsing runs.
			var instance = new UnitsDirectory(data);
			lock (_Locker)
			{
				_Instance = instance;
			}
		}

		/// <summary>
		/// Асинхронно инициализирует справочник единиц измерений данными с сервера измерений.
		/// </summary>
		/// <param name="cancellationToken">Токен отмены.</param>
		/// <returns><see cref="Task"/>.</returns>
		public static async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
	        // The machine-level variable takes precedence over the process environment.
	        var casUrl = GetEnvironmentVariable(@"WELLETEC_CAS_URL", EnvironmentVariableTarget.Machine) ?? GetEnvironmentVariable(@"WELLETEC_CAS_URL");
			if (casUrl is null)
			{
				throw new InvalidOperationException(@"Переменная окружения 'WELLETEC_CAS_URL' не найдена.");
            }
            if (String.IsNullOrWhiteSpace(casUrl))
            {
				throw new InvalidOperationException(@"Адрес общего сервера не задан а переменной окружения 'WELLETEC_CAS_URL'.");
            }
			// Trailing slashes are removed so that appending '/api/...' does not produce a double
			// slash.
			casUrl = casUrl.TrimEnd(@"/".ToCharArray());

			using var httpClient = new HttpClient();

			string content;
			try
			{
				using var response = await httpClient.PostAsync($"{casUrl}/api/products-kits/get-snapshot", null, cancellationToken);
				content = await response.Content.ReadAsStringAsync(cancellationToken);
				// The body is read before the status check so that an error response's text
				// becomes the exception message; the catch below wraps that, network failures and
				// cancellation alike in one InvalidOperationException.
				if (!response.IsSuccessStatusCode)
				{
					throw new InvalidOperationException(content);
				}
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("Не удалось получить список комплектов продуктов.", e);
			}

			JsonNode jsonNode = JsonNode.Parse(content);
			// JsonNode.Parse returns null for a body that is the JSON literal null.
			if (jsonNode is null)
			{
				throw new InvalidOperationException("Не удалось прочитать список комплектов продуктов.");
			}

			// Tuples compare by value, so the same address and database listed in several kits are
			// fetched only once.
			var sourcesUrl = new HashSet<Tuple<string, string>>();
			JsonArray productsKitsJsonArray = jsonNode[@"productsKits"] as JsonArray ?? new();
			foreach (var productsKitJsonNode in productsKitsJsonArray)
			{
				// Kits without a products array, or without the product with this id, are skipped.
				JsonNode productJsonNode = (productsKitJsonNode?[@"products"] as JsonArray)?.FirstOrDefault(static item => item is not null && item[@"id"]?.GetValue<string>().Equals(@"27188154-5086-4F1D-AE78-B63914F4ACC0", StringComparison.InvariantCultureIgnoreCase) == true);
				if (productJsonNode is null)
				{
					continue;
				}
				var url = (productJsonNode[@"webServer"] as JsonObject)?[@"remoteAddress"]?.GetValue<string>()?.TrimEnd(@"/".ToCharArray());
				var database = (productJsonNode[@"database"] as JsonObject)?[@"configuration"]?.GetValue<string>();
				if (String.IsNullOrEmpty(url) || String.IsNullOrEmpty(database))
				{
					continue;
				}
				sourcesUrl.Add(new Tuple<string, string>(url, database));
			}

			if (sourcesUrl.Count == 0)
			{
				throw new InvalidOperationException(@"Отсутствуют источники данных.");
			}

			var measurementsDto = new MeasurementsDto();
			foreach (var sourceUrl in sourcesUrl)
			{
				MeasurementsDto measurementsDtoFromServer = null;
				try
				{
					// The body is an object with a single Data property holding the database
					// configuration, sent as application/json instead of StringContent's default
					// text/plain.
					using var requestContent = new StringContent(JsonSerializer.Serialize(new
					{
						Data = sourceUrl.Item2,
					}));
					requestContent.Headers.ContentType = MediaTypeHeaderValue.Parse(@"application/json");

					using var response = await httpClient.PostAsync(new Uri(@$"{sourceUrl.Item1}/api/v1/measure/get-all"), requestContent, cancellationToken);
					// A failing source is skipped rather than failing the whole call; any
					// exception, cancellation included, also moves on to the next source.
					if (!response.IsSuccessStatusCode)
					{
						continue;
					}
					content = await response.Content.ReadAsStringAsync(cancellationToken);
				}
				catch (Exception)
				{
					continue;
				}

				// Parsing runs outside the try block, so malformed content from a source throws
				// out of InitializeAsync.
				measurementsDtoFromServer = Internals.StringParser.Parse(content);
				if (measurementsDtoFromServer is null)
				{
					continue;
				}
				foreach (var nature in measurementsDtoFromServer.Natures)
				{
					// The first source to deliver a nature id keeps it, and later sources only add
					// non-basic units whose ids are not there yet. If the kept nature has M and KM
					// and a later one has M, KM and MM, only MM is added. Nested natures of the
					// later copy are not merged.
					var natureDto = measurementsDto.Natures.Find(item => item.Id == nature.Id);
					if (natureDto is null)
					{
						measurementsDto.Natures.Add(nature);
					}
					else
					{
						foreach (var unit in nature.Units)
						{
							if (!unit.IsBasic && natureDto.Units.Find(item => item.Id == unit.Id) is null)
							{
								natureDto.Units.Add(unit);
							}
						}
					}
                }
			}

			// Sources that answered but yielded no natures count the same as no answer.
			if (measurementsDto.Natures.Count < 1)
			{
				throw new InvalidOperationException(@"Не удалось получить данные из возможных источников.");
			}

			// The merged data replaces the shared instance through the same text path as
			// Initialize.
			Initialize(JsonSerializer.Serialize(measurementsDto));
        }

		/// <summary>
		/// Возвращает элемент справочника единиц измерения.
		/// </summary>
		/// <param name="id">Идентификатор элемента.</param>
		/// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
		public IEntity FindEntity(string id)
		{
			if (String.IsNullOrEmpty(id))
			{
				return null;
			}
			id = id.ToUpper();
			// An unknown id leaves entity null, which is returned.
			_Data.Entities.TryGetValue(id, out var entity);
			return entity;

		}

		/// <summary>
		/// Возвращает природу величины из справочника единиц измерения.
		/// </summary>
		/// <param name="id">Идентификатор природы величины.</param>
		/// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
		public Nature FindNature(string id)
		{
			if (String.IsNullOrEmpty(id))
			{
				return null;
			}
			id = id.ToUpper();
			if (!_Data.Entities.TryGetValue(id, out var entity))
			{
				return null;
			}
			// A unit id resolves to the nature that owns the unit.
			if (entity is Unit unit)
			{
				entity = unit.Nature;
			}
			return entity as Nature;
		}

		/// <summary>
		/// Возвращает единицу измерения из справочника единиц измерения.
		/// </summary>
		/// <param name="id">Идентификатор единицы измерения.</param>
		/// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
		public Unit FindUnit(string id)
		{
			if (String.IsNullOrEmpty(id))
			{
				return null;
			}
			id = id.ToUpper();
			if (!_Data.Entities.TryGetValue(id, out var entity))
			{
				return null;
			}
			// A nature id resolves to its basic unit, which for a nested nature is the basic unit
			// of its owner.
			if (entity is Nature nature)
			{
				entity = nature.BasicUnit;
			}
			return entity as Unit;
		}

		/// <summary>
		/// Метод введён для поддержки старого COM API. Не должен использоваться напрямую!.
		/// </summary>
		/// <returns>Экземпляр справочника единиц измерения представленный в <see cref="MeasurementsDto"/>.</returns>
		public MeasurementsDto ToDto()
		{
			var dto = new MeasurementsDto();
			foreach (var nature in _Data.Natures)
			{
				var natureDto = new NatureDto
				{
					Id = nature.Id,
					Name = nature.Name,
					Description = nature.Description,
					Attributes = ToAttributeDtoList(nature.Attributes),
				};
                // Nested natures are copied one level deep with their id, name, description and
                // attributes only; Natures keeps its default when there are none.
                if (nature.Natures.Count > 0)
                {
	                natureDto.Natures = nature.Natures.Select(item => new NatureDto
	                {
		                Id = item.Id,
		                Name = item.Name,
		                Description = item.Description,
		                Attributes = ToAttributeDtoList(item.Attributes),
	                }).ToList();
                }

                foreach (var unit in nature.Units)
				{
					var unitDto = new UnitDto
					{
						Id = unit.Id,
						Name = unit.Name,
						Description = unit.Description,
						Designation = unit.Designation,
						IsBasic = unit.IsBasic,
						FromBasicFactor = unit.FromBasicFactor,
						FromBasicFormula = unit.FromBasicFormula,
						ToBasicFormula = unit.ToBasicFormula,
						Attributes = ToAttributeDtoList(unit.Attributes),
					};
					natureDto.Units.Add(unitDto);
				}
				dto.Natures.Add(natureDto);
			}
			return dto;
		}

		internal static List<AttributeDto> ToAttributeDtoList(IEnumerable<Attribute> attributes)
		{
			return attributes.Select(item => new AttributeDto
			{
				Name = item.Name,
				DisplayName = item.DisplayName,
				Value = item.Value,

			}).ToList();
		}

		/// <summary>
		/// Guards the writes to _Instance; Instance reads it without the lock once it is set.
		/// </summary>
		private static readonly object _Locker = new();
		private readonly DataHolder _Data;
		private static UnitsDirectory _Instance = null;
	}
}
