/*
 * Defines name/value/description records for configuration: a plain Variable, and a ConfigVariable
 * that normalizes its text on construction and carries flags for whether the entry was found,
 * saved, updated, applied or hidden.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Reflection.PortableExecutable;

namespace Welletec.GARVANEX.Common
{
    public class Variable
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
        public string Desc { get; set; } = string.Empty;
    }
    public class ConfigVariable
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; }
        public bool Found { get; set; } = false;
        public bool Saved { get; set; } = false;
        public string Desc { get; set; } = string.Empty;
        public bool Updated { get; set; } = false;
        public bool NewVariable { get; set; } = false;
        public bool Immediately { get; set; } = false;
        public bool Applied { get; set; } = false;
        public bool Invisible { get; set; } = false;
        /// <summary>
        /// Name and Value are trimmed with TrimUndue, then stripped of surrounding quotes only when
        /// both ends carry the same kind: "port" becomes port and 'a' becomes a, while "a' is kept.
        /// Trim removes every repeated quote at the ends, so ""x"" becomes x.
        /// </summary>
        public ConfigVariable(string name, string value, string desc = "", bool immediately = false, bool invisible = false)
        {
            this.Name = name.TrimUndue();
            if (this.Name.StartsWith('\"') && this.Name.EndsWith('\"'))
                this.Name = this.Name.Trim('\"');
            else if (this.Name.StartsWith('\'') && this.Name.EndsWith('\''))
                this.Name = this.Name.Trim('\'');
            this.Value = value.TrimUndue();
            if (this.Value.StartsWith('\"') && this.Value.EndsWith('\"'))
                this.Value = this.Value.Trim('\"');
            else if (this.Value.StartsWith('\'') && this.Value.EndsWith('\''))
                this.Value = this.Value.Trim('\'');
            this.Desc = desc.Trim();
            this.Immediately = immediately;
            this.Invisible = invisible;
        }
        /// <summary>
        /// Rebuilds the copy through the constructor, so trimming and unquoting run again. Only
        /// Saved is carried over among the flags; Found, Updated, NewVariable and Applied start
        /// false.
        /// </summary>
        public ConfigVariable Clone()
        {
            var res = new ConfigVariable(this.Name, this.Value, this.Desc, this.Immediately, this.Invisible);
            res.Saved = this.Saved;
            return res;
        }
    }
}
