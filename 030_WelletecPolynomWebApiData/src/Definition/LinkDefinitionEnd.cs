using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Конец связи.
    /// </summary>
    public class LinkDefinitionEnd: IdentifiableObject, IHaveAbsoluteCode
    {
        /// <summary>
        /// Полное наименование.
        /// </summary>
        public string FullName { get; set; } = string.Empty;

        /// <summary>
        /// Краткое наименование.
        /// </summary>
        public string ShortName { get; set; } = string.Empty;

        /// <summary>
        /// Признак того, что есть возможность задать несколько объектов на этом конце связи.
        /// </summary>
        public bool IsMultiple { get; set; }

        /// <summary>
        /// Признак отображается как часть составной части.
        /// </summary>
        public bool Aggregate { get; set; }

        /// <summary>
        /// Определение.
        /// </summary>
        public IdentifiableObject Definition { get; set; } = new IdentifiableObject();
        /// <summary>
        /// Противоположный конец связи.
        /// </summary>      
        public IdentifiableObject OtherEnd { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Краткое именование на другом конце связи.
        /// </summary>
        public string RefersAs { get; set; } = string.Empty;

        /// <summary>
        /// <see cref="LinkEndMultiplicity"/> кратность концов связи.
        /// </summary>
        public LinkEndMultiplicity Multiplicity { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; set; }
    }
}
