/*
 * Extends the generic broker settings with RabbitMQ specifics: whether to encrypt the connection,
 * the virtual host, and a link to SSL settings. Because it derives from IBrokerConfigurationData,
 * it also carries host, port, credentials, queue name and the external authorization link.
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
/// SslConfiguration names RabbitMqConfiguration, which is the property on ISslConfigurationData
/// that points back; this end is Ignore-constrained, while the SSL side is Cascade.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IRabbitMqConfigurationData : IBrokerConfigurationData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Шифровать соединение
	/// </summary>
	[Description("Шифровать соединение")]
	bool UseSsl { get; set; }

	/// <summary>
	/// Виртуальный хост в брокере сообщений
	/// </summary>
	[Description("Виртуальный хост в брокере сообщений")]
	string VirtualHost { get; set; }

	/// <summary>
	/// Настройки SSL
	/// </summary>
	[AssociationInfo(2, nameof(SslConfigurationData), "RabbitMqConfiguration", ReferentialConstraint.Ignore, false, 1000u)]
	[Description("Настройки SSL")]
	ISslConfigurationData SslConfiguration { get; set; }
}
