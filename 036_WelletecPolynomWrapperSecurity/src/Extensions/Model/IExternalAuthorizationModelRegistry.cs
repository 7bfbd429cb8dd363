using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Реестр модели данных внешней авторизации.
	/// </summary>
	public interface IExternalAuthorizationModelRegistry : IModelRegistry, IDisposable
	{
		/// <summary>
		/// Заводская модели объектов системы администрирования.
		/// </summary>
		ISecurityModelFactory ModelObjectsFactory { get; }
		
		/// <summary>
		/// Вызывает метод Deploy для объектов системной области.
		/// </summary>
		void Deploy();

		/// <summary>
		/// Объект настроек интеграции с авторизаторами сервисов аутентификации.
		/// </summary>
		IExternalAuthorization ExternalAuthorization { get; }

		/// <summary>
		/// Объект настроек обмена сообщениями.
		/// </summary>
		IRabbitMqConfiguration RabbitMqConfiguration { get; }

		/// <summary>
		/// Создает новый объект настроек интеграции с авторизаторами сервисов аутентификации.
		/// ВНИМАНИЕ! Перезаписывает значение свойства. Следует вызывать с осторожностью.
		/// </summary>
		IExternalAuthorization CreateExternalAuthorizationIntegration();

		/// <summary>
		/// Создает новый объект настроек обмена сообщениями.
		/// ВНИМАНИЕ! Перезаписывает значение свойства. Следует вызывать с осторожностью.
		/// </summary>
		IRabbitMqConfiguration CreateRabbitConfiguration();

		/// <summary>
		/// Создает новый объект настроек SSL-соединения.
		/// ВНИМАНИЕ! Перезаписывает значение свойства. Следует вызывать с осторожностью.
		/// </summary>
		ISslConfiguration CreateSslConfiguration();
	}
}
