using Microsoft.AspNetCore.Mvc.RazorPages;
using WebApplicationRazor.Models;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;

namespace Welletec.GARVANEX.RepoUtility.Pages
{
    /// <summary>
    /// Page model of the signed-in pages: GetMemoryData finds the session's user (by the Sid claim
    /// of the cookie) in MemoryData, false when there is none.
    /// </summary>
    public class BasePageModel : PageModel
    {
        protected readonly ILoggerFactory _loggerFactory;
        protected readonly IMemoryData _memoryData;
        protected UserModel? _user;
        protected string _userId = string.Empty;

        public BasePageModel(ILoggerFactory loggerFactory, IMemoryData memoryData)
        {
            _loggerFactory = loggerFactory;
            _memoryData = memoryData;
        }

        protected virtual bool GetMemoryData()
        {
            _userId = RUCommonFunc.GetUserID(HttpContext);
            _user = _memoryData.GetUserByID(_userId);
            return _user != null;
        }
    }
}
