/*
 * Stores settings for an external authorization server: its URL, a Usage flag for whether it is
 * used for authorization, and the start time and last state of the synchronization run. Broker
 * connection settings hang off BrokerConfiguration, and the broker record links back through its
 * ExternalAuthorization property.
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
/// BrokerConfiguration is Cascade-constrained with partner name ExternalAuthorization, matching
/// IBrokerConfigurationData.ExternalAuthorization; because its type is the base broker contract, an
/// IRabbitMqConfigurationData can also be assigned here.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IExternalAuthorizationData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Время последнего запуска синхронизации
	/// </summary>
	[Description("Время последнего запуска синхронизации")]
	System.DateTime LastTimestamp { get; set; }

	/// <summary>
	/// Флаг последнего состояния процесса синхронизации
	/// </summary>
	[Description("Флаг последнего состояния процесса синхронизации")]
	bool SyncProcessState { get; set; }

	/// <summary>
	/// URL сервера внешней авторизации
	/// </summary>
	[Description("URL сервера внешней авторизации")]
	string Url { get; set; }

	/// <summary>
	/// Использовать для авторизации
	/// </summary>
	[Description("Использовать для авторизации")]
	bool Usage { get; set; }

	/// <summary>
	/// Настройки подключения к брокеру сообщений
	/// </summary>
	[AssociationInfo(1, nameof(BrokerConfigurationData), "ExternalAuthorization", ReferentialConstraint.Cascade, true, 1000u)]
	[Description("Настройки подключения к брокеру сообщений")]
	IBrokerConfigurationData BrokerConfiguration { get; set; }
}
