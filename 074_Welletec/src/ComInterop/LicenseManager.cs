/*
 * Adapts one lazily created LicenseSingle to COM, turning LicenseException failures into integer
 * status codes or a message string instead of letting them cross the COM boundary; SetSection must
 * be called before the first Login to have any effect.
 */
using System;
using System.Runtime.InteropServices;

namespace Welletec.ComInterop
{
    [Guid("98347611-0ED6-469B-B43F-C3C97F23483C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ILicenseManager))]
    [ComVisible(true)]
    public class LicenseManager : ILicenseManager
    {
        /// <summary>
        /// Created on the first Login and kept afterwards, so a section or feature number given on
        /// later calls is ignored.
        /// </summary>
        private LicenseSingle _Manager;

        private string _SectionName;

        public LicenseManager()
        {
        }

        public int Login(int featureNumber)
        {
            try
            {
                if (_Manager == null)
                {
                    // Negative feature numbers wrap in the cast, so -1 becomes 4294967295.
                    _Manager = new LicenseSingle(_SectionName, (uint)featureNumber);
                }

                _Manager.Login();

                return (int)grdlic.Status.OK;
            }
            catch (LicenseException e)
            {
                return (int)e.GrdlicStatus;
            }
        }

        public int Logout(int featureNumber)
        {
            try
            {
                // With no prior Login there is nothing to release, and the call still reports OK.
                _Manager?.Logout();
                return (int)grdlic.Status.OK;
            }
            catch (LicenseException e)
            {
                return (int)e.GrdlicStatus;
            }
        }

        public string GetStatusDescription(int status)
        {
            return LicenseException.GrdlicStatusMessage((uint)status);
        }

        public void SetSection(string sectionName)
        {
            _SectionName = sectionName;
        }

        public string GetInfo(int featureNumber)
        {
            try
            {
                return _Manager.GetInfoJson();
            }
            catch (LicenseException e)
            {
                return "Message : " + e.Message;
            }
        }
    }
}
