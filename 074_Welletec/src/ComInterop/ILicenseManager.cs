/*
 * Declares the COM-visible dual interface for license operations, so clients can bind early
 * through the vtable or late by the fixed dispatch IDs 101 to 105.
 */
using System.Runtime.InteropServices;

namespace Welletec.ComInterop
{
    [Guid("E2EE1887-3696-4C5E-B230-5617FC8EC1B0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface ILicenseManager
    {
        [DispId(101)]
        int Login(int featureNumber);

        [DispId(102)]
        int Logout(int featureNumber);

        [DispId(103)]
        string GetStatusDescription(int status);

        [DispId(104)]
        void SetSection(string sectionName);

        [DispId(105)]
        string GetInfo(int featureNumber);
    }
}
