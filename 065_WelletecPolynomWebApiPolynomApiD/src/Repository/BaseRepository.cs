using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository
{
    /// <summary>
    /// Base repository
    /// </summary>
    /// <typeparam name="TEntity">Entity, which implements <see cref="IIdentifiableObject"/></typeparam>
    public abstract class BaseRepository<TEntity> : Repository<TEntity>, IBaseRepository<TEntity>
        where TEntity : IIdentifiableObject
    {
        /// <inheritdoc />
        protected BaseRepository(IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
        }
        
        /// <inheritdoc />
        public abstract Task<TEntity> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    }
}
