using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Stored data of an object with a code.</summary>
    public interface IAbleToHaveCodeData : ICoreObject
    {
        string Code { get; set; }
    }

    /// <summary>Stored data of an object with an absolute (owner-qualified) code.</summary>
    public interface IAbleToHaveAbsoluteCodeData : ICoreObject
    {
        string AbsoluteCode { get; set; }
    }

    /// <summary>Stored data of an object whose code is unique among its siblings.</summary>
    public interface IHavingSiblingsData : ICoreObject
    {
    }
}
