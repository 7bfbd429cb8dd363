/*
 * Builds a Configuration from up to two INI files, a local one and a COD one, whose paths come
 * from the settings object. The public LoadConfiguration calls a private overload, which reads
 * whichever files exist and picks a section. That section's keys pass through
 * ParseIniKeyCollection and then FromSettings. An empty or complex section name picks between the
 * complex and common sections across both files; any other name takes only that section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IniParser;
using IniParser.Model;

namespace Welletec
{
    internal class ConfigurationFactory
    {
        /// <summary>
        /// Supplies the file paths and the lowercase section and key names used in every lookup.
        /// </summary>
        public ConfigurationFactorySettings _Settings;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public ConfigurationFactory(ConfigurationFactorySettings settings = null)
        {
            if (settings == null)
                _Settings = new DefaultConfigurationFactorySettings();
            else
                _Settings = settings;
        }

        /// <summary>
        /// Loads configuration.
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        public Configuration LoadConfiguration(string sectionName)
        {
            // Errors from the private overload, including the LicenseException codes it raises,
            // are swallowed here, so callers get a default Configuration instead of a failure.
            try
            {
                return LoadConfiguration(sectionName, _Settings.LocalPath, _Settings.CODPath);
            }
            catch (Exception)
            {
                return new Configuration();
            }
        }

        /// <summary>
        /// Turns the parsed key dictionary into a Configuration; a missing host or reservehosts key
        /// leaves that property null, and a missing system key keeps Guardant.
        /// </summary>
        private Configuration FromSettings(Dictionary<string, string> settings)
        {
            Configuration config = new Configuration();
            var system = LicenseSystemType.Guardant;
            string host = null;
            string reserveHosts = null;

            if (settings != null)
            {
                string settingsSystem = null;

                settings.TryGetValue(_Settings.HostParamName, out host);
                settings.TryGetValue(_Settings.ReserveHostsParamName, out reserveHosts);

                if (settings.TryGetValue(_Settings.SystemParamName, out settingsSystem))
                {
                    // Values arrive lowercased, so the enum is matched by its lowercased name; for
                    // example system=Guardant matches LicenseSystemType.Guardant, while an unknown
                    // name makes First throw, and the public LoadConfiguration then returns
                    // defaults.
                    system = Enum.GetValues(typeof(LicenseSystemType)).Cast<LicenseSystemType>().First(c => c.ToString().ToLower() == settingsSystem);
                }
            }

            config.Host = host;
            config.ReserveHosts = reserveHosts;
            config.System = system;

            return config;
        }

        private Configuration FromSection(SectionData section)
        {
            if (section == null) // Fall back to defaults.
                return new Configuration();
            else
                return FromSettings(ParseIniKeyCollection(section.Keys));
        }

        /// <summary>
        /// Looks the section up by lowercase name in the primary data first and in extraData only
        /// when it is absent there; the two are never merged, so a found but incomplete primary
        /// section hides the other.
        /// </summary>
        private Configuration FromSection(string name, IniData data, IniData extraData = null)
        {
            SectionData sectionData = null;
            SectionData extrasectionData = null;
            if (data != null)
                sectionData = data.Sections.FirstOrDefault(c => c.SectionName.ToLower() == name);

            if (extraData != null)
                extrasectionData = extraData.Sections.FirstOrDefault(c => c.SectionName.ToLower() == name);

            return FromSection(sectionData ?? extrasectionData);
        }

        /// <summary>
        /// Searches one file for the first section name, then for the second, and returns defaults
        /// when the file or either name is missing.
        /// </summary>
        private Configuration FromSections(string section1Name, string section2Name, IniData data)
        {
            if (data == null || string.IsNullOrEmpty(section1Name) || string.IsNullOrEmpty(section2Name))
                return new Configuration();

            SectionData section = data.Sections.FirstOrDefault(c => c.SectionName.ToLower() == section1Name);
            SectionData extraSection = data.Sections.FirstOrDefault(c => c.SectionName.ToLower() == section2Name);

            return FromSection(section ?? extraSection);
        }

        /// <summary>
        /// Loads configuration.
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        private Configuration LoadConfiguration(string sectionName, string localFilePath, string codFilePath)
        {
            try
            {
                IniData localfiledata = null;
                IniData codfiledata = null;

                sectionName = sectionName.ToLower();

                FileIniDataParser fileIniDataParser = new FileIniDataParser();

                if (File.Exists(localFilePath))
                    localfiledata = fileIniDataParser.ReadFile(localFilePath);

                if (File.Exists(codFilePath))
                    codfiledata = fileIniDataParser.ReadFile(codFilePath);

                //fallback
                if (string.IsNullOrEmpty(sectionName) || sectionName.ToLower() == _Settings.ComplexSection) //if root then using complex mode
                {
                    // When a local file exists, it alone decides the result, unless its complex
                    // section sets usecod to 1.
                    if (localfiledata != null) //first local file section complex->common
                    {
                        var datasections = localfiledata.Sections;

                        var complexsection = datasections.FirstOrDefault(c => c.SectionName.ToLower() == _Settings.ComplexSection);

                        if (complexsection != null)
                        {
                            var keys = ParseIniKeyCollection(complexsection.Keys);

                            string UseCOD = string.Empty;

                            keys.TryGetValue(_Settings.UseCODParamName, out UseCOD);

                            // For example, a local [complex] with usecod=1 and a COD file holding
                            // only [common] host=srv gives Host srv, because FromSections falls
                            // back from complex to common within the COD file.
                            if (UseCOD == "1")
                                return FromSections(_Settings.ComplexSection, _Settings.CommonSection, codfiledata);

                            // Only keys that ParseIniKeyCollection keeps are counted, so a complex
                            // section whose only recognized key is usecod, or which has none,
                            // defers to the local common section.
                            var existsKyes = keys.Where(c => c.Key != _Settings.UseCODParamName).Count();

                            if (existsKyes == 0)
                                return FromSection(_Settings.CommonSection, localfiledata);

                            return FromSection(_Settings.ComplexSection, localfiledata);
                        }

                        var commonsection = datasections.FirstOrDefault(c => c.SectionName.ToLower() == _Settings.CommonSection);
                        if (commonsection != null)
                            return FromSection(commonsection);

                        // A local file with neither section gives defaults without consulting the
                        // COD file.
                        return new Configuration();
                    }
                    else //than cod file section complex->common
                    {
                        if (codfiledata != null)
                            return FromSections(_Settings.ComplexSection, _Settings.CommonSection, codfiledata);
                        else //no data then use defaults settings
                            return new Configuration();
                    }
                }
                else //section not empty and not equals complex then taking only this section
                {
                    // A named section is read from the local file, or from the COD file when the
                    // local one lacks it.
                    return FromSection(sectionName, localfiledata, codfiledata);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // File access failures, format errors and any other exception are wrapped as
                // LicenseException with codes -1, -2 and -7 respectively.
                throw new LicenseException(-1, ex);
            }
            catch (FormatException ex)
            {
                throw new LicenseException(-2, ex);
            }
            catch (Exception ex)
            {
                throw new LicenseException(-7, ex);
            }

        }

        /// <summary>
        /// Keeps only the host, reservehosts, system and usecod keys, matched case-insensitively;
        /// with duplicate keys the first wins, and both names and values are stored lowercased so
        /// lookups can use the lowercase setting names.
        /// </summary>
        private Dictionary<string, string> ParseIniKeyCollection(KeyDataCollection keyDatas)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (keyDatas != null)
            {
                var hostKeyData = keyDatas.FirstOrDefault(c => c.KeyName.ToLower() == _Settings.HostParamName);
                var reserveHostKeyData = keyDatas.FirstOrDefault(c => c.KeyName.ToLower() == _Settings.ReserveHostsParamName);
                var systemKeyData = keyDatas.FirstOrDefault(c => c.KeyName.ToLower() == _Settings.SystemParamName);
                var useCODKeyData = keyDatas.FirstOrDefault(c => c.KeyName.ToLower() == _Settings.UseCODParamName);

                if (hostKeyData != null)
                    dict.Add(hostKeyData.KeyName.ToLower(), hostKeyData.Value.ToLower());

                if (reserveHostKeyData != null)
                    dict.Add(reserveHostKeyData.KeyName.ToLower(), reserveHostKeyData.Value.ToLower());

                if (systemKeyData != null)
                    dict.Add(systemKeyData.KeyName.ToLower(), systemKeyData.Value.ToLower());

                if (useCODKeyData != null)
                    dict.Add(useCODKeyData.KeyName.ToLower(), useCODKeyData.Value.ToLower());
            }

            return dict;
        }

    }
}
