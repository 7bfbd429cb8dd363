/*
 * Flag values for archive checks. Default is zero and sets no flags.
 */
namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest
{
    [Flags]
    public enum CheckMode
    {
        Default = 0,
        CheckMetadata = 1,
        LightCheck = 2
    }
}
