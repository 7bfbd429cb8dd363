using System;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment
{
    /// <summary>
    /// Fixed ids of the built-in roles. Each property parses its literal on every read; the ids
    /// must stay the same, as stored roles are matched by them.
    /// </summary>
    public class RolesContainer
    {
        /// <summary>
        /// Идентификатор роли для администраторов
        /// </summary>
        public Guid AdministratorsId => Guid.Parse("80a5d9ac-9618-45d3-a48a-d7ee7b426d8c");

        /// <summary>
        /// Идентификатор роли для ответственных за замечания у пользователя
        /// </summary>
        public Guid TicketsAdministratorsId => Guid.Parse("7D68EFFB-E6BC-4320-970C-B11D3A60D34B");

        /// <summary>
        /// Идентификатор роли для экспертов
        /// </summary>
        public Guid ExpertsId => Guid.Parse("90e8b88c-dc54-475e-888f-6544ca3ef2e1");

        /// <summary>
        /// Идентификатор роли для пользователей
        /// </summary>
        public Guid UsersId => Guid.Parse("b9ecaa44-2b74-450e-90b8-9e3650f98971");

    }
}
