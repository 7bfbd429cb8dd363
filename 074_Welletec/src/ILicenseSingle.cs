/*
 * Offers the same queries as ILicensePool for a single license, with no Id, and a Login that
 * returns nothing.
 */
using Welletec.Guardant;
using System;

namespace Welletec
{
    public interface ILicenseSingle
    {
        uint GetFreeResource();

        GuardantInfo GetInfo();

        string GetInfoJson();

        uint GetMaxConcurrentResource();

        TimeSpan GetRunTime();

        uint GetStatus();

        void Login();

        void Logout();
    }
}
