/*
 * Links a formula to a formula appointer and a target qualifier; only the formula can be replaced,
 * and the object can delete itself through DeleteThis. All three fields are filled by SetValue and
 * read through RequestData. GetValue answers only for the formula.
 */
using System;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class AppointedFormula : ApiObject, IAppointedFormula
{
    public AppointedFormula(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IFormula Formula
    {
        get => RequestData(Meta.AppointedFormula.Formula, ref _formula);
        set => SendData(Meta.AppointedFormula.Formula, ref _formula, value);
    }

    public IFormulaAppointer FormulaAppointer
    {
        get => RequestData(Meta.AppointedFormula.FormulaAppointer, ref _formulaAppointer);
    }

    public IFormulaTargetQualifier FormulaTargetQualifier
    {
        get => RequestData(Meta.AppointedFormula.FormulaTargetQualifier, ref _formulaTargetQualifier);
    }

    /// <summary>
    /// Deletion is handed to the base helper DeleteThis; nothing local is cleared here.
    /// </summary>
    public void Delete()
    {
        DeleteThis();
    }

    /// <summary>
    /// The interface casts below let a null value through, so a cleared formula or link is stored
    /// as null instead of throwing.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.AppointedFormula.Formula.Match(index))
        {
            _formula = (IFormula)value;
            return true;
        }

        if (Meta.AppointedFormula.FormulaAppointer.Match(index))
        {
            _formulaAppointer = (IFormulaAppointer)value;
            return true;
        }

        if (Meta.AppointedFormula.FormulaTargetQualifier.Match(index))
        {
            _formulaTargetQualifier = (IFormulaTargetQualifier)value;
            return true;
        }

        return false;
    }

    protected override Boolean GetValue(Byte index, out Object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.AppointedFormula.Formula.Match(index))
        {
            // The formula is passed through GetStrongApiEntity before it is handed out, instead of
            // returning the field as stored. When no index matches, value keeps whatever the base
            // call assigned to it.
            value = GetStrongApiEntity(_formula);

            return true;
        }

        return false;
    }

    private IFormula _formula;
    private IFormulaAppointer _formulaAppointer;
    private IFormulaTargetQualifier _formulaTargetQualifier;
}
