/*
 * Keeps the live API sessions in memory, keyed by session id, and wraps every read and change in
 * one lock object. Create builds a session under a new or given GUID, TryGet hands it back and
 * stamps its access time, Remove logs it out, and Clean drops the sessions idle longer than Delay
 * hours. Clear and Clean call Remove while already holding the lock, which works because a C# lock
 * can be re-entered by the thread that holds it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource;

public class PolynomApiService : IPolynomApiService
{
	private IServiceProvider Services { get; }
	private readonly ConcurrentDictionary<string, PolynomApiItem> _items = new();
	private readonly object _locker = new();
	private readonly IMapper _mapper;
	private readonly ILogger<PolynomApiService> _logger;
	/// <summary>
	/// Idle limit in hours that Clean compares each session's access time against.
	/// </summary>
	private int Delay { get; } = 8;

	public PolynomApiService(IMapper mapper, IServiceProvider services)
	{
		_mapper = mapper;
		_logger = services.GetRequiredService<ILogger<PolynomApiService>>();
		Services = services;
	}

	public int Count
	{
		get
		{
			lock (_locker)
			{
				return _items.Count;
			}
		}
	}

	public bool Contains(string sessionId)
	{
		if (string.IsNullOrEmpty(sessionId)) return false;
		lock (_locker)
		{
			return _items.ContainsKey(sessionId);
		}
	}

	public bool TryGet(string sessionId, out IPolynomApi api)
	{
		api = null;
		if (string.IsNullOrEmpty(sessionId)) return false;
		lock (_locker)
		{
			if (!_items.TryGetValue(sessionId, out var item)) return false;

			api = item.PolynomApi;
			// Each successful lookup pushes the session's idle cutoff forward, so Clean does not
			// drop a session that is in use.
			item.Update();
		}
		// The session takes the events the server queued for it while no request ran (other
		// sessions' changes), outside the lock so the other sessions' lookups don't wait for it.
		((api as IPolynomApiSessionProvider)?.Session as Welletec.Polynom.Api.Objects.ApiEntity)?.ProxyClient.BackgroundProcessEvents();
		return true;
	}

	public IPolynomApi Create(string sessionId = null)
	{
		lock (_locker)
		{
			Guid guid;
			// An empty id gets a fresh GUID; a non-empty id must parse as a GUID, or an
			// ArgumentException is thrown.
			if (string.IsNullOrEmpty(sessionId))
				guid = Guid.NewGuid();
			else if (!Guid.TryParse(sessionId, out guid))
				throw new ArgumentException(ErrorStrings.InvalidStorageId);

			var api = new PolynomApi(guid, _mapper, Services, Services.GetRequiredService<IPolynomApiEventsHub>());
			var apiItem = new PolynomApiItem(api);
			_items.TryAdd(api.SessionId, apiItem);
			return api;
		}
	}

	public bool Remove(string sessionId)
	{
		if (string.IsNullOrEmpty(sessionId)) return false;
		lock (_locker)
		{
			if (!_items.Remove(sessionId, out var item)) return false;

			// Logout runs only for an item that was actually removed, so a second Remove with the
			// same id returns false and does not log out again.
			item.PolynomApi.Logout();
			return true;
		}
	}

	public void Clear()
	{
		lock (_locker)
		{
			// The values are copied first because Remove changes the dictionary during the loop.
			var items = _items.Values.ToList();
			foreach (var item in items)
			{
				Remove(item.Id);
			}
		}
	}

	public void Clean()
	{
		lock (_locker)
		{
			// With Delay at 8 and a time of 14:00 UTC, the cutoff is 06:00, so a session last used
			// at 05:59 is removed and one used at 06:01 stays.
			var dateTimeTodelete = DateTime.UtcNow.AddHours(-1 * Delay);
			var items = _items.Values.ToList();
			foreach (var item in items)
			{
				if (item.AccessTime < dateTimeTodelete)
				{
					_logger.LogWarning("Deleting a session " + item.Id + " due to inactivity. ");
					Remove(item.Id);
				}
			}
		}
	}
}
