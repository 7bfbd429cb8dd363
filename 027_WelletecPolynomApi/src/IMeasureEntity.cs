namespace Welletec.Polynom.Api
{
    public interface IMeasureEntity : IApiObject, IDeleteableApiObject, ICodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        IMeasureUnit? BasicUnit { get; set; }
    }
}
