namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Indicates kinds of standard (well know) user roles.
    /// </summary>
    public enum KnownRoleKind
    {
        /// <summary>
        /// Well know role <i>Администраторы</i>
        /// </summary>
        Administrators = 0,
        /// <summary>
        /// Well know role <i>Эксперты</i>
        /// </summary>
        Experts = 1,
        /// <summary>
        /// Well know role <i>Пользователи</i>
        /// </summary>
        Users = 2,
        /// <summary>
		/// Well know role <i>Администраторы задач</i>
		/// </summary>
        TicketsAdministrators = 3
    }
}
