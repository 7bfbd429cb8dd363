/*
 * Holds TLS settings for a RabbitMQ broker connection: certificate file path and passphrase, the
 * server name expected in the certificate, and a flag that allows remote certificate chain errors.
 * It links back through RabbitMqConfiguration, which in turn references it through
 * SslConfiguration.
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
/// RabbitMqConfiguration is Cascade-constrained with partner name SslConfiguration, matching
/// IRabbitMqConfigurationData.SslConfiguration; IgnoreRemoteCertificateChainErrors is stored as a
/// plain bool alongside the certificate settings.
/// </summary>
[ServiceContract, ContainerMixin]
public interface ISslConfigurationData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Пароль к сертификату
	/// </summary>
	[Description("Пароль к сертификату")]
	string CertificatePassphrase { get; set; }

	/// <summary>
	/// Путь к сертификату
	/// </summary>
	[Description("Путь к сертификату")]
	string CertificatePath { get; set; }

	/// <summary>
	/// Разрешить ошибки удаленного сертификата
	/// </summary>
	[Description("Разрешить ошибки удаленного сертификата")]
	bool IgnoreRemoteCertificateChainErrors { get; set; }

	/// <summary>
	/// Имя сервера в сертификате
	/// </summary>
	[Description("Имя сервера в сертификате")]
	string ServerName { get; set; }

	/// <summary>
	/// Конфигурация брокера сообщений
	/// </summary>
	[AssociationInfo(1, nameof(RabbitMqConfigurationData), "SslConfiguration", ReferentialConstraint.Cascade, true, 1000u)]
	[Description("Конфигурация брокера сообщений")]
	IRabbitMqConfigurationData RabbitMqConfiguration { get; set; }
}
