/*
 * Collects measure units in the Units list; Add rejects a null unit with an exception, then
 * appends only what the inherited CanAdd check accepts.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners
{
    /// <inheritdoc cref="IAbleMeasureUnits"/>
    public class AbleMeasureUnits : RefCollection<IMeasureUnit>, IAbleMeasureUnits
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public List<IMeasureUnit> Units { get; set; } = new List<IMeasureUnit>();

        #endregion

        #region ================ Методы

        /// <inheritdoc/>
        public override void Add(IMeasureUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException(nameof(unit));
            }

            // A unit that CanAdd refuses is skipped without an error, so callers cannot tell from
            // Add whether it was stored.
            if (CanAdd(unit))
            {
                Units.Add(unit);
            }
        }

        #endregion
    }
}
