namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Options for deserialize ILocateableApiObject
    /// </summary>
    [Flags]
    public enum LocateOptions
    {
        /// <summary>
        /// No options
        /// </summary>
        None = 0,
        /// <summary>
        /// If locate impossible then null returned instead of exception throwing
        /// </summary>
        NoException = 1,
        /// <summary>
        /// If locate of version is impossible then base object returned instead of null
        /// </summary>
        BaseObject = 2,
		/// <summary>
		/// Do not check reading of composition of component libraries
		/// </summary>
		NoCheckCompLib = 4,
    }
}
