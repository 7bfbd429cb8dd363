/*
 * Scopes parameter operations on a Profile to one owner node, named by the path given at
 * construction. Each method forwards to the matching Profile call. Owner and whole-set calls pass
 * the path alone, while single-parameter checks and removals pass the path plus the parameter
 * name. Nothing changes after construction, so one instance serves any number of calls.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Integration
{
    public sealed class ProfileParameterSet
    {
        private readonly Profile _Profile;
        private readonly List<string> _Path;

        /// <summary>
        /// Internal, so only code in this assembly creates instances; the given list is stored by
        /// reference.
        /// </summary>
        internal ProfileParameterSet(Profile profile, List<string> path)
        {
            _Profile = profile;
            _Path = path;
        }

        public async Task<bool> OwnerExistsAsync(CancellationToken cancellationToken)
        {
            return await _Profile.ExistsNodeAsync([.. _Path], cancellationToken);
        }

        public async Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
        {
            // The spread builds a new collection of the path followed by name, leaving _Path
            // unchanged.
            return await _Profile.ExistsParameterAsync([.. _Path, name], cancellationToken);
        }

        public async Task<List<ProfileParameter>> GetAllAsync(CancellationToken cancellationToken)
        {
            return await _Profile.GetParametersAsync(_Path, cancellationToken);
        }

        public async Task<ProfileParameter> AddAsync(DataModels.ProfileParameterDto parameter, CancellationToken cancellationToken)
        {
            return await _Profile.CreateParameterAsync(_Path, parameter, cancellationToken);
        }

        public async Task<ProfileParameter> EnsureAsync(DataModels.ProfileParameterDto parameter, CancellationToken cancellationToken)
        {
            return await _Profile.EnsureParameterAsync([.. _Path], parameter, cancellationToken);
        }

        public async Task RemoveAsync(string name, CancellationToken cancellationToken)
        {
            await _Profile.DeleteParameterAsync([.. _Path, name], cancellationToken);
        }

        public async Task ClearAsync(CancellationToken cancellationToken)
        {
            await _Profile.DeleteParametersAsync(_Path, cancellationToken);
        }
    }
}
