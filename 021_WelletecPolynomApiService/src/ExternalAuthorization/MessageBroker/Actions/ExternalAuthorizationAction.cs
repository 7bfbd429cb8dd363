using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions;

/// <summary>
/// Класс, реализующий базовую логику выполнения действий.
/// </summary>
internal abstract class ExternalAuthorizationAction : IExternalAuthorizationAction
{
	/// <summary>
	/// Case-insensitive names and public fields let incoming JSON bind regardless of property
	/// casing or whether members are fields.
	/// </summary>
	private static readonly JsonSerializerOptions JsonOptions = new()
	{
		PropertyNameCaseInsensitive = true,
		IncludeFields = true,
		Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic)
	};

	/// <summary>
	/// Конструктор класса ExternalAuthorizationAction.
	/// </summary>
	/// <param name="actionType">Тип действия.</param>
	/// <param name="securityModelRegistry">Реестр моделей безопасности.</param>
	/// <param name="data">Данные для обработки действия.</param>
	protected ExternalAuthorizationAction(Welletec.Common.Web.DataModels.ActionType actionType, ISecurityModelRegistry securityModelRegistry, string data)
	{
		_data = data;
		SecurityModelRegistry = securityModelRegistry;
		ActionType = actionType;
	}

	protected Welletec.Common.Web.DataModels.ActionType ActionType { get; private set; }
	private readonly string _data;
	protected readonly ISecurityModelRegistry SecurityModelRegistry;

	/// <summary>
	/// Выполняет действие.
	/// </summary>
	public abstract void Execute();

	/// <summary>
	/// Получает модель из данных.
	/// </summary>
	/// <typeparam name="T">Тип модели.</typeparam>
	/// <returns>Десериализованная модель.</returns>
	/// <exception cref="InvalidOperationException">Вызывается, если не удается десериализовать данные.</exception>
	protected T GetModel<T>()
	{
		try
		{
			// Returns null for the JSON literal null, so callers receive a null model without an
			// exception.
			return JsonSerializer.Deserialize<T>(_data, JsonOptions);
		}
		catch (JsonException ex)
		{
			throw new InvalidOperationException("Failed to deserialize data: " + ex.Message, ex);
		}
	}

	/// <summary>
	/// Получает JSON-строку из модели.
	/// </summary>
	/// <typeparam name="T">Тип модели.</typeparam>
	/// <param name="model">Модель для сериализации.</param>
	/// <returns>Сериализованный JSON-строкой объект.</returns>
	/// <exception cref="InvalidOperationException">Вызывается, если не удается сериализовать модель.</exception>
	protected static string GetJsonStringFromModel<T>(T model)
	{
		try
		{
			return JsonSerializer.Serialize(model, JsonOptions);
		}
		catch (JsonException ex)
		{
			// Only JsonException is wrapped; other serialization errors such as
			// NotSupportedException pass through unchanged.
			throw new InvalidOperationException("Failed to deserialize model: " + ex.Message, ex);
		}
	}
}
