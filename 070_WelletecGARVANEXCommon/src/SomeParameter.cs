using System;
using System.Linq;

namespace Welletec.GARVANEX.Common
{
    public class DomainUsername
    {
        public string? Username { get; set; }
        public string? Domain { get; set; } = "";

        /// <summary>
        /// Tries the last @ first, then the first backslash, and keeps a split only if the domain
        /// part has no further @ or backslash; a@b@c gives user a@b and domain c. If neither split
        /// holds, Username is the whole input and Domain keeps its last assigned value.
        /// </summary>
        public DomainUsername(string name)
        {
            var index = name.LastIndexOf("@");
            if (index > 0)
            {
                this.Username = name.Substring(0, index).Trim();
                this.Domain = name.Substring(index + 1).Trim();
                if (!Domain.Contains("@") && !Domain.Contains("\\"))
                {
                    return;
                }
            }
            index = name.IndexOf("\\");
            if(index > 0)
            {
                this.Domain = name.Substring(0, index).Trim();
                this.Username = name.Substring(index + 1).Trim();
                if (!Domain.Contains("@") && !Domain.Contains("\\"))
                {
                    return;
                }
            }
            Username = name;
        }
    }
    public class SomeParameter
    {
        private bool found;
        public string Name { get; set; }
        public bool Found { get { return !string.IsNullOrEmpty(Value); } }
        public string Value { get; set; } = "";

        public SomeParameter(string name)
        {
            Name = name;
        }
    }
}
