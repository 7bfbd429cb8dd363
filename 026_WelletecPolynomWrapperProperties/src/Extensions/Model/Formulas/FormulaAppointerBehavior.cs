/*
 * Works out which formula applies to each target for one appointer, with the appointer's own
 * appointments overriding those inherited from its SuperFormulaAppointer chain.
 * DeriveAllAppointedFormulas gives the combined list and SubscribeAllAppointedFormulas gives the
 * publishers whose changes should trigger a recalculation. AddAppointedFormula and
 * CanAddAppointedFormula create new appointments and check whether they are allowed, and
 * ValidateFormulaProperty rejects linked targets.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using System;
    using System.Collections.Generic;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

    public class FormulaAppointerBehavior : IFormulaAppointerBehavior
    {
        private readonly IFormulaAppointer _formulaAppointer;

        #region .ctor

        public FormulaAppointerBehavior(IFormulaAppointer formulaAppointer)
        {
            _formulaAppointer = formulaAppointer;
        }

        #endregion

        #region IFormulaAppointerBehavior Members Implementation

        public IEnumerable<IAppointedFormula> DeriveAllAppointedFormulas()
        {
            var propertyOwner = _formulaAppointer.SuperFormulaAppointer;
            // Keyed by target qualifier, so each target keeps the last appointment written: with
            // parent A→f1, B→f2 and own B→f3, the result is A→f1, B→f3.
            var dic = new Dictionary<IFormulaTargetQualifier, IAppointedFormula>();

            // Добавляем формулы из назначателя-предка
            if (propertyOwner != null)
            {
                // For each inherited target the appointment from the nearest ancestor that defines
                // it wins, because IsOverride checks ancestors from the parent up.
                foreach (var formula in propertyOwner.AllAppointedFormulas)
                {
                    if (IsOverride(propertyOwner, formula, out var baseFormula))
                        dic[baseFormula.FormulaTargetQualifier] = baseFormula;
                    else
                        dic[formula.FormulaTargetQualifier] = formula;
                }
            }

            // Добавляем собственные формулы назначателя
            foreach (var formula in _formulaAppointer.AppointedFormulas)
            {
                dic[formula.FormulaTargetQualifier] = formula;
            }

            return dic.Values;
        }

        public IList<IPublisher> SubscribeAllAppointedFormulas()
        {
            // The member proxy reports a change of SuperFormulaAppointer itself; the parent's
            // collection below belongs to the parent current at this call.
            var publishers = new List<IPublisher>
            {
                _formulaAppointer.AppointedFormulas,

                new MemberProxy(_formulaAppointer, nameof(_formulaAppointer.SuperFormulaAppointer),
                    SubscriptionMode.Hard)
            };

            var propertyOwner = _formulaAppointer.SuperFormulaAppointer;
            if (propertyOwner != null)
            {
                publishers.Add(propertyOwner.AllAppointedFormulas);
            }

            return publishers;
        }

        public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {

            // A linked target throws here, before any appointment object exists.
            ValidateFormulaProperty(formulaTargetQualifier);

            var propertyFormula = formulaTargetQualifier.EnsureRoleFormulaAppointer(_formulaAppointer);
            try
            {
                // If SetFormula fails, the appointment obtained above is deleted and the exception
                // is rethrown, so no appointment without a formula is left behind.
                propertyFormula.SetFormula(formula);
            }
            catch (Exception)
            {
                propertyFormula?.Delete();
                throw;
            }

            return propertyFormula;
        }

        public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            // The formula must be alive and this appointer must have no appointment for the
            // target. A table property definition is then refused even if those hold.
            var result = formula is { IsAlive: true } &&
                formulaTargetQualifier.GetRoleFormulaAppointer(_formulaAppointer) == null;

            if (!result) return false;

            if (formulaTargetQualifier is IContractPropertySource contractPropertySource)
            {
                if (contractPropertySource.GetPropDef() is ITablePropertyDefinition)
                    result = false;
            }

            return result;
        }

        private static bool IsOverride(IFormulaAppointer formulaAppointer, IAppointedFormula appointedFormula, out IAppointedFormula sourceAppointedFormula)
        {
            var current = formulaAppointer;
            var parent = current.SuperFormulaAppointer;
            // Starts with the given appointer, then adds each ancestor in turn, so index 0 is
            // checked first.
            var allParent = new List<IFormulaAppointer> { formulaAppointer };

            while (parent != null)
            {
                current = parent;
                allParent.Add(current);
                parent = current.SuperFormulaAppointer;
            }

            if (allParent.Count == 0)
            {
                sourceAppointedFormula = null;
                return false;
            }

            // The chain is collected from the appointer itself upward and checked in that order,
            // so the nearest definition wins.

            var targetQualifier = appointedFormula.FormulaTargetQualifier;
            foreach (var formulaAppointerT in allParent)
            {
                sourceAppointedFormula = formulaAppointerT.GetRoleFormulaTargetQualifier(targetQualifier);
                if (sourceAppointedFormula != null)
                    return true;
            }

            sourceAppointedFormula = null;
            return false;
        }
        #endregion

        #region Public methods
        public void ValidateFormulaProperty(IFormulaTargetQualifier formulaTargetQualifier)
        {
            if (formulaTargetQualifier.IsLinked)
            {
                // The message is formatted with the target's display name.
                throw new InvalidOperationException(
                    string.Format(StringResources.FormulaCannotAssingLinkedPropertyException,
                        formulaTargetQualifier.DisplayName));
            }
        }
        #endregion
    }
}
