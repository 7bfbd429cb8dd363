namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Способен иметь описание (текст RTF).
    /// </summary>
    public interface IAbleToHaveRtfDescription : IApiObject
    {
        IRtfString Description { get; }
    }
}
