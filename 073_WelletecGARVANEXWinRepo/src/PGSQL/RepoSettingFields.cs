namespace Welletec.GARVANEX.WinRepo.PGSQL
{
    /// <summary>
    /// Column indices of a row of WinRepoPGSQLEngine.GetRepoSettings
    /// (SELECT id, name, repotype, unixdata, parameters, use): the folder is kept in parameters.
    /// </summary>
    public enum RepoSettingFields
    {
        id = 0,
        name = 1,
        repotype = 2,
        unixdata = 3,
        parameters = 4,
        folder = parameters,
        use = 5
    }
}
