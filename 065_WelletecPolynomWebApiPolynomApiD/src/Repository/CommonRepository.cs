/*
 * Changes an object's class id through the Polynom API session, and passes the about, server
 * configuration and plugin list queries unchanged to a private CommonDataService. ChangeClassId
 * loads the object first and opens a transaction only once it has been found.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository
{
    /// <inheritdoc cref="ICommonDataService"/>
    public class CommonRepository : Repository<ClassifiableObject>, ICommonDataService
    {
        /// <inheritdoc />
        public CommonRepository(ILogger<CommonRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
        }
        
        /// <inheritdoc />
        public async Task ChangeClassId(Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject classifiableObjectId, string classId, bool changeIdsForExistObjects, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                // The web-side identifier becomes an API identifier built from its object id and
                // type id. The object is requested as IAbleToHaveClassId, so only objects that
                // support a class id can be changed here.
                var apiClassifiableObject = Session.Objects.Get<IAbleToHaveClassId>(CreateIdentifier(classifiableObjectId.ObjectId, classifiableObjectId.TypeId));
                
                // A missing object stops the call before any transaction is opened, so nothing is
                // written.
                if (apiClassifiableObject == null) throw new DataNotFoundException();
                
                // The class id assignment and the optional recalculation run inside one
                // Repository.Transaction call on the same session.
                Repository.Transaction(Session, () =>
                {
                    apiClassifiableObject.ClassId = classId;
                    // When the flag is false, only this object's class id changes; when it is
                    // true, RecalculateUniqueIdForInheritors is also called on it.
                    if (changeIdsForExistObjects)
                    {
                        apiClassifiableObject.RecalculateUniqueIdForInheritors();
                    }
                });
            }, cancellationToken);
        }
    
        /// <summary>
        /// Each repository instance creates its own; the three query methods below just forward
        /// their token to it.
        /// </summary>
        private readonly CommonDataService _common = new();

        /// <inheritdoc />
        public Task<IAboutResponse> About(CancellationToken cancellationToken) => _common.About(cancellationToken);

        /// <inheritdoc />
        public Task<IAppServerConfiguration> GetAppServerConfiguration(CancellationToken cancellationToken) => _common.GetAppServerConfiguration(cancellationToken);

        /// <inheritdoc />
        public Task<List<IPluginInfoResponse>> GetPluginsList(CancellationToken cancellationToken) => _common.GetPluginsList(cancellationToken);
    }
}
