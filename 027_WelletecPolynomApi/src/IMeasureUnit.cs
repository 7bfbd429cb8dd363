namespace Welletec.Polynom.Api
{
    public interface IMeasureUnit : IApiObject, IDeleteableApiObject, ICodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string CodeOkei { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string Designation { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        double FromBasicFactor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        double FromBasicOffset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string InternationalDesignationOkei { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string InternationalLiteralDesignation { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string LiteralDesignation { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::System.Collections.Generic.IReadOnlyList<global::Welletec.Polynom.Api.IStatisticItem> Statistic { get => throw new NotSupportedException(); }
        bool IsBasic { get; }

        IMeasureEntity MeasureEntity { get; }

        double ConvertTo(IMeasureUnit dstUnit, double value);

        double ConvertFromBasicUnit(double value);

        double ConvertToBasicUnit(double value);
    }
}
