/*
 * Wraps one anonymous measurement session for a storage and hands out three repositories that
 * share it. The constructor only stores its inputs and makes a session id; no session exists until
 * one of the repository getters runs, which creates it from the stored definition and reuses it
 * for the others. The handlers for the session's Closed and Faulted events report to the events
 * hub under HubConnectionId and then dispose. Dispose detaches those handlers, closes the session
 * and clears it, so HasSession turns false. Map calls are passed straight through to the wrapped
 * mapper.
 */
using System;
using System.Collections.Concurrent;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data.Anonymous;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Anonymous;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Mapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Measurement;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource;

public class AnonymousPolynomApi : IAnonymousPolynomApi
{
    private readonly IPolynomApiMapper polynomApiMapper;
    private readonly SessionDefinition sessionDefinition;
    private readonly IServiceProvider services;
    private readonly IPolynomApiEventsHub eventsHub;
    /// <summary>
    /// Null until the first repository getter runs, and null again after Dispose.
    /// </summary>
    private Welletec.Polynom.Api.Measurement.IMeasurementSession? session;
    private bool disposed;
    /// <summary>
    /// Serialises the two event handlers, so only the first of them reports and disposes.
    /// </summary>
    private readonly object _locker = new();

    private IAnonymousMeasureEntityDataService? _measureEntityRepository;
    private IAnonymousMeasureUnitDataService? _measureUnitRepository;
    private IAnonymousMeasureDataService? _measureRepository;


    public bool HasSession => session != null;

    public string SessionId { get; }

    /// <summary>
    /// Empty until the caller sets it; the handlers send this value to the hub, so it must be set
    /// before session events are expected.
    /// </summary>
    public string HubConnectionId { get; set; } = string.Empty;

    public AnonymousPolynomApi(
        SessionDefinition sessionDefinition,
        IMapper mapper,
        IServiceProvider services,
        IPolynomApiEventsHub eventsHub)
    {
        this.sessionDefinition = sessionDefinition;
        this.services = services;
        this.eventsHub = eventsHub;
        // The "N" format gives 32 hex digits with no hyphens.
        SessionId = Guid.NewGuid().ToString("N").ToLower();
        polynomApiMapper = new PolynomApiMapper(mapper);
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        // https://learn.microsoft.com/ru-ru/dotnet/standard/garbage-collection/implementing-dispose
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls do nothing; this matters because the handlers dispose and an outside
        // Dispose may follow.
        if (disposed)
            return;

        // The finalizer passes false and skips the session, since other managed objects may
        // already be finalised by then.
        if (disposing)
        {
            if (session != null)
            {
                // Handlers are detached before Close, so this object stops receiving the session's
                // events before the session is closed.
                session.Faulted -= SessionFaultedHandler;
                session.Closed -= SessionClosedHandler;
                session.Close();
                // Clearing the field makes HasSession false, which the handlers check before
                // acting.
                session = null;
            }
        }

        disposed = true;
    }

    ~AnonymousPolynomApi()
    {
        Dispose(disposing: false);
    }

    /// <inheritdoc/>
    public IAnonymousMeasureEntityDataService GetMeasureEntityRepository()
    {
        // Created lazily on first call and cached; the repositories share one measurement session,
        // opened on first need and closed by Dispose. No locking, so concurrent first calls can each
        // create one.
        if (_measureEntityRepository == null)
        {
            _measureEntityRepository = new AnonymousMeasureEntityRepository(
                GetLogger<AnonymousMeasureEntityRepository>(),
                polynomApiMapper,
                session ??= MeasurementSessionFactory.Create(sessionDefinition));
        }

        return _measureEntityRepository;
    }

    /// <inheritdoc/>
    public IAnonymousMeasureUnitDataService GetMeasureUnitRepository()
    {
        // Same lazy pattern; ??= reuses the session made by whichever getter ran first. For
        // example, calling GetMeasureEntityRepository and then this method gives both repositories
        // the same session.
        if (_measureUnitRepository == null)
        {
            _measureUnitRepository = new AnonymousMeasureUnitRepository(
                GetLogger<AnonymousMeasureUnitRepository>(),
                polynomApiMapper,
                session ??= MeasurementSessionFactory.Create(sessionDefinition));
        }

        return _measureUnitRepository;
    }

    /// <inheritdoc/>
    public IAnonymousMeasureDataService GetMeasureRepository()
    {
        if (_measureRepository == null)
        {
            _measureRepository = new AnonymousMeasureRepository(
                GetLogger<AnonymousMeasureRepository>(),
                polynomApiMapper,
                session ??= MeasurementSessionFactory.Create(sessionDefinition));
        }

        return _measureRepository;
    }

    /// <inheritdoc/>
    public TDestination Map<TDestination>(object source) => polynomApiMapper.Map<TDestination>(source);

    /// <inheritdoc/>
    public TDestination Map<TSource, TDestination>(TSource source) => polynomApiMapper.Map<TSource, TDestination>(source);

    /// <inheritdoc/>
    public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => polynomApiMapper.Map<TSource, TDestination>(source, destination);

    private void SessionClosedHandler(object? sender, EventArgs eventArgs)
    {
        lock (_locker)
        {
            // After the first event has disposed, HasSession is false, so a second event does
            // nothing. If Faulted arrives and then Closed, only the fault is reported.
            if (HasSession)
            {
                eventsHub.SessionClosed(HubConnectionId);
                Dispose();
            }
        }
    }

    private void SessionFaultedHandler(object? sender, EventArgs eventArgs)
    {
        lock (_locker)
        {
            if (HasSession)
            {
                eventsHub.SessionFaulted(HubConnectionId, null);
                Dispose();
            }
        }
    }

    private ILogger<T> GetLogger<T>()
    {
        // GetRequiredService throws if no logger of that type is registered.
        return services.GetRequiredService<ILogger<T>>();
    }
}
