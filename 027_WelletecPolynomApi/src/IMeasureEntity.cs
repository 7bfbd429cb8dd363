namespace Welletec.Polynom.Api
{
    public interface IMeasureEntity : IApiObject, IDeleteableApiObject, ICodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::System.Collections.Generic.IReadOnlyList<global::Welletec.Polynom.Api.IStatisticItem> Statistic { get => throw new NotSupportedException(); }
        IMeasureUnit? BasicUnit { get; set; }

        IApiReadOnlyCollection<IMeasureUnit> Units { get; }

        IMeasureUnit CreateMeasureUnit(string name, double fromBasicFactor = 1d, double fromBasicOffset = 0d, string? designation = null, string? code = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);
    }
}
