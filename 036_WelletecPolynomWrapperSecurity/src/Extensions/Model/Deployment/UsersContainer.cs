using System;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment
{
    /// <summary>
    /// Fixed ids of built-in users, parsed on each read; they must stay the same so stored users
    /// still match.
    /// </summary>
    public class UsersContainer
    {
        /// <summary>
        /// Идентификатор пользователя для Характеризации
        /// </summary>
        public Guid MeasurementUserId => Guid.Parse("bed67a27-26a5-4368-8945-edbad70abd4b");
    }
}
