using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Anonymous;
using System;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Anonymous counterpart of IPolynomApi, bound to a storage by name instead of a login. It exposes
/// only the measure repositories and, unlike IPolynomApi, is disposable, so whoever obtains it must
/// dispose it.
/// </summary>
public interface IAnonymousPolynomApi : IDisposable
{
    /// <summary>
    /// Признак открытия соединения
    /// </summary>
    bool HasSession { get; }

    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; }

    /// <summary>
    /// Settable connection id of the live client hub, kept with the session so progress and session
    /// messages can reach that client.
    /// </summary>
    string HubConnectionId { get; set; }

    /// <summary>
    /// Репозиторий edItemType.EI_ENTY_SHORT_NAME
    /// </summary>
    IAnonymousMeasureEntityDataService GetMeasureEntityRepository();

    /// <summary>
    /// Репозиторий edItemType.EI_MEAS_VALUE_NAME
    /// </summary>
    IAnonymousMeasureUnitDataService GetMeasureUnitRepository();
    
    /// <summary>
    /// Репозиторий edItemType.EI_MEAS_SHORT_NAME
    /// </summary>
    IAnonymousMeasureDataService GetMeasureRepository();
}
