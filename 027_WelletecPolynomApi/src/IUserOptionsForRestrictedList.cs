namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Restricted list user option 
    /// </summary>
    public interface IUserOptionsForRestrictedList : IApiObject
    {
        /// <summary>
        /// Is user restricted list mandatory
        /// </summary>
        bool IsMandatory { get; }
        /// <summary>
        /// Indicates is restricted list user option is enabled
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>
        /// The restricted list which restricted by user options
        /// </summary>
        IRestrictedList RestrictedList { get; }
    }
}
