/*
 * Two classes decide whether an installed product belongs to the vendor, and whether it is a
 * complex item. WelletecProducts checks product GUIDs against a list read from an embedded XML
 * resource. WelletecUpgradeProducts reads the Windows Installer UpgradeCodes registry key, which
 * maps each upgrade code to its product codes, and checks the upgrade code found for a product
 * against a second XML list. String overloads test author and product-name text instead.
 */
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Welletec.GARVANEX.WinRepo.Common
{
    public class WelletecProducts
    {
        public HashSet<Guid> AllItems = [];
        public HashSet<Guid> ComplexItems = [];

        public WelletecProducts()
        {
            XmlDocument doc = new();
            doc.LoadXml(Properties.Resources.Complex_Install_Checker_Obsolete);
            // Takes the second top-level node as the root, so the resource must start with one
            // other node, such as an XML declaration. Children named EIC mark complex items.
            foreach (XmlNode e in doc.ChildNodes[1].ChildNodes)
            {
                bool is_complex = e.Name.Equals("EIC");
                foreach (XmlNode i in e.ChildNodes)
                {
                    if (i.Name.StartsWith("GUID"))
                    {
                        // Drops the four-character GUID prefix of the element name. The rest must
                        // parse as a Guid, or the constructor throws FormatException.
                        AllItems.Add(new Guid(i.Name[4..]));
                        if (is_complex)
                            ComplexItems.Add(new Guid(i.Name[4..]));
                    }
                }
            }
        }
        public bool IsWelletec(Guid uid)
        {
            return AllItems.Contains(uid);
        }
        public bool IsWelletecComplex(Guid uid)
        {
            return ComplexItems.Contains(uid);
        }
        /// <summary>
        /// Returns 1 if the author contains either marker, ignoring case, and 0 otherwise. A null
        /// author throws.
        /// </summary>
        public int IsWelletec(string author)
        {
            if (author.IndexOf("АСКОН", StringComparison.OrdinalIgnoreCase) < 0 &&
                  author.IndexOf("WELLETEC", StringComparison.OrdinalIgnoreCase) < 0)
                return 0;
            return 1;
        }
        public bool IsWelletecComplex(string productName)
        {
            return productName.IndexOf("КОМПЛЕКС РЕШЕНИЙ АСКОН", StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
    }
    public class WelletecUpgradeProducts
    {
        /// <summary>
        /// Segment lengths that add up to 32 characters. Each segment is reversed: "01234567"
        /// becomes "76543210", "89AB" becomes "BA98", and each two-character byte such as "CD"
        /// becomes "DC".
        /// </summary>
        private static readonly int[] GuidRegistryFormatPattern = [8, 4, 4, 2, 2, 2, 2, 2, 2, 2, 2];
        public HashSet<Guid> AllItems = [];
        public HashSet<Guid> ComplexItems = [];

        private readonly Dictionary<Guid, Guid[]> registryCodes = [];
        public WelletecUpgradeProducts()
        {
            // If the key is missing, neither the registry map nor the XML list is loaded, so every
            // lookup returns false.
            if (RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32)
                .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes") is RegistryKey regkey)
            {
                foreach (var guid in regkey.GetSubKeyNames().Select(rc => regkey.OpenSubKey(rc)))
                {
                    if (guid is not null)
                    {
                        // The subkey name is the last segment of the full key path and is the
                        // packed upgrade code. Its value names are the packed product codes. Any
                        // name that is not 32 characters long throws and aborts construction.
                        registryCodes.Add(ConvertFromRegistryFormat(guid.Name[(guid.Name.LastIndexOf('\\') + 1)..]), [.. guid.GetValueNames().Select(c => ConvertFromRegistryFormat(c))]);
                    }
                }

                XmlDocument doc = new();
                doc.LoadXml(Properties.Resources.Welletec_UpgradeCodes);
                foreach (XmlNode e in doc.ChildNodes[1].ChildNodes)
                {
                    bool is_complex = e.Name.Equals("EIC");
                    foreach (XmlNode i in e.ChildNodes)
                    {
                        if (i.Name.StartsWith("GUID"))
                        {
                            // Unlike WelletecProducts, the GUID is read from the Guid attribute,
                            // not from the element name.
                            AllItems.Add(new Guid(i.Attributes["Guid"].InnerText));
                            if (is_complex)
                                ComplexItems.Add(new Guid(i.Attributes["Guid"].InnerText));
                        }
                    }
                }
            }
        }

        private Guid ConvertFromRegistryFormat(string upgradeCode)
        {
            if (upgradeCode == null || upgradeCode.Length != 32)
            {
                throw new FormatException("Product code was in an invalid format");
            }
            upgradeCode = Reverse(upgradeCode, GuidRegistryFormatPattern);
            return Guid.Parse(upgradeCode);
        }
        private string Reverse(object value, params int[] pattern)
        {
            string strvalue = value.ToString().Replace("-", "");
            StringBuilder sb = new();
            int n = 0;
            foreach (int p in pattern)
            {
                // Reverses this segment character by character and moves the offset on by its
                // length.
                sb.Append(strvalue.Substring(n, p).Reverse().ToArray());
                n += p;
            }

            return sb.ToString();
        }
        public bool IsWelletec(Guid uid)
        {
            // Returns false when no installed upgrade code lists uid.
            KeyValuePair<Guid, Guid[]> asconproduct = registryCodes.FirstOrDefault(c => c.Value.Any(x => x.Equals(uid)));
            // FirstOrDefault gives a pair with a null Value when nothing matches. Only the first
            // upgrade code that lists uid is checked against AllItems.
            return asconproduct.Value is not null && AllItems.Contains(asconproduct.Key);
        }
        public bool IsWelletecComplex(Guid uid)
        {
            // Same lookup as IsWelletec, checked against ComplexItems instead.
            KeyValuePair<Guid, Guid[]> ac = registryCodes.FirstOrDefault(c => c.Value.Contains(uid));
            return ac.Value is not null && ComplexItems.Contains(ac.Key);
        }
    }
}
