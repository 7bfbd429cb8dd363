using System.Xml.Linq;

namespace Welletec.Polynom.Api.Clients.Convert
{
    /// <summary>
    /// Writes an owner's properties as the XML document the part converter reads: one element per
    /// property with its name and value; a custom value given for the property's source replaces
    /// the stored one.
    /// </summary>
    internal static class OwnerToXml
    {
        public static string ToXml(IPropertyOwner owner, ISessionObjects sessionObjects, string hostName,
            IDictionary<IContractPropertySource, IPropertyValueData> customValues, IEnumerable<IProperty> properties)
        {
            var root = new XElement("owner", new XAttribute("host", hostName ?? string.Empty));
            foreach (var property in properties)
            {
                IPropertyValueData value = property.Value;
                if (customValues != null && property.ContractPropertySource != null &&
                    customValues.TryGetValue(property.ContractPropertySource, out var customValue))
                {
                    value = customValue;
                }

                root.Add(new XElement("property",
                    new XAttribute("name", property.DisplayName ?? string.Empty),
                    new XAttribute("value", value?.ToString() ?? string.Empty)));
            }

            return root.ToString();
        }
    }
}
