/*
 * Holds connection settings for a message broker: host, port, login, password and queue name, plus
 * a link to an external authorization record. IRabbitMqConfigurationData extends this contract, so
 * its SSL and virtual host settings sit on top of these fields.
 * IExternalAuthorizationData.BrokerConfiguration points back here.
 */
namespace Welletec.Polynom.Wrapper.Security;

using System;
using System.Linq.Expressions;
using System.ServiceModel;
using Welletec.Polynom;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;

/// <summary>
/// The ExternalAuthorization association names BrokerConfiguration, which is the property on
/// IExternalAuthorizationData that points back, and that side is marked Cascade while this side is
/// marked Null.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IBrokerConfigurationData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Хост
	/// </summary>
	[Description("Хост")]
	string Host { get; set; }

	/// <summary>
	/// Логин
	/// </summary>
	[Description("Логин")]
	string Login { get; set; }

	/// <summary>
	/// Пароль
	/// </summary>
	[Description("Пароль")]
	string Password { get; set; }

	/// <summary>
	/// Порт
	/// </summary>
	[Description("Порт")]
	int Port { get; set; }

	/// <summary>
	/// Очередь сообщений
	/// </summary>
	[Description("Очередь сообщений")]
	string QueueName { get; set; }

	/// <summary>
	/// Внешняя авторизация
	/// </summary>
	[AssociationInfo(1, nameof(ExternalAuthorizationData), "BrokerConfiguration", ReferentialConstraint.Null, true, 1000u)]
	[Description("Внешняя авторизация")]
	IExternalAuthorizationData ExternalAuthorization { get; set; }
}
