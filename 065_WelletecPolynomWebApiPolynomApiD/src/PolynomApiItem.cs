/*
 * Pairs one session's API object with the UTC time it was last used; Update refreshes that time,
 * and Id reads the API's session id each time it is asked.
 */
using System;
using Welletec.Polynom.Web.Api.Core.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource;

public class PolynomApiItem
{
	public string Id => PolynomApi.SessionId;
	public DateTime AccessTime { get; private set; }
	public IPolynomApi PolynomApi { get; }

	public PolynomApiItem(IPolynomApi api)
	{
		PolynomApi = api;
		AccessTime = DateTime.UtcNow;
	}

	public void Update() => AccessTime = DateTime.UtcNow;
}
