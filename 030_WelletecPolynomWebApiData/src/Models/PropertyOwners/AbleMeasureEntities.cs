/*
 * Collects measure entities in the Entities list; Add rejects a null entity with an exception,
 * then appends only what the inherited CanAdd check accepts.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners
{
    /// <inheritdoc cref="IAbleMeasureEntities"/>
    public class AbleMeasureEntities : RefCollection<IMeasureEntity>, IAbleMeasureEntities
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public List<IMeasureEntity> Entities { get; set; } = new List<IMeasureEntity>();

        #endregion

        #region ================ Методы

        /// <inheritdoc/>
        public override void Add(IMeasureEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            // If CanAdd returns false, Add just returns: the entity is not stored and no error is
            // raised.
            if (CanAdd(entity))
            {
                Entities.Add(entity);
            }
        }

        #endregion
    }
}
