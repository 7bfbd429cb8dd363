/*
 * Resolves and normalizes class identifiers for catalog elements. A group's effective class id is
 * found by walking up its parent groups and then to its catalog, ending at the "Unknown" constant
 * when none of them has one. Validation rejects colons and turns dots into underscores.
 * Recalculation asks those direct children that have no class id of their own to recompute the
 * unique ids of their inheritors.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using System;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public class AbleToHaveClassIdBehavior : IAbleToHaveClassIdBehavior
    {
        /// <summary>
        /// Идентификатор типа, который указывается, когда ни в одном из вышестоящих элементов каталога не указан
        /// идентификатор типа СО.
        /// </summary>
        public const string UnknownClassId = "Unknown";

        /// <summary>
        /// Only root nodes that implement IAbleToHaveClassId and whose ClassId is null, empty or
        /// whitespace are asked to recalculate; nodes that carry their own ClassId are skipped.
        /// </summary>
        public void RecalculateUniqueIdForInheritors(IBaseCatalog baseCatalog)
        {
            foreach (var item in baseCatalog.RootNodes.OfType<IAbleToHaveClassId>())
            {
                if (String.IsNullOrWhiteSpace(item.ClassId))
                {
                    item.RecalculateUniqueIdForInheritors();
                }
            }
        }

        /// <summary>
        /// Same rule as the catalog overload, applied to the group's direct child nodes only;
        /// deeper levels are reached only if the child's own recalculation goes further.
        /// </summary>
        public void RecalculateUniqueIdForInheritors(IBaseGroup baseGroup)
        {
            foreach (var item in baseGroup.ChildNodes.OfType<IAbleToHaveClassId>())
            {
                if (String.IsNullOrWhiteSpace(item.ClassId))
                {
                    item.RecalculateUniqueIdForInheritors();
                }
            }
        }

        /// <summary>
        /// A null value passes through unchanged. A colon is rejected because unique ids use it as
        /// the separator between class id and guid; dots are replaced, so "Pipe.Valve" becomes
        /// "Pipe_Valve".
        /// </summary>
        public string ValidateClassId(string value)
        {
            if (value is null)
            {
                return null;
            }

            if (value.Contains(":"))
            {
                throw new InvalidClassIdValueException(StringResources.ClassIdentifierCannotContainColon);
            }

            return value.Replace('.', '_');
        }

        /// <summary>
        /// Every group in the parent chain must implement IAbleToHaveClassId, or the cast throws.
        /// Only null or empty counts as unset here, so a whitespace class id is returned as is.
        /// </summary>
        public string GetEffectiveClassId(IBaseGroup baseGroup)
        {
            for (var current = baseGroup; current != null; current = current.BaseParentGroup)
            {
                var classIdValue = ((IAbleToHaveClassId)current).ClassId;
                if (!String.IsNullOrEmpty(classIdValue))
                {
                    return classIdValue;
                }
            }

            // Reached only when no group up the chain has a class id; the catalog of the starting
            // group decides next.
            return GetEffectiveClassId(baseGroup.BaseCatalog);
        }

        public string GetEffectiveClassId(IBaseCatalog baseCatalog)
        {
            var classIdValue = ((IAbleToHaveClassId)baseCatalog).ClassId;
            if (!String.IsNullOrEmpty(classIdValue))
            {
                return classIdValue;
            }

            return UnknownClassId;
        }
    }
}
