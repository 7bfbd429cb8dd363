/*
 * Holds one access token's ids and its UTC lifetime, which by default ends three days after
 * construction.
 */
using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    public record AccessToken()
    {
        public Guid Id { get; set; }
        public Guid SessionId { get; set; }
        public Guid RefreshToken { get; set; }
        public DateTime CreationTime { get; set; } = DateTime.UtcNow;
        public DateTime ExpirationTime { get; set; } = DateTime.UtcNow + TimeSpan.FromDays(3);
    }
}
