using System;

namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
    /// <summary>
    /// Класс модели
    /// </summary>
    [Serializable]
    public class ProgressData
    {
        /// <summary> Текущий прогресс </summary>
        public int Progress { get; set; }
    }
}
