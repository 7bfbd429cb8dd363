namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The user options' members in the form the API reads them, where the wrappers' user options keep
    /// them private.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IUserOptions apiObject)
        {
            /// <summary>
            /// The additional options of the API before version 24: the user's restricted-list options, the
            /// one of the wrapper's additional options that carries their members.
            /// </summary>
            public IAdditionalUserOptions AdditionalUserOptions =>
                apiObject.ToApiObject<IAdditionalUserOptions>(apiObject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.UserOptions>()?.RestrictedListUserOptions);
        }
    }
}
