using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Welletec
{
    public struct VersionInfo: IEquatable<VersionInfo>, IFormattable, IComparable<VersionInfo>
    {
        #region Public constructors
        /// <summary>
        /// Parts not passed in stay 0 and Description stays null, because this() zeroes the struct
        /// first.
        /// </summary>
        public VersionInfo(int major, int minor)
            : this()
        {
            this.Major = major;
            this.Minor = minor;
        }

        public VersionInfo(int major, int minor, int servicePack, int build)
            : this()
        {
            this.Major = major;
            this.Minor = minor;
            this.ServicePack = servicePack;
            this.Build = build;
        }
        #endregion Public constructors

        #region Public properties
        public int Build { get; set; }

        public string Description { get; set; }

        public int Major { get; set; }

        public int Minor { get; set; }

        public int ServicePack { get; set; }
        #endregion Public properties

        #region Public methods
        public static VersionInfo Parse(string data)
        {
            var result = new VersionInfo();

            if (string.IsNullOrEmpty(data))
                return result;

            // Needs at least one whitespace character before the description, which may itself be
            // empty.
            var regex = new Regex(@"(\d+)\.{1}(\d+)\.{1}(\d+)\.{1}(\d+)\s+(.*)");
            var match = regex.Match(data);
            if (match.Success)
            {
                // Convert.ToInt32 throws OverflowException when a digit run is too large for an
                // int, and that exception passes out of Parse.
                result.Major = Convert.ToInt32(match.Groups[1].Value);
                result.Minor = Convert.ToInt32(match.Groups[2].Value);
                result.ServicePack = Convert.ToInt32(match.Groups[3].Value);
                result.Build = Convert.ToInt32(match.Groups[4].Value);
                result.Description = match.Groups[5].Value;
                return result;
            }

            regex = new Regex(@"(\d+)\.{1}(\d+)\.{1}(\d+)\.{1}(\d+)_{1}(.*)");
            match = regex.Match(data);
            if (match.Success)
            {
                result.Major = Convert.ToInt32(match.Groups[1].Value);
                result.Minor = Convert.ToInt32(match.Groups[2].Value);
                result.ServicePack = Convert.ToInt32(match.Groups[3].Value);
                result.Build = Convert.ToInt32(match.Groups[4].Value);
                result.Description = match.Groups[5].Value;
                return result;
            }

            regex = new Regex(@"(\d+)\.{1}(\d+)\.{1}(\d+)\.{1}(\d+)");
            match = regex.Match(data);
            if (match.Success)
            {
                result.Major = Convert.ToInt32(match.Groups[1].Value);
                result.Minor = Convert.ToInt32(match.Groups[2].Value);
                result.ServicePack = Convert.ToInt32(match.Groups[3].Value);
                result.Build = Convert.ToInt32(match.Groups[4].Value);
                return result;
            }

            // For "1.2.3" the build stays 0 and Description stays null.
            regex = new Regex(@"(\d+)\.{1}(\d+)\.{1}(\d+)");
            match = regex.Match(data);
            if (match.Success)
            {
                result.Major = Convert.ToInt32(match.Groups[1].Value);
                result.Minor = Convert.ToInt32(match.Groups[2].Value);
                result.ServicePack = Convert.ToInt32(match.Groups[3].Value);
                return result;
            }

            regex = new Regex(@"(\d+)\.{1}(\d+)");
            match = regex.Match(data);
            if (match.Success)
            {
                result.Major = Convert.ToInt32(match.Groups[1].Value);
                result.Minor = Convert.ToInt32(match.Groups[2].Value);
                return result;
            }

            // A lone digit run anywhere is taken as Major, so "v7" gives Major 7.
            regex = new Regex(@"(\d+)");
            match = regex.Match(data);
            if (match.Success)
            {
                result.Major = Convert.ToInt32(match.Groups[1].Value);
                return result;
            }

            // Reached only when the input holds no digit at all.
            throw new FormatException();
        }

        /// <summary>
        /// Catches every exception from Parse, overflow included, and returns a zeroed version.
        /// Null or empty input still returns true, since Parse does not throw on it.
        /// </summary>
        public static bool TryParse(string data, out VersionInfo versionInfo)
        {
            try
            {
                versionInfo = VersionInfo.Parse(data);
                return true;
            }
            catch (Exception)
            {
                versionInfo = new VersionInfo();
                return false;
            }
        }

        public double ToDouble()
        {
            // The "L" text, such as "3.12", is read with the invariant culture. This keeps the dot
            // as the decimal point, so the result is 3.12 on any machine.
            return Convert.ToDouble(Convert.ToDecimal(this.ToString("L"), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public bool Equals(VersionInfo other)
        {
            // Description uses ordinal string equality, so null and "" count as different.
            return
                Major == other.Major &&
                Minor == other.Minor &&
                ServicePack == other.ServicePack &&
                Build == other.Build &&
                Description == other.Description;
        }

        public override string ToString()
        {
            // Ends up as the "M" format, for example "1.2.3", so Build and Description do not
            // appear.
            return ToString(string.Empty);
        }

        public string ToString(string format)
        {
            return ToString(format, CultureInfo.InvariantCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Format codes must match exactly and are case-sensitive. Any other string is treated
            // as a template.
            if (string.IsNullOrEmpty(format))
                format = "M";

            switch (format)
            {
                case "F":
                    return $"{this.Major.ToString(formatProvider)}.{this.Minor.ToString(formatProvider)}.{this.ServicePack.ToString(formatProvider)}.{this.Build.ToString(formatProvider)} {this.Description}";
                case "M":
                    return $"{this.Major.ToString(formatProvider)}.{this.Minor.ToString(formatProvider)}.{this.ServicePack.ToString(formatProvider)}";
                case "L":
                    return $"{this.Major.ToString(formatProvider)}.{this.Minor.ToString(formatProvider)}";
                default:
                    return format
                        .Replace("{Major}", this.Major.ToString(formatProvider))
                        .Replace("{Minor}", this.Minor.ToString(formatProvider))
                        .Replace("{ServicePack}", this.ServicePack.ToString(formatProvider))
                        .Replace("{Build}", this.Build.ToString(formatProvider))
                        .Replace("{Description}", this.Description);
            }
        }

        public int CompareTo(VersionInfo other)
        {
            // Level 0 matches none of the early exits, so all four numeric parts are compared.
            return this.CompareTo(other, 0);
        }

        public int CompareTo(VersionInfo other, ushort level)
        {
            if (this.Major < other.Major) return -1;
            if (this.Major > other.Major) return 1;

            if (level == 1)
                return 0;

            if (this.Minor < other.Minor) return -1;
            if (this.Minor > other.Minor) return 1;

            if (level == 2)
                return 0;

            if (this.ServicePack < other.ServicePack) return -1;
            if (this.ServicePack > other.ServicePack) return 1;

            if (level == 3)
                return 0;

            if (this.Build < other.Build) return -1;
            if (this.Build > other.Build) return 1;

            return 0;
        }
        #endregion Public methods
    }
}
