/*
 * A named measure entity identified both by a string Id and a Guid Uid, with its basic unit
 * referenced by identity only.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Measurements
{
    public class MeasureEntity : NamedObject, IMeasureEntity
    {
        public new string Id { get; set; }

        public string Code { get; set; }

        public Guid Uid { get; set; }

        public IIdentifiableObject BasicUnit { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
