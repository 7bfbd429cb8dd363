using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Классифицируемый объект.
    /// </summary>
    public class ClassifiableObject: NamedObject, IHaveIcon, ILocateableObject
    {
        /// <summary>
        /// Код пиктограммы.
        /// </summary>
        public int IconCode { get; set; }

        /// <summary>
        /// Цвет пиктограммы.
        /// </summary>
        public int IconColor { get; set; }

        /// <summary>
        /// Путь.
        /// </summary>
        public List<NamedObject> Path { get; set; } = new List<NamedObject>();
    }
}
