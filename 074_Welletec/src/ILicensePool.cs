/*
 * Defines licenses keyed by a string Id: Login returns an Id string, and the query methods and
 * Logout each take one of the Ids listed in Ids.
 */
using Welletec.Guardant;
using System.Collections.Generic;
using System;
namespace Welletec
{
    public interface ILicensePool
    {
        uint Count { get; }

        ICollection<string> Ids { get; }

        bool Contains(string Id);

        uint GetFreeResource(string Id);

        GuardantInfo GetInfo(string Id);

        string GetInfoJson(string Id);

        uint GetMaxConcurrentResource(string Id);

        TimeSpan GetRunTime(string Id);

        uint GetStatus(string Id);

        string Login();

        void Logout(string Id);
    }
}
