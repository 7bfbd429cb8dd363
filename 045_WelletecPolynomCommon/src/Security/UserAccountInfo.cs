/*
 * User name and password constants for the measurement API account.
 */
using System;

namespace Welletec.Polynom.Common.Security
{
    public static class UserAccountInfo
    {
        public const String MeasurementUserName = "MeasurementApiUser";

        public const String MeasurementPassword = "MEASUREMENT_PASSWORD_PLACEHOLDER";
    }
}
