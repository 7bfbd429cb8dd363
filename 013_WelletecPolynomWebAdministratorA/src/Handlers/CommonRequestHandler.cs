/*
 * Returns the product, storage, API and web server version strings, but only to an authorized
 * administrator.
 */
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Models.Common;
using Welletec.Polynom.Web.Env;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers;

public class CommonRequestHandler(IAdministratorAuthenticationService authenticationService) : IRequestHandler
{
	/// <summary>
	/// Получает информацию о приложении
	/// </summary>
	/// <param name="cancellationToken">Отмена потока</param>
	/// <returns>Информация о приложении</returns>
	public async Task<IAboutResponse> GetAboutAsync(CancellationToken cancellationToken = default)
	{
		// Task.Run moves the check and the version reads onto the thread pool. The token only
		// stops the work if it is cancelled before the work starts, and CheckAuthorized runs
		// before any version is read.
		return await Task.Run(() =>
		{
			authenticationService.CheckAuthorized();

			return new AboutResponse
			{
				ProductVersion = WebServerEnvironment.ProductVersion,
				StorageVersion = WebServerEnvironment.StorageVersion.ToString(),
				ServerVersion = WebServerEnvironment.PolynomApiVersion,
				WebServerVersion = WebServerEnvironment.BuildVersion,
			};
		}, cancellationToken);
	}
}
