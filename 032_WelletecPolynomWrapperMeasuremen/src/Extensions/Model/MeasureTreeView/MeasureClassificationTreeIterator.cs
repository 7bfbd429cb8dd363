/*
 * Describes the measurement classification tree to TreeIterator as two levels. A null object
 * stands for the root, whose children are all measure entities; an entity's children are its
 * units. GetParents inverts this: an entity's parent is null and a unit's parent is its entity.
 * Results are appended to lists supplied by the caller.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.MeasureTreeView
{
    internal class MeasureClassificationTreeIterator : TreeIterator
    {
        private readonly IMeasurementsModelRegistry _registry;

        public MeasureClassificationTreeIterator(IMeasurementsModelRegistry registry)
        {
            _registry = registry;
        }

        public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
        {
            if(innerObject == null)
            {
                // Because false sorts before true, permanent entities come first, then names break
                // ties. A non-null object that is not a measure entity gets no children.
                var measureEntities = _registry.AllMeasureEntities;

                // физ величины: сначала постоянные, затем по алфавиту
                children.AddRange(measureEntities.OrderBy(item => item.StorageType != Polynom.Engine.Core.Entity.CoreObjectStorageType.Permanent)
                                                 .ThenBy(item => ((IAbleToHaveChangeableName)item).Name));
            }
            else
            {
                if(innerObject is IMeasureEntity measureEntity)
                {
                    // The basic unit comes first because true sorts first in descending order, and
                    // the rest follow by name.
                    children.AddRange(measureEntity.Units.OrderByDescending(item => item.IsBasic)
                                                         .ThenBy(item => ((IAbleToHaveChangeableName)item).Name));
                }
            }
        }

        /// <summary>
        /// Null or any other object type adds nothing to the parents list.
        /// </summary>
        public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
        {
            if(innerObject is IMeasureEntity)
                parents.Add(null);

            if (innerObject is IMeasureUnit measureUnit)
                parents.Add(measureUnit.MeasureEntity);
        }
    }
}
