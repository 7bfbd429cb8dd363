namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Callback после свитч.
    /// </summary>
    public interface ISwitchCallback
    {
        /// <summary>
        /// После переключения.
        /// </summary>
        void Switch();
    }
}
