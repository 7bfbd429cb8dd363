namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The raw property values' members the wrappers' values do not carry: a raw value is empty when
    /// it holds no bytes (as a file is).
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IRawPropertyValueData apiObject)
        {
            public bool IsEmpty => apiObject.Size == 0;
        }
    }
}
