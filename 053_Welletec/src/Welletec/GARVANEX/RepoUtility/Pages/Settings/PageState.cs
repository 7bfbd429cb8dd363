namespace Welletec.GARVANEX.RepoUtility.Pages.Settings
{
    /// <summary>What the Settings page shows.</summary>
    public enum PageState
    {
        UserView,
        UserAdd,
        RepoView,
        RepoEdit,
        RepoCreate,
        ServiceSetting
    }
}
