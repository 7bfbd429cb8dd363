using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Патч данных
    /// </summary>
    public interface IDataPatch : IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        /// <summary>
        /// Дата создания
        /// </summary>
        DateTime DateOfCreation { get; }

        /// <summary>
        /// Дата применения
        /// </summary>
        DateTime DateOfApplied { get; }

        /// <summary>
        /// Версия ПО
        /// </summary>
        string ProductVersion { get; }

        /// <summary>
        /// Флаг необходимости применения
        /// </summary>
        bool Applied { get; }

        /// <summary>
        /// Применить патч данных
        /// </summary>
        void Apply();
    }
}
