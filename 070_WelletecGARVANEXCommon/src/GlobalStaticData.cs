/*
 * Lookup table of supported Linux distributions. Each entry holds a display name, a release
 * codename, the path of its package directory and the path of its repository script. The
 * deb-based, RED OS and CentOS entries have one package path and one script. The ALT Linux entries
 * also carry a second pair of paths for noarch packages.
 */
using Welletec.GARVANEX.Common;
using System.Collections.Generic;
using System.Transactions;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// A mutable static list shared across the process. Its entries are plain objects, so a change
    /// made through one reference is seen by every reader.
    /// </summary>
    static public class RepoDistributionsTable
    {
        /// <summary>
        /// Таблица расчета репозитория для рабочего каталога
        /// </summary>
        public static List<LsbRelease> LsbReleases = new()
    {
        new () { OS = "Astra Linux CE 2.12 Orel", Codename = "orel", PackagePath = "/repo/packages/deb/orel/", ScriptPath = "/repo/scripts/deb-orel.sh" },
        new () { OS = "Astra Linux SE 1.6 Smolensk", Codename = "smolensk", PackagePath = "/repo/packages/deb/smolensk/", ScriptPath = "/repo/scripts/deb-smolensk.sh" },
        new () { OS = "Astra Linux SE 1.7 Smolensk", Codename = "1.7_x86-64", PackagePath = "/repo/packages/deb/1.7_x86-64/", ScriptPath = "/repo/scripts/deb-1.7_x86-64.sh" },

        new () { OS="Debian 9", Codename = "bookworm", PackagePath = "/repo/packages/deb/bookworm/", ScriptPath = "/repo/scripts/deb-bookworm.sh" },
        new () { OS="Debian 10", Codename = "buster", PackagePath = "/repo/packages/deb/buster/", ScriptPath = "/repo/scripts/deb-buster.sh" },
        new () { OS="Debian 11", Codename = "bullseye", PackagePath = "/repo/packages/deb/bullseye/", ScriptPath = "/repo/scripts/deb-bullseye.sh" },
        new () { OS="Debian 12", Codename = "bookworm", PackagePath = "/repo/packages/deb/bookworm/", ScriptPath = "/repo/scripts/deb-bookworm.sh" },

        new () { OS="Ubuntu 20.04", Codename = "focal", PackagePath = "/repo/packages/deb/focal/", ScriptPath = "/repo/scripts/deb-focal.sh" },
        new () { OS="Ubuntu 22.04", Codename = "jammy", PackagePath = "/repo/packages/deb/jammy/", ScriptPath = "/repo/scripts/deb-jammy.sh" },
        new () { OS="Ubuntu 23.04", Codename = "lunar", PackagePath = "/repo/packages/deb/lunar/", ScriptPath = "/repo/scripts/deb-lunar.sh" },
        new () { OS="Ubuntu 23.10", Codename = "mantic", PackagePath = "/repo/packages/deb/mantic/", ScriptPath = "/repo/scripts/deb-mantic.sh" },

        new () { OS = "ALT Linux p9", Codename = "p9", PackagePath = "/repo/www/welletec/stable/alt/p9/x86_64/RPMS.main/", ScriptPath = "/repo/scripts/alt-p9-64.sh", NoArchPackagePath = "/repo/www/welletec/stable/alt/p9/noarch/RPMS.main/", NoArchScriptPath = "/repo/scripts/alt-p9-noarch.sh" },
        new () { OS = "ALT Linux p10", Codename = "p10", PackagePath = "/repo/www/welletec/stable/alt/p10/x86_64/RPMS.main/", ScriptPath = "/repo/scripts/alt-p10-64.sh", NoArchPackagePath = "/repo/www/welletec/stable/alt/p10/noarch/RPMS.main/", NoArchScriptPath = "/repo/scripts/alt-p10-noarch.sh" },

        new () { OS = "RED OS 7.3", Codename = "7.3", PackagePath = "/repo/www/welletec/stable/rpm/redos/7.3/", ScriptPath = "/repo/scripts/redos-7.3.sh" },
        new () { OS = "RED OS 8.0", Codename = "8.0", PackagePath = "/repo/www/welletec/stable/rpm/redos/8.0/", ScriptPath = "/repo/scripts/redos-8.0.sh" },

        new () { OS = "Centos 7", Codename = "7", PackagePath = "/repo/www/welletec/stable/rpm/centos/7/", ScriptPath = "/repo/scripts/centos-7.sh" },
        new () { OS = "Centos 8", Codename = "8", PackagePath = "/repo/www/welletec/stable/rpm/centos/8/", ScriptPath = "/repo/scripts/centos-8.sh" },
        new () { OS = "Centos 9", Codename = "9", PackagePath = "/repo/www/welletec/stable/rpm/centos/9/", ScriptPath = "/repo/scripts/centos-9.sh" },
    };

    }


    /// <summary>
    /// The string properties have no initializer. NoArchPackagePath and NoArchScriptPath therefore
    /// stay null on every entry except the two ALT Linux ones, which are the only entries that set
    /// them.
    /// </summary>
    public class LsbRelease
    {
        public string OS { get; set; }
        /// <summary>
        /// A release name for the deb entries, a branch name such as p10 for ALT Linux, and a
        /// version number such as 7.3 for RED OS and CentOS.
        /// </summary>
        public string Codename { get; set; }

        /// <summary>
        /// Путь до репозитория
        /// </summary>
        public string PackagePath { get; set; }

        /// <summary>
        /// Путь до репозитория для noarch (только для rpm-пакетов)
        /// </summary>
        public string NoArchPackagePath { get; set; }

        /// <summary>
        /// Путь до скрипта
        /// </summary>
        public string ScriptPath { get; set; }

        /// <summary>
        /// Путь до скрипта для repo noarch
        /// </summary>
        public string NoArchScriptPath { get; set; }

    }
}
