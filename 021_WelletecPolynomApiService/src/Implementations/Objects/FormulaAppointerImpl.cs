/*
 * Opens formula collections for an object that appoints formulas, choosing by member index between
 * its own appointed formulas and all appointed formulas.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal static class FormulaAppointerImpl
{
    public static bool GetMemberCollection(AsyncOperationImpl operationImpl, IFormulaAppointerImpl formulaAppointerImpl, byte index, ApiObjectIdentifier collectionId)
    {
        // Builds a new collection over the model's list under the requested identifier; the result
        // is whether that collection is alive, not just that the index matched, and an unknown
        // index returns false.
        if (Meta.IntfFormulaAppointer.AppointedFormulas.Match(index))
            return new AppointedFormulaCollectionImpl(operationImpl.ObjectManager, operationImpl.ObjectManager.PropertiesModelRegistry, formulaAppointerImpl, formulaAppointerImpl.ModelFormulaAppointer.AppointedFormulas, collectionId).IsAlive();
        if (Meta.IntfFormulaAppointer.AllAppointedFormulas.Match(index))
            return new AppointedFormulaCollectionImpl(operationImpl.ObjectManager, operationImpl.ObjectManager.PropertiesModelRegistry, formulaAppointerImpl, formulaAppointerImpl.ModelFormulaAppointer.AllAppointedFormulas, collectionId).IsAlive();

        return false;
    }
}
