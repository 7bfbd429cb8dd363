namespace Welletec.Polynom.Api
{
    public interface IMeasureUnit : IApiObject, IDeleteableApiObject, ICodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        bool IsBasic { get; }

        IMeasureEntity MeasureEntity { get; }

        double ConvertTo(IMeasureUnit dstUnit, double value);

        double ConvertFromBasicUnit(double value);

        double ConvertToBasicUnit(double value);
    }
}
