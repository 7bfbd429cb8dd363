using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
using IWebLicense = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Settings.ILicense;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Models.Settings;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
	/// <summary>
	/// Репозиторий для работы с лицензиями
	/// </summary>
	public class LicenseRepository : Repository, ILicenseDataService
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="logger"></param>
		/// <param name="mapper"></param>
		/// <param name="session"></param>
		public LicenseRepository(ILogger<LicenseRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
		{
			Logger = logger;
		}

		/// <summary>
		/// Журнал регистрации для <see cref="LicenseRepository"/>.
		/// </summary>
		public ILogger<LicenseRepository> Logger { get; }

		/// <summary>
		/// Получает список лицензий
		/// </summary>
		/// <param name="cancellationToken"></param>
		public async Task<List<IWebLicense>> GetAsync(CancellationToken cancellationToken = default)
		{
			return await Run(() =>
			{
				ILicenseCollection apiLicenses = Session.Licenses;
				// The whole session licence collection is mapped in one call, so the list reflects
				// the licences at the moment of the request.
				return apiLicenses.Select(l => (IWebLicense)Mapper.Map<ILicense, License>(l)).ToList();
			}, cancellationToken);
		}

		/// <summary>
		/// Освобождение Polynom API лицензии
		/// </summary>
		/// <param name="licenseId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		public async Task ReleaseAsync(IDeleteRequest request, CancellationToken cancellationToken = default)
		{
			await Run(() =>
			{
				// Lookup uses the licence object type, so an id belonging to another kind of
				// object does not match a licence.
				var license = Session.Objects.Get<ILicense>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.License));
				// Licences that cannot be released (or are not the session's) are skipped quietly, so a
				// release call on them succeeds without any change.
				if (license?.CanReleased == true)
				{
					license.GetType().GetMethod("Release")!.Invoke(license, null);
				}
			}, cancellationToken);
		}
	}
}
