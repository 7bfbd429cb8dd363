using System;
using System.Reflection;

namespace Welletec
{
    /// <summary>
    /// Shared constants for this module.
    /// </summary>
    internal static class Globals
    {
        /// <summary>
        /// Комплексный профиль лицензии ВертСТК Композит.
        /// </summary>
        public static readonly Guid ComplexProfileId = new Guid("{2AA1FFD1-5BC9-48B3-9B1A-017A4CF227B3}");

        /// <summary>
        /// Наименование модуля.
        /// </summary>
        public static readonly String ModuleName = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
