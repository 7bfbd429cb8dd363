using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Extensions
{
    /// <summary>
    /// Расширения объекта.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Проверяет наличие доступа записи к члену объекта.
        /// </summary>
        /// <param name="owner">Объект.</param>
        /// <param name="member">Имя члена.</param>
        /// <returns>true, если есть доступ записи, иначе false.</returns>
        public static bool GetAccessWrite(this ICoreObject owner, string member)
        {
            // Any owner that is not a CoreObject, including null, is treated as writable; only
            // CoreObject instances are asked about the member's write access.
            var obj = owner as CoreObject;
            return obj is null || obj.GetMemberAccessWrite(obj.GetRunTimeMember(member));
        }
    }
}
