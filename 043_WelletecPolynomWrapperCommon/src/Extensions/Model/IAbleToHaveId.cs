using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Имеет глобальный уникальный идентификатор.
    /// </summary>
    public interface IAbleToHaveId
    {
        /// <summary>
        /// Глобальный уникальный идентификатор.
        /// </summary>
        Guid Id { get; }
    }
}
