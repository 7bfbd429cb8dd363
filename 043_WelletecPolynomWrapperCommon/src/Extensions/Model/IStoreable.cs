using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Имеет возможность хранения.
    /// </summary>
    public interface IStoreable : IIdentificable
    {
        /// <summary>
        /// Тип хранения объекта.
        /// </summary>
        CoreObjectStorageType StorageType { get; }

        /// <summary>
        /// Признак, что в персистентном хранилище есть возможность модификации данных..
        /// </summary>
        bool WriteAccess { get; }
    }
}
