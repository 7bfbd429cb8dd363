/*
 * Declares asynchronous storage for attributes keyed by name, with create, read, update and
 * delete, plus reads by applicability. Every member takes a CancellationToken.
 */
using DataModels = Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories
{
    public interface IAttributesRepository
    {
        Task<bool> ExistsAsync(string name, CancellationToken cancellationToken);
        Task CreateAsync(DataModels.Attribute attr, CancellationToken cancellationToken);
        Task<DataModels.Attribute> ReadAsync(string name, CancellationToken cancellationToken);
        /// <summary>
        /// Applicability comes back as a nullable int, while ReadAllByApplicabilityAsync takes a
        /// byte, so a value read here needs an explicit narrowing cast before it can be passed
        /// there.
        /// </summary>
        Task<int?> ReadApplicabilityAsync(string name, CancellationToken cancellationToken);
        Task<List<DataModels.Attribute>> ReadAllAsync(CancellationToken cancellationToken);
        Task<List<DataModels.Attribute>> ReadAllByApplicabilityAsync(byte applicability, CancellationToken cancellationToken);
        Task UpdateAsync(DataModels.Attribute attr, CancellationToken cancellationToken);
        Task DeleteAsync(string name, CancellationToken cancellationToken);
    }
}
